/*
 * Exposes admin HTTP endpoints for listing, totalling, reading, creating, updating and deleting
 * store types. Each action passes its bound input to the IStoreTypeService resolved in the
 * constructor and wraps the awaited result in a 200 OK. No action keeps state beyond that service
 * reference. Every action carries the class-level admin session check for ListSubTypesMenu. The
 * three writing actions also carry OperationEditor and hand the current user's id to the service.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Extensions;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.StoreModels;
using TorroRex.Entities.API.Models.StoreTypeModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// [controller] resolves to the class name without its Controller suffix, so every route here
    /// starts at api/StoreType. For example, DELETE api/StoreType/5 reaches Delete with id 5.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ListSubTypesMenu)]
    public class StoreTypeController : BaseWebController
    {
        #region Fields

        private readonly IStoreTypeService _storeTypeService;

        #endregion

        #region Constructor
        public StoreTypeController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _storeTypeService = services.GetStoreTypeService();
        }
        #endregion

        #region GetServices

        [HttpGet]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(System.Collections.Generic.IEnumerable<StoreTypeDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetGridView([FromQuery] StoreTypeParameters parameters)
        {
            var res = await _storeTypeService.GetAll(parameters);
            return Ok(res);
        }

        /// <summary>
        /// Attribute routing ranks the literal segment totals above the {id} template, so GET
        /// api/StoreType/totals reaches this action and not GetDetails.
        /// </summary>
        [HttpGet("totals")]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(StoreTotals))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetStoreTypeTotals([FromQuery] StoreTypeParameters parameters)
        {
            var res = await _storeTypeService.GetTotals(parameters);
            return Ok(res);
        }

        [HttpGet("{id}")]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(StoreTypeDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetDetails(int id)
        {
            var res = await _storeTypeService.Get(id);
            return Ok(res);
        }
        #endregion

        #region Put Services
        /// <summary>
        /// The route has no {id} segment, so PUT api/StoreType carries everything the service needs
        /// in the request body.
        /// </summary>
        [HttpPut]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(StoreTypeDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.OperationEditor)]
        public async Task<IActionResult> EditDetails([FromBody] UpdateStoreTypeRequest request)
        {
            // This requires a resolved user: GetCurrentUserId returns a nullable id and .Value
            // unwraps it without a HasValue check. A null id throws InvalidOperationException
            // before the service is called.
            var res = await _storeTypeService.Update(request, GetCurrentUserId().Value);
            return Ok(res);
        }

        #endregion


        #region Post Services


        [HttpPost]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(StoreTypeDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.OperationEditor)]
        public async Task<IActionResult> AddStoreType([FromBody] CreateStoreTypeRequest request)
        {
            // The id is unwrapped the same way as in EditDetails, so the create request reaches
            // the service only when a current user id is present.
            var res = await _storeTypeService.Create(request, GetCurrentUserId().Value);
            return Ok(res);
        }

        #endregion

        #region DELETE Services



        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.OperationEditor)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Microsoft.AspNetCore.Mvc.OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            // The client gets an empty 200 once the awaited delete completes. An exception from
            // the service propagates instead, so Ok is never reached.
            await _storeTypeService.Delete(id);
            return Ok();
        }

        #endregion
    }
}
