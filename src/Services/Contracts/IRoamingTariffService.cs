using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.RoamingTariffModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IRoamingTariffService
    {
        Task<BaseListResponse<RoamingTariffView>> GetAll(RoamingTariffParameters parameters);
        Task<RoamingTariffTotals> GetTotals(RoamingTariffParameters parameters);
        Task<RoamingTariffView> Get(int id);
        Task<RoamingTariffView> Update(UpdateRoamingTariffModel details, int? userId);
        Task<RoamingTariffView> Add(AddRoamingTariffModel tariff, int? userId);
        Task Delete(int id);
        /// <summary>Every country's rates, by country name in the client's language.</summary>
        Task<BaseListResponse<RoamingTariffDTO>> GetAll(ServiceLanguage language);
    }
}
