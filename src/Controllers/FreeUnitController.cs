/*
 * Serves the free unit admin endpoints at api/FreeUnit: create, update, fetch by id, filtered
 * listing, totals and delete. Every action passes the bound request straight to the free unit
 * service. The service is resolved from the injected provider in the constructor and held for the
 * controller's lifetime. Viewing needs the ViewFreeUnits claim set on the class, while the three
 * writing actions name ViewFreeUnitsToFrom on their own attribute. Listing and totals share
 * FreeUnitViewParameters, so the same query string narrows both.
 */
using Hangfire;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.AccountModels;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin,
        AdminClaimType.ViewFreeUnits)]
    public class FreeUnitController : BaseWebController
    {
        /// <summary>
        /// Assigned once in the constructor and read by every action; nothing reassigns it.
        /// </summary>
        private readonly IFreeUnitService _freeUnitService;

        public FreeUnitController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _freeUnitService = services.GetFreeUnitService();
        }

        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ViewFreeUnitsToFrom)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(FreeUnitDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] CreateFreeUnitRequest request)
        {
            // The response body is whatever FreeUnitDTO the service returns for the new record.
            var response = await _freeUnitService.Create(request);
            return Ok(response);
        }

        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ViewFreeUnitsToFrom)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Update([FromBody] UpdateFreeUnitRequest request)
        {
            // Update sends back an empty 200. A caller that needs the stored state has to follow
            // up with GET api/FreeUnit/{id}.
            await _freeUnitService.Update(request);
            return Ok();
        }
        
        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(FreeUnitDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            var response = await _freeUnitService.Get(id);
            return Ok(response);
        }
        
        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<FreeUnitView>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] FreeUnitViewParameters parameters)
        {
            // Listing is documented as FreeUnitView rows inside BaseListResponse. This differs
            // from the FreeUnitDTO that Get returns for a single record.
            var result = await _freeUnitService.GetAll(parameters);
            return Ok(result);
        }
        
        /// <summary>
        /// The literal totals segment takes precedence over the {id} template. Because of this, GET
        /// api/FreeUnit/totals is not captured by Get, even though both are GET routes.
        /// </summary>
        [HttpGet("totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] FreeUnitViewParameters parameters)
        {
            var result = await _freeUnitService.GetTotals(parameters);
            return Ok(result);
        }
        
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ViewFreeUnitsToFrom)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            // Only success is signalled; the deleted record is not returned.
            await _freeUnitService.Delete(id);
            return Ok();
        }
    }
}
