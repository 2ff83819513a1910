using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CountryModels;

namespace TorroRex.Services.Services.Contracts
{
    public interface ICountryService
    {
        /// <summary>Every country, by name.</summary>
        Task<BaseListResponse<CountryDTO>> GetAll();
        Task<CountryDTO> Create(CountryRequest request);
        Task<CountryDTO> Update(CountryRequest request);
        Task<BaseListResponse<CountryDTO>> GetAll(CountryParameters parameters);
        Task<TotalsBase> GetCountryTotals(CountryParameters parameters);
        Task Delete(int id);
        Task<CountryDTO> GetById(int id);
    }
}
