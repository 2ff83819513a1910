/*
 * Handles admin management of primary plans under api/PrimaryPlan: create, update, list, details
 * by id, totals, a list of offerings, and delete. Create and Update stamp the request with the
 * current user's id before calling the plan service, so the service sees the caller rather than
 * any client-supplied value. The other actions forward their input unchanged. Responses are 200
 * with the service result, or an empty 200 for Update and Delete.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.PlanModels;
using TorroRex.Entities.API.Models.PlanModels.PrimaryPlans;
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
    /// CanViewPlanList for every action. Create, update and delete also carry the CanManagePlans
    /// attribute.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanViewPlanList)]
    public class PrimaryPlanController : BaseWebController
    {
        /// <summary>
        /// Resolved through the GetPrimaryPlanService extension in the constructor and used by
        /// every action.
        /// </summary>
        private readonly IPrimaryPlanService _planService;
        public PrimaryPlanController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _planService = services.GetPrimaryPlanService();
        }
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManagePlans)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<PrimaryPlanGridView>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> CreatePlan([FromBody] CreatePrimaryPlanRequest request)
        {
            // Assigning after model binding overwrites any UserId sent in the JSON body, so the
            // value passed to Create always comes from the base controller's current-user lookup.
            // Moving this below the service call would let the body's value through.
            request.UserId = GetCurrentUserId();
            var response = await _planService.Create(request);
            return Ok(response);
        }
        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManagePlans)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdatePlan([FromBody] UpdatePrimaryPlanRequest request)
        {
            // Applies the same overwrite as CreatePlan before Update, so the service never
            // receives a body-supplied UserId.
            request.UserId = GetCurrentUserId();
            await _planService.Update(request);
            return Ok();
        }
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<PrimaryPlanGridView>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllPlans([FromQuery] PrimaryPlanParameters parameters)
        {
            var response = await _planService.GetAll(parameters);
            return Ok(response);
        }
        /// <summary>
        /// Takes no parameters, so the caller cannot filter the offerings list. The literal
        /// offerings segment keeps this route from matching the {id} template.
        /// </summary>
        [HttpGet("offerings")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<OfferingDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllOfferings()
        {
            var response = await _planService.GetAllPrimaryOfferings();
            return Ok(response);
        }
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] PrimaryPlanParameters parameters)
        {
            // Calls GetPlanTotals with the same PrimaryPlanParameters type that GetAllPlans uses,
            // so one query string can drive both the list and its totals.
            var response = await _planService.GetPlanTotals(parameters);
            return Ok(response);
        }
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PrimaryPlanGridView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetPlanDetails(int id)
        {
            var response = await _planService.GetPlanDetails(id);
            return Ok(response);
        }
        /// <summary>
        /// Requires the CanManagePlans attribute in addition to CanViewPlanList. The service call returns
        /// nothing, so the response is an empty OK.
        /// </summary>
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManagePlans)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            await _planService.Delete(id);
            return Ok();
        }
    }
}
