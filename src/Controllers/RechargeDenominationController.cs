/*
 * Exposes admin HTTP endpoints under api/RechargeDenomination to read, list, total, create, update
 * and delete recharge denominations. Each action passes the route id, query parameters or body to
 * the IRechargeDenominationService resolved in the constructor, then wraps the service result in a
 * 200 response. The class attribute asks for an admin session token with the view claim. The three
 * write actions add their own attribute naming the manage claim. Apart from the service reference
 * the controller keeps no state, and it does no validation of its own.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.RechargeDenominationModels;
using TorroRex.Entities.API.Models.RechargeDenominationModels.DTO;
using TorroRex.Entities.API.Models.RechargeDenominationModels.Requests;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanViewRechargeDenominations)]
    public class RechargeDenominationController : BaseWebController
    {
        /// <summary>
        /// Resolved once per controller instance from the service provider; every action goes
        /// through this reference.
        /// </summary>
        private readonly IRechargeDenominationService _rechargeDenominationService;

        /// <summary>
        /// Both arguments are also handed to BaseWebController; the cache is not used directly in
        /// this class.
        /// </summary>
        public RechargeDenominationController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _rechargeDenominationService = services.GetRechargeDenominationService();
        }

        /// <summary>
        /// The literal "totals" route below takes precedence over this parameter segment, so GET
        /// api/RechargeDenomination/totals reaches GetRechargeDenominationTotals, not this action.
        /// </summary>
        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(RechargeDenominationDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<ActionResult<RechargeDenominationDTO>> Get(int id)
        {
            var entity = await _rechargeDenominationService.Get(id);

            // Any exception the service throws is not caught here, so the BadRequest shape named
            // in the Swagger attributes is not built by this method.
            return Ok(entity);
        }

        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<RechargeDenominationDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<ActionResult<BaseListResponse<RechargeDenominationDTO>>> GetAll([FromQuery] RechargeDenominationParameters parameters)
        {
            // Filtering and paging come entirely from the query-bound parameters object; the
            // totals endpoint uses the same type, so both read one filter set.
            var result =
                await _rechargeDenominationService.GetAll(parameters);

            return Ok(result);
        }

        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManageRechargeDenominations)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(RechargeDenominationDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<ActionResult<RechargeDenominationDTO>> Create([FromBody] CreateRechargeDenominationRequest request)
        {
            var result =
                await _rechargeDenominationService.Create(request);

            return Ok(result);
        }

        /// <summary>
        /// The id of the record to update travels inside the request body, not in the route as it
        /// does for Get and Delete.
        /// </summary>
        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManageRechargeDenominations)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> Update([FromBody] UpdateRechargeDenominationRequest request)
        {
            // Once the service finishes, the action returns an empty 200 and does not send the
            // updated record back.
            await _rechargeDenominationService.Update(request);

            return Ok();
        }

        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManageRechargeDenominations)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            await _rechargeDenominationService.Delete(id);

            return Ok();
        }

        [HttpGet("totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(RechargeDenominationTotals))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetRechargeDenominationTotals([FromQuery] RechargeDenominationParameters parameters)
        {
            // Takes the same parameters type as GetAll, so a client can send one query string to
            // both and get a page and its matching totals.
            var result =
                await _rechargeDenominationService.GetRechargeDenominationTotals(parameters);

            return Ok(result);
        }
    }
}
