/*
 * Provides admin endpoints under api/SecondaryPlan to create, update, delete and read secondary
 * plans, to list roaming plans with their totals, to list secondary offerings, and to import
 * offers from an uploaded spreadsheet. Each action forwards to the ISecondaryPlanService resolved
 * in the constructor and wraps the result in a 200. Create and Update write the caller's user id
 * onto the request body before passing it on, replacing any value the client sent. Reads need the
 * view-plan-list claim from the class attribute; create, update, import and delete carry a second
 * attribute naming the manage-plans claim.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.PlanModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Entities.Enums.Plan;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.Services.Services.Contracts;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Services.Base;
using TorroRex.Common.Exceptions;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanViewPlanList)]
    public class SecondaryPlanController : BaseWebController
    {
        private readonly ISecondaryPlanService _planService;

        public SecondaryPlanController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _planService = services.GetSecondaryPlanService();
        }

        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManagePlans)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(SecondaryPlanDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> CreatePlan([FromBody] CreateSecondaryPlanRequest request)
        {
            // GetCurrentUserId() is nullable, and GetValueOrDefault turns a missing id into 0. The
            // service therefore always gets an int, and any UserId the client supplied is
            // replaced.
            request.UserId = GetCurrentUserId().GetValueOrDefault();
            var result =
                await _planService.Create(request);

            return Ok(result);
        }

        [HttpPost("ImportBTLOffersXLS")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManagePlans)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> ImportBTLOffersXLS(IFormFile file)
        {
            // Only the file name is checked, using a case-sensitive suffix match. "offers.xlsx"
            // passes, while "offers.XLSX" or "offers.xls" throw before the service sees the file.
            // The file content is not inspected here.
            if (!file.FileName.EndsWith(".xlsx"))
            {
                // The method throws instead of returning BadRequest, so the error response is left
                // to whatever handles KSAException further up.
                throw new KSAException(KSAExceptionCode.Upload.InvalidFileFormat);
            }
            
            await _planService.ImportBTLOffersXLS(file);

            return Ok();
        }

        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManagePlans)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdatePlan([FromBody] UpdateSecondaryPlanRequest request)
        {
            // Writes the user id the same way as CreatePlan, so a missing id becomes 0.
            request.UserId = GetCurrentUserId().GetValueOrDefault();
            await _planService.Update(request);

            return Ok();
        }

        [HttpGet("roaming/all")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<SecondaryPlanGridView>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllRoamingPlans([FromQuery] SecondaryPlanParameters parameters)
        {
            // The fixed arguments true and PlanType.Roaming match those in GetRoamingTotals, so
            // the list and its totals use the same filter.
            var response = await _planService.GetAllPlans(parameters, true, PlanType.Roaming);

            return Ok(response);
        }

        /// <summary>
        /// The literal "offerings" segment outranks the {id} route, so it is never bound as a plan
        /// id. The two-segment roaming routes cannot match {id} at all.
        /// </summary>
        [HttpGet("offerings")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<OfferingDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllOfferings()
        {
            var response =
                await _planService.GetAllSecondaryOfferings();

            return Ok(response);
        }

        [HttpGet("roaming/totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetRoamingTotals([FromQuery] SecondaryPlanParameters parameters)
        {
            var response =
                 await _planService.GetPlanTotals(parameters, true, PlanType.Roaming);

            return Ok(response);
        }

        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(SecondaryPlanDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetPlanDetails(int id)
        {
            var plan = await _planService.GetPlanDetails(id);

            return Ok(plan);
        }

        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManagePlans)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            // Needs the manage-plans claim like the other write actions, but unlike Create and
            // Update no user id is written for deletion.
            await _planService.Delete(id);

            return Ok();
        }
    }
}
