/*
 * Passes admin requests for global settings straight to the global settings service and returns
 * each result in a 200 response. Every action needs an admin session with the ManageSettings claim
 * from the class attribute. The actions that create, update, delete or clear the cache also carry
 * a second attribute naming AddEditSettings. No action catches errors, so any exception from the
 * service reaches the caller unchanged, and the error response type the Swagger attributes list is
 * not built here.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.GlobalSettingsModels;
using Microsoft.Extensions.Configuration;
using NSwag.Annotations;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;
using TorroRex.Services.Base;
using System;
using System.Net;
using System.Threading.Tasks;
using TorroRex.API.Helpers;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.WebParams;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// The class attribute sets the route base and the admin claim shared by all actions; the read
    /// actions Get, GetAll and GetTotals add no claim of their own.
    /// </summary>
    [Route("api/settings")]
    [SessionTokenAuthorize(Type = SessionTokenType.Admin, Claims = new[] { AdminClaimType.ManageSettings })]
    public class SettingsController : BaseWebController
    {

        // Set once in the constructor; every action delegates to it.
        private readonly IGlobalSettingsService _globalSettingsService;

        public SettingsController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            // The service comes from the provider through an extension method, not through
            // constructor injection of the interface.
            _globalSettingsService = services.GetGlobalSettingsService();
        }

        /// <summary>
        /// Create a new setting
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [SessionTokenAuthorize(Type = SessionTokenType.Admin, Claims = new[] { AdminClaimType.AddEditSettings })]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GlobalSettingsDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] CreateGlobalSettingsRequest request)
        {
            // The service's result, documented as a GlobalSettingsDTO, is returned as the body.
            var response = await _globalSettingsService.Create(request);
            return Ok(response);
        }

        /// <summary>
        /// Update an existing setting
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPut]
        [SessionTokenAuthorize(Type = SessionTokenType.Admin, Claims = new[] { AdminClaimType.AddEditSettings })]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Update([FromBody] UpdateGlobalSettingsRequest request)
        {
            await _globalSettingsService.Update(request);
            // A successful update returns an empty 200, so a client must call Get to see the
            // stored values.
            return Ok();
        }

        /// <summary>
        /// Get setting details
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GlobalSettingsDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            // The id comes from the route segment; any lookup failure comes from the service.
            var response = await _globalSettingsService.Get(id);
            return Ok(response);
        }

        /// <summary>
        /// Get a list of settings
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<GlobalSettingsDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] GlobalSettingsParameters parameters)
        {
            // Paging and filtering are whatever GlobalSettingsParameters carries from the query
            // string.
            var response = await _globalSettingsService.GetAll(parameters);
            return Ok(response);
        }

        /// <summary>
        ///  Get Totals for settings List
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] GlobalSettingsParameters parameters)
        {
            // Uses the same parameter type as GetAll, so one query string can drive both the list
            // and its totals.
            var response = await _globalSettingsService.GetTotals(parameters);
            return Ok(response);
        }

        /// <summary>
        /// Delete a setting
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(Type = SessionTokenType.Admin, Claims = new[] { AdminClaimType.AddEditSettings })]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            await _globalSettingsService.Delete(id);
            // Returns an empty 200 once the service's delete completes.
            return Ok();
        }


        // Reached by GET but changes state, and needs the AddEditSettings claim like the write
        // actions.
        [HttpGet("clearCache")]
        [SessionTokenAuthorize(Type = SessionTokenType.Admin, Claims = new[] { AdminClaimType.AddEditSettings })]
        [SwaggerResponse(HttpStatusCode.OK, typeof(NoContentResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ClearCache()
        {
            // The service call is synchronous and not awaited, and the response is an empty 200.
            _globalSettingsService.ClearCache();
            return Ok();
        }

        // Takes a list of cache keys, where ClearCache takes no input.
        [HttpPost("clearSelectedKeys")]
        [SessionTokenAuthorize(Type = SessionTokenType.Admin, Claims = new[] { AdminClaimType.AddEditSettings })]
        [SwaggerResponse(HttpStatusCode.OK, typeof(NoContentResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ClearSelectedKeys(System.Collections.Generic.List<string> selectedKeys)
        {
            // The keys go to the service unchanged; this action does no checking of them.
            _globalSettingsService.ClearSelectedKeys(selectedKeys);
            return Ok();
        }

    }
}
