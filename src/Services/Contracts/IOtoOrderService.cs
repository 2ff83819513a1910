using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.OTOModels.DTO;
using TorroRex.Entities.API.Models.OnboardingModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IOtoOrderService
    {
        Task<TotalsWithData<OtoOrderDTO>> GetTotalsWithData(OtoOrderParameters parameters);
        Task<GuestStatusDTO> GetGuestStatus(GuestStatusRequest request, ServiceLanguage language, SessionTokenType deviceType);
        Task CancelSimReplacementOrder(string msisdn);
        Task<BaseListResponse<OrderListMobileView>> GetClientOrders(int? clientId, bool onlyPaid);
    }
}
