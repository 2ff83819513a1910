/*
 * Exposes admin HTTP endpoints for measure units under api/MeasureUnit and forwards every action
 * to one measure unit service. Reads need the class-level MeasureUnitsList attribute, and create,
 * update and delete also carry MeasureUnitCreateEditDelete. Create returns the new MeasureUnitDTO
 * from the service, while update and delete answer with an empty 200, so only the create path
 * gives the caller the stored state. Create and update use separate request types. The list and
 * totals endpoints share one parameter type so that their filters line up.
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
using TorroRex.Entities.API.Models.MeasureUnitModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// MeasureUnit Controller.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.MeasureUnitsList)]
    public class MeasureUnitController : BaseWebController
    {
        /// <summary>
        /// This is the only collaborator, resolved once per controller instance in the constructor.
        /// </summary>
        private readonly IMeasureUnitService _measureUnitService;

        /// <summary>
        /// <see cref="MeasureUnitController"/> ctor.
        /// </summary>
        /// <param name="services">The service provider.</param>
        /// <param name="cache"></param>
        public MeasureUnitController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // The cache argument is used only by passing it to the base constructor.
            _measureUnitService = services.GetMeasureUnitService();
        }

        /// <summary>
        /// Creates a new <see cref="MeasureUnitDTO"/>.
        /// </summary>
        /// <param name="request"></param>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.MeasureUnitCreateEditDelete)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(MeasureUnitDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] CreateMeasureUnitRequest request)
        {
            // The caller receives the DTO returned by the service, not an echo of the incoming
            // request.
            var measureUnit = await _measureUnitService.Create(request);
            return Ok(measureUnit);
        }

        /// <summary>
        /// Updates a <see cref="MeasureUnitDTO"/>.
        /// </summary>
        /// <param name="request"></param>
        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.MeasureUnitCreateEditDelete)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Update([FromBody] UpdateMeasureUnitRequest request)
        {
            // The route has no id, so UpdateMeasureUnitRequest must carry enough to identify the
            // unit. Nothing beyond the empty 200 is sent back.
            await _measureUnitService.Update(request);
            return Ok();
        }

        /// <summary>
        /// Gets a <see cref="MeasureUnitDTO"/> by <paramref name="id"/>.
        /// </summary>
        /// <param name="id"></param>
        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(MeasureUnitDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            // Returned as-is with no null check here, so the service handles a missing id, if at
            // all.
            var measureUnit = await _measureUnitService.Get(id);
            return Ok(measureUnit);
        }

        /// <summary>
        /// Gets the all <see cref="MeasureUnitDTO"/>.
        /// </summary>
        /// <param name="parameters"></param>
        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<MeasureUnitDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] MeasureUnitParameters parameters)
        {
            // The parameters pass straight through, and the service determines the shape of the
            // list response.
            var measureUnits = await _measureUnitService.GetAll(parameters);
            return Ok(measureUnits);
        }

        /// <summary>
        /// Gets the totals for GetAll.
        /// </summary>
        /// <param name="parameters"></param>
        [HttpGet("totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest,typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] MeasureUnitParameters parameters)
        {
            // Shares MeasureUnitParameters with GetAll, so the totals describe the same filtered
            // set.
            var totals = await _measureUnitService.GetTotals(parameters);
            return Ok(totals);
        }
        /// <summary>
        /// ensures constraints are met, and soft deletes the measure unit
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.MeasureUnitCreateEditDelete)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            // An empty 200 is returned whenever the call completes, so any constraint failure must
            // surface as an exception from the service.
            await _measureUnitService.Delete(id);
            return Ok();
        }
    }
}
