using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.OperatorModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class OperatorService : BaseService<Operator, OperatorData, OperatorRequest, OperatorRequest, OperatorParameters>, IOperatorService
    {
        public OperatorService(TorroRexOperationsDB db) : base(db)
        {
        }

        public async Task<BaseListResponse<OperatorDTO>> GetAll(ServiceLanguage language)
        {
            var operators = await _db.Operators.AsNoTracking().OrderBy(o => o.NameEn).ToListAsync();
            return operators.Select(o => new OperatorDTO
            {
                Id = o.Id,
                Name = language.Localize(o.NameEn, o.NameAr),
                Type = o.Type,
                InfoUrl = o.InfoUrl,
                ShortCode = o.ShortCode,
                DefaultPrice = o.DefaultPrice
            }).ToListResponse();
        }

        public Task<TotalsBase> GetOperatorTotals(OperatorParameters parameters) => GetTotals(parameters);

        async Task<bool> IOperatorService.Delete(int id)
        {
            await Delete(id);
            return true;
        }

        public Task<Operator> GetById(int id) => Find(id);
    }
}
