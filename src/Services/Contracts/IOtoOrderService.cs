using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.OrderModels;
using TorroRex.Entities.API.Models.OTOModels.DTO;
using TorroRex.Entities.API.Models.OTOModels.RequestModels;
using TorroRex.Entities.API.Models.OnboardingModels;
using TorroRex.Entities.API.Models.Portability;
using TorroRex.Entities.API.Models.ProductModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IOtoOrderService
    {
        Task<BaseListResponse<OtoOrderDTO>> GetAll(OtoOrderParameters parameters);
        Task<OtoOrderDTO> Get(int id);
        Task<TotalsBase> GetTotals(OtoOrderParameters parameters);
        Task<TotalsWithData<OtoOrderDTO>> GetTotalsWithData(OtoOrderParameters parameters);
        Task<SimOrderView> CheckOrderDuplication(int clientId, CreateDeliveryOrderModel order);
        Task<GuestStatusDTO> GetGuestStatus(GuestStatusRequest request, ServiceLanguage language, SessionTokenType deviceType);
        Task CancelSimReplacementOrder(string msisdn, string idNumber);
        Task<BaseListResponse<OrderListMobileView>> GetClientOrders(int? clientId, bool onlyPaid);
    }

    public interface IDeliveryOTOService
    {
        Task<OtoHealthCheckDTO> HealthCheck();
        Task<BaseListResponse<TimeSlotDTO>> GetAvailableTimeSlots(CoordinatesModel coordinates);
        Task<CheckCoverageDTO> CheckCoverage(CheckCoverageModel coverage);
        Task<BaseListResponse<CityDTO>> GetAvailableCities(OTOCitiesPaging paging);
        Task<BaseListResponse<ProductDTO>> GetProducts(OTOProductsPaging paging);
        Task UpdateOrder(UpdateOrderModel order);
        Task<OrderStatusView> GetOrderStatus(string orderId);
        Task<OrderDetailedMobileView> GetSIMOrderDetails(ServiceLanguage language, string orderId, int? clientId);
        Task<OrderListMobileView> GetExtraSimOrderDetails(int orderId, int? clientId);
        Task<OrderListMobileView> GetBlueJuniorOrderDetails(int orderId, int? clientId);
        Task<OrderListMobileView> GetSimReplacementOrderDetails(int orderId, int? clientId);
        Task<ERechargeOrderDetails> GetERechargeOrderDetails(ServiceLanguage language, string orderId);
        Task<ERechargeOrderDetails> GetRechargeAnyAmountOrderDetails(ServiceLanguage language, string orderId);
        Task<ShopOrderDetails> GetShopOrderDetails(ServiceLanguage language, string associatedOrderId, int clientId);
        Task<InvoiceOrderDetails> GetInvoiceOrderDetails(string associatedOrderId);
        Task ChangeMsisdn(int clientId, ChangeMsisdnRequest request);
    }

    public interface IOrderCreator<TModel, TView>
    {
        Task<TView> CreateOrder(TModel order, int? clientId, ServiceLanguage language);
    }

    public interface IOrderFactory
    {
        IOrderCreator<TModel, TView> GetOrderCreator<TModel, TView>();
    }

    public interface IPickedNumberValidatorService
    {
        Task Validate(string msisdn, int clientId, System.Guid clientGuid, NumberTiers tier);
    }

    public interface IProductService
    {
        Task<BaseListResponse<ProductDTO>> GetAll(ProductParameters parameters);
        Task<ProductDTO> Get(int id);
        Task<ProductDTO> Create(CreateProductRequest request);
        Task<ProductDTO> Update(UpdateProductRequest request);
        Task Delete(int id);
        Task<TotalsBase> GetTotals(ProductParameters parameters);
        Task<BaseListResponse<ProductView>> GetProductsList(ServiceLanguage language);
        Task<DetailedProduct> GetDetailed(int id, ServiceLanguage language);
    }

    public interface INumberPortabilityService
    {
        Task<NumberPortingApplicationResponse> SubmitPortInApplication(SubmitPortInApplication request, int? clientId);
        Task ValidatePortNumber(SubmitPortInApplication request);
        Task<PortInApplicationDTO> GetOrder(int? clientId, ServiceLanguage language);
        Task<SubmitPortInResponseDTO> RequestPortIn(RequestPortInRequest request, int clientId, IndividualServiceExceptionFlag flag, ServiceLanguage language);
        Task CheckMNPStatus(int? orderId, int clientId, ServiceLanguage language);
    }
}
