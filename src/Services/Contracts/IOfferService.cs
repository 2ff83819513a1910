using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.OfferModels.Models;
using TorroRex.Entities.API.Models.OfferModels.Requests;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.API.WebParams.Mobile;
using TorroRex.Entities.Enums;

namespace TorroRex.Services.Services.Contracts
{
    public interface IOfferService
    {
        Task<OfferModel> AddOffer(AddOfferRequest request, int? userId);
        Task<BaseListResponse<OfferGridModel>> GetGrid(OfferParameters parameters);
        Task<OfferModel> GetOffer(int id);
        Task<OfferModel> UpdateOffer(UpdateOfferRequest request, int? userId);
        Task Delete(int id);
        Task<TotalsBase> GetTotals(OfferParameters parameters);
        /// <summary>An offer the app may show now, in the client's language.</summary>
        Task<MobileOfferModel> GetOfferForMobile(int id, ServiceLanguage language);
        /// <summary>The offers the app may show now: active and within their dates.</summary>
        Task<BaseListResponse<MobileOfferPreviewModel>> GetOffersForMobile(MobileOfferParameters parameters, ServiceLanguage language);

        /// <summary>Moves a number to another primary offering of its payment type; returns the billing system's order id.</summary>
        Task<string> ChangePrimaryOffering(ChangeOfferingRequest request, int clientId, ServiceLanguage language, SessionTokenType deviceType);
        Task<ChangePrimaryOfferingResponse.SubscriptionInNewPlanResponse> NewPlanSubscription(ChangeOfferingRequest request, int clientId, ServiceLanguage language);
        /// <summary>Adds an add-on to a number (a prepaid line pays its fee from the balance).</summary>
        Task<ChangeSupplementaryOfferingResponseDTO> ChangeSupplementaryOffering(ChangeOfferingRequest request, int clientId, ServiceLanguage serviceLanguage);
        Task ChangePaymentType(ChangePaymentTypeRequest request, int clientId, ServiceLanguage language, SessionTokenType deviceType);
        /// <summary>Refuses a payment type change the line can't make: to its own type, or from postpaid with unpaid bills.</summary>
        Task ValidateChangePaymentType(ValidateChangePaymentTypeRequest request, int clientId, ServiceLanguage language);
    }
}
