using System.Linq;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.HeroPackageModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class HeroPackageService : BaseService<HeroPackage, HeroPackageDTO, CreateHeroPackageRequest, UpdateHeroPackageRequest, HeroPackageViewParameters>, IHeroPackageService
    {
        public HeroPackageService(TorroRexOperationsDB db) : base(db)
        {
        }

        public async Task<BaseListResponse<HeroPackageDTO>> GetActive(ServiceLanguage language)
        {
            var packages = await _db.HeroPackages.AsNoTracking().Where(h => h.IsActive).OrderBy(h => h.Order).ToListAsync();
            return packages.Select(h =>
            {
                var package = h.Adapt<HeroPackageDTO>();
                package.Title = language.Localize(h.TitleEn, h.TitleAr);
                package.Description = language.Localize(h.DescriptionEn, h.DescriptionAr);
                return package;
            }).ToListResponse();
        }
    }
}
