/*
 * Exposes admin HTTP endpoints for number category mappings, all routed under
 * api/Mapping/numberCategory and all delegated to a single mapping service. The list, single-item
 * and totals reads need only the class-level MappingsList attribute, while add, update and delete
 * also carry MappingCreateEditDelete. The controller holds no state beyond the service reference
 * and does no validation or conversion of its own. Request and response shapes are therefore
 * whatever the service accepts and returns. Writes answer with an empty 200 rather than the
 * changed mapping, so a caller that needs the new state must read it again.
 */
using System;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;

using NSwag.Annotations;

using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.MappingModels;
using TorroRex.Entities.API.Models.UserModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// Mapping Controller.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.MappingsList)]
    public class MappingController : BaseWebController
    {
        /// <summary>
        /// This is the only collaborator, and every action forwards to it and awaits the result.
        /// </summary>
        private readonly IMappingService _mappingService;

        /// <summary>
        /// <see cref="MappingController"/> ctor.
        /// </summary>
        /// <param name="services">The service provider.</param>
        /// <param name="cache"></param>
        public MappingController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // Resolved from the service provider through an extension method. The cache parameter
            // is only forwarded to the base controller.
            _mappingService = services.GetMappingService();
        }

        /// <summary>
        /// Gets tge Number Level Mappings.
        /// </summary>
        [HttpGet("numberCategory")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<NumberCategoryMappingDto>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetNumberMappings([FromQuery] NumberCategoryMappingParameters parameters)
        {
            // The bound parameters reach the service unchanged, and the service applies whatever
            // filtering they describe.
            var result = await _mappingService.GetNumberCategories(parameters);
            return Ok(result);
        }

        /// <summary>
        /// Gets tge Number Level Mappings.
        /// </summary>
        [HttpGet("numberCategory/{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(NumberCategoryMappingDto))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetNumberCategoryMapping(int id)
        {
            // The id comes from the route, and the service's result is returned without a null
            // check, so the service determines what a missing id produces.
            var result = await _mappingService.GetNumberCategoryMapping(id);
            return Ok(result);
        }

        /// <summary>
        /// Adds a Number Level Mapping.
        /// </summary>
        [HttpPost("numberCategory")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.MappingCreateEditDelete)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> AddNumberLevelMapping([FromBody] NumberCategoryMappingRequest request)
        {
            // Uses the same request type as the update action. Nothing is returned, not even an
            // identifier for the new mapping.
            await _mappingService.AddNumberCategoryMapping(request);
            return Ok();
        }

        /// <summary>
        /// Updates a Number Level Mapping.
        /// </summary>
        [HttpPut("numberCategory")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.MappingCreateEditDelete)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateNumberLevelMapping([FromBody] NumberCategoryMappingRequest request)
        {
            // Unlike the GET-by-id and DELETE routes, this route carries no id, so the target
            // mapping must be identified from the request body.
            await _mappingService.UpdateNumberCategoryMapping(request);
            return Ok();
        }

        /// <summary>
        /// Delete a Number Level Mapping.
        /// </summary>
        [HttpDelete("numberCategory/{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.MappingCreateEditDelete)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> DeleteNumberLevelMapping(int id)
        {
            // Only the route id is needed. The empty 200 only confirms that the service call
            // finished without throwing.
            await _mappingService.DeleteNumberCategoryMapping(id);
            return Ok();
        }

        /// <summary>
        /// Gets the totals for MappingGridView.
        /// </summary>
        /// <param name="parameters"></param>
        [HttpGet("numberCategory/totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] NumberCategoryMappingParameters parameters)
        {
            // Takes the same parameter type as GetNumberMappings, so totals can be computed over
            // the same filters a list request used.
            var totals = await _mappingService.GetTotals(parameters);
            return Ok(totals);
        }
    }
}
