using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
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
    }
}
