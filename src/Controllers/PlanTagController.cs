/*
 * Provides the same admin operations for plan tags under api/PlanTag that the category controller
 * provides for categories: create, update, get by id, list, totals and delete. Each action passes
 * its route, query or body input to the tag service held in a readonly field. It replies with 200,
 * carrying the service result for Create and the reads, and nothing for Update and Delete.
 * Authorization is layered, with write actions carrying a second attribute on top of the
 * class-level one.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.PlanModels.Tags;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// Mirrors PlanCategoryController: CanViewPlanList for all actions, and a separate CanManagePlans
    /// attribute on the write actions.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanViewPlanList)]
    public class PlanTagController : BaseWebController
    {
        /// <summary>
        /// Taken from the provider in the constructor before any action runs, and every action
        /// below uses this one reference.
        /// </summary>
        private readonly IPlanTagService _planTagService;
        public PlanTagController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _planTagService = services.GetPlanTagService();
        }
        /// <summary>
        /// Write action that needs both the class-level CanViewPlanList attribute and this CanManagePlans
        /// attribute.
        /// </summary>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManagePlans)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PlanTagDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] CreatePlanTagRequest request)
        {
            var response = await _planTagService.Create(request);
            return Ok(response);
        }
        /// <summary>
        /// Needs the same claim pair as Create. The tag to change has to be named inside
        /// UpdatePlanTagRequest because the PUT route has no id segment, and an empty 200 follows a
        /// completed update.
        /// </summary>
        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManagePlans)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> Update([FromBody] UpdatePlanTagRequest request)
        {
            await _planTagService.Update(request);
            return Ok();
        }
        /// <summary>
        /// Matches GET api/PlanTag/{id}. A request for api/PlanTag/totals is routed to GetTotals
        /// instead, because literal segments take precedence over parameters.
        /// </summary>
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PlanTagDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            var response = await _planTagService.Get(id);
            return Ok(response);
        }
        /// <summary>
        /// Query-string values bind into PlanTagParameters, and how they shape the list is decided
        /// by the service.
        /// </summary>
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<PlanTagDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] PlanTagParameters parameters)
        {
            var response = await _planTagService.GetAll(parameters);
            return Ok(response);
        }
        /// <summary>
        /// Shares the PlanTagParameters type with GetAll, so the same query can produce both a list
        /// and its totals.
        /// </summary>
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] PlanTagParameters parameters)
        {
            var response = await _planTagService.GetTotals(parameters);
            return Ok(response);
        }
        /// <summary>
        /// Gated by the CanManagePlans attribute like the other writes, not only by the class-level
        /// CanViewPlanList claim.
        /// </summary>
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManagePlans)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            await _planTagService.Delete(id);
            return Ok();
        }
    }
}
