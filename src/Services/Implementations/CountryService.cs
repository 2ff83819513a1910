using System.Linq;
using System.Threading.Tasks;
using Mapster;
using Microsoft.EntityFrameworkCore;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CountryModels;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class CountryService : BaseService<Country, CountryDTO, CountryRequest, CountryRequest, CountryParameters>, ICountryService
    {
        public CountryService(TorroRexOperationsDB db) : base(db)
        {
        }

        public async Task<BaseListResponse<CountryDTO>> GetAll()
        {
            return (await _db.Countries.AsNoTracking().OrderBy(c => c.NameEn).ToListAsync()).Adapt<CountryDTO[]>().ToListResponse();
        }

        public Task<TotalsBase> GetCountryTotals(CountryParameters parameters) => GetTotals(parameters);

        public Task<CountryDTO> GetById(int id) => Get(id);
    }
}
