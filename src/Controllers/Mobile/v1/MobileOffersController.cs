/*
 * Serves offers to the mobile app: one action returns a single offer by route id, the other a list
 * shaped by MobileOfferParameters. Both are marked AllowGuest and AllowReadOnly, pass only the
 * client language beyond their inputs, and hand the work to the IOfferService obtained in the
 * constructor.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.OfferModels.Models;
using TorroRex.Entities.API.WebParams.Mobile;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/offers")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileOffersController : BaseAppController
    {
        private IOfferService _offerService;

        public MobileOffersController(IServiceProvider services, IMemoryCache cache) : base(services, cache) 
        {
            _offerService = services.GetOfferService();
        }

        [HttpGet("{id}")]
        [AllowReadOnly]
        [AllowGuest]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(MobileOfferModel))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetOffer(int id)
        {
            // No client id is sent, so the offer returned depends only on the route id and the
            // language.
            var res = await _offerService.GetOfferForMobile(id, GetClientLanguage());
            return Ok(res);
        }

        [HttpGet("all")]
        [AllowGuest]
        [AllowReadOnly]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<MobileOfferPreviewModel>))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetOffers([FromQuery] MobileOfferParameters parameters)
        {
            // The list comes back as BaseListResponse of MobileOfferPreviewModel, a preview shape
            // separate from the MobileOfferModel returned for a single offer.
            var res = await _offerService.GetOffersForMobile(parameters, GetClientLanguage());
            return Ok(res);
        }
    }
}
