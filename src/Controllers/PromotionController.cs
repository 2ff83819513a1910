/*
 * Exposes one admin endpoint that passes a promotion insert request to the promo offers service.
 * The service is resolved once in the constructor, and the action returns an empty 200 after the
 * insert finishes.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Resources;
using TorroRex.Entities;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.PromoOffersModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using TorroRex.Services.Services.Implementations;
using System;
using System.Security.Claims;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// Without ApiController, model-state errors do not produce an automatic 400, so the action
    /// runs with whatever the body binding produced. The route resolves to api/Promotion.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(sessionType: SessionTokenType.Admin)]
    public class PromotionController : BaseWebController
    {
        private readonly IPromoOffersService _promoOffersService;
        public PromotionController(
            IServiceProvider services,
            IMemoryCache cache)
            : base(services, cache)
        {
            _promoOffersService = services.GetPromoOffersService();
        }


        [HttpPost("AddPromotions")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(PromoOffersDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> AddPromotions([FromBody] InsertPromotionRequest request)
        {
            // Nothing from the service is returned, so the response body stays empty even on
            // success.
            await _promoOffersService.AddPromotions(request);
            return Ok();
        }

    }
}
