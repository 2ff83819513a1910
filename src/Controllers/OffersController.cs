/*
 * Administers offers: it creates them, lists them as a grid, fetches one by id, updates, deletes
 * and returns totals, each step delegated to the offer service with its result returned as the
 * response body. The class attribute asks for an Admin session token with the SK claim on all
 * actions. The create, update and delete actions also carry their own attribute naming the UG
 * claim. Create and update pass the current user's id along with the request, and the grid and
 * totals actions bind the same OfferParameters type from the query string.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Net;
using System.Threading.Tasks;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.OfferModels.Models;
using TorroRex.Entities.API.Models.OfferModels.Requests;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;

using TorroRex.Services.Base;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// Offers Operations
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin,
        AdminClaimType.SK)]
    public class OffersController : BaseWebController
    {
        /// <summary>
        /// Assigned once in the constructor through the provider's extension method and read by
        /// every action.
        /// </summary>
        private IOfferService _offerService;

        /// <summary>
        /// Offers Constructor.
        /// </summary>
        /// <param name="services"></param>
        /// <param name="cache"></param>
        public OffersController(IServiceProvider services,
            IMemoryCache cache) :
            base(services, cache)
        {
            _offerService = services.GetOfferService();
        }

        /// <summary>
        /// Add Offer.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin,
        AdminClaimType.UG)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OfferModel))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> AddOffer([FromBody] AddOfferRequest request)
        {
            // The current user's id goes to the service alongside the body, and the created offer
            // model is returned.
            var offer = await _offerService.AddOffer(request, GetCurrentUserId());
            return Ok(offer);
        }

        /// <summary>
        /// Get Offer Grid.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<OfferGridModel>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetGrid([FromQuery] OfferParameters parameters)
        {
            // Parameters bound from the query string are passed on unchanged, and the service's
            // list response is returned.
            var grid = await _offerService.GetGrid(parameters);
            return Ok(grid);
        }

        /// <summary>
        /// Get Offer by ID.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OfferModel))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetOffer(int id)
        {
            // The id comes from the route segment, and whatever the service returns for it becomes
            // the body.
            var offer = await _offerService.GetOffer(id);
            return Ok(offer);
        }

        /// <summary>
        /// Update Offer.
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin,
        AdminClaimType.UG)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OfferModel))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateOffer([FromBody] UpdateOfferRequest request)
        {
            // Same shape as AddOffer, with the current user's id passed along with the update.
            var res = await _offerService.UpdateOffer(request, GetCurrentUserId());
            return Ok(res);
        }

        /// <summary>
        /// Delete Offer By ID.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin,
        AdminClaimType.UG)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> DeleteOffer(int id)
        {
            // The response carries no body, and any exception from the service is not caught in
            // this action.
            await _offerService.Delete(id);
            return Ok();
        }

        /// <summary>
        /// Get Totals.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetOffersTotal([FromQuery] OfferParameters parameters)
        {
            // Accepts the same parameter type as GetGrid, so one query string can drive both the
            // grid and its totals.
            var res = await _offerService.GetTotals(parameters);
            return Ok(res);
        }
    }
}
