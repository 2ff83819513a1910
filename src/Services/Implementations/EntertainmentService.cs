using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class EntertainmentService : BaseService<Entertainment, EntertainmentDTO, EntertainmentRequest, EntertainmentRequest, EntertainmentParameters>, IEntertainmentService
    {
        public EntertainmentService(TorroRexOperationsDB db) : base(db)
        {
        }

        public async Task<BaseListResponse<EntertainmentData>> GetAll(ServiceLanguage language)
        {
            var items = await _db.Entertainments.AsNoTracking().Where(e => e.IsActive).OrderBy(e => e.Id).ToListAsync();
            return items.Select(e => new EntertainmentData { Id = e.Id, Type = e.Type, Title = language.Localize(e.TitleEn, e.TitleAr), ImageUrl = e.ImageUrl }).ToListResponse();
        }

        public Task<EntertainmentDetailsDTO> GetEntertainmentDetails(int id, ServiceLanguage language) => Details(e => e.Id == id, language);

        public Task<EntertainmentDetailsDTO> GetEntertainmentByType(EntertainmentType type, ServiceLanguage language) => Details(e => e.Type == type, language);

        private async Task<EntertainmentDetailsDTO> Details(System.Linq.Expressions.Expression<System.Func<Entertainment, bool>> which, ServiceLanguage language)
        {
            var e = await _db.Entertainments.AsNoTracking().Where(x => x.IsActive).OrderByDescending(x => x.Id).FirstOrDefaultAsync(which)
                ?? throw new KSAException(KSAExceptionCode.General.NotFound);
            return new EntertainmentDetailsDTO
            {
                Id = e.Id,
                Type = e.Type,
                Title = language.Localize(e.TitleEn, e.TitleAr),
                Description = language.Localize(e.DescriptionEn, e.DescriptionAr),
                ImageUrl = e.ImageUrl,
                Url = e.Url
            };
        }
    }
}
