/*
 * Exposes admin HTTP endpoints over blacklisted national IDs. Each action awaits one call on the
 * blacklist service and returns its result as a 200 response. The service is fetched once, in the
 * constructor, from the service provider the controller receives. Create and Update also pass the
 * caller's id from the base controller. Reads carry only the class-level view-claim attribute,
 * while writes add an edit-claim attribute, and no action catches exceptions, so service failures
 * propagate out of the action.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.BlacklistedNationalIDModels;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// The [controller] token becomes the class name minus its Controller suffix, so every route
    /// here starts with api/BlacklistedNationalID.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.BlacklistedIDsView)]
    public class BlacklistedNationalIDController : BaseWebController
    {
        private readonly IBlacklistedNationalIDService _blacklistedNationalIDService;

        public BlacklistedNationalIDController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // Resolved through an extension method on the provider and kept for the lifetime of
            // this controller instance.
            _blacklistedNationalIDService = services.GetBlacklistedNationalIDService();
        }

        /// <summary>
        /// The id segment has no route constraint, but literal segments outrank parameters, so GET
        /// api/BlacklistedNationalID/all reaches GetAll, not Get.
        /// </summary>
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BlacklistedNationalIDDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            var result = await _blacklistedNationalIDService.Get(id);
            return Ok(result);
        }

        /// <summary>
        /// Looks an entry up by the national ID string from the path rather than by the numeric key
        /// that Get and Delete use.
        /// </summary>
        [HttpGet("GetByNationalId/{nationalId}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BlacklistedNationalIDDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetByNationalId(string nationalId)
        {
            var result = await _blacklistedNationalIDService.GetByNationalID(nationalId);
            return Ok(result);
        }

        /// <summary>
        /// The response body is a bare boolean rather than a DTO.
        /// </summary>
        [HttpGet("IsBlackListed/{nationalId}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(bool))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> IsBlackListed(string nationalId)
        {
            var result = await _blacklistedNationalIDService.IsBlackListed(nationalId);
            return Ok(result);
        }

        /// <summary>
        /// Write endpoints carry a second attribute naming the edit claim alongside the class-level
        /// view claim.
        /// </summary>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.BlacklistedIDsEdit)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BlacklistedNationalIDDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] CreateBlacklistedNationalIDRequest request)
        {
            // GetCurrentUserId comes from the base controller and is passed with the request, as
            // in Update; Delete passes no user id.
            var result = await _blacklistedNationalIDService.Create(request,GetCurrentUserId());
            return Ok(result);
        }

        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.BlacklistedIDsEdit)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            await _blacklistedNationalIDService.Delete(id);
            // Ok() with no argument sends 200 with an empty body.
            return Ok();
        }

        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.BlacklistedIDsEdit)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Update([FromBody] UpdateBlacklistedNationalIDRequest request)
        {
            await _blacklistedNationalIDService.Update(request,GetCurrentUserId());
            return Ok();
        }

        /// <summary>
        /// Takes no parameters, so unlike GetTotals no query input reaches the service.
        /// </summary>
        [HttpGet("all")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<BlacklistedNationalIDDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll()
        {
            var result = await _blacklistedNationalIDService.GetAll();
            return Ok(result);
        }
        /// <summary>
        /// WebParameters bind from the query string.
        /// </summary>
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery]WebParameters parameters)
        {
            var result = await _blacklistedNationalIDService.GetBlackListedNationalIDTotals(parameters);
            return Ok(result);
        }
    }
}
