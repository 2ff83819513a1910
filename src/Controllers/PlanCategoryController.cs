/*
 * Serves admin create, update, get, list, totals and delete for plan categories under
 * api/PlanCategory. The list and totals actions take the same query parameter type. Every action
 * hands its bound input straight to the category service resolved in the constructor and returns
 * 200. Create and the lookups return the service result in the body, while Update and Delete
 * return an empty body. Read actions rely on the class-level claim alone, and each write action
 * stacks a second authorization attribute.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.PlanModels.Categories;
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
    /// The class-level attribute requires the CanViewPlanList claim on every action. Write actions
    /// add a second attribute for the CanManagePlans claim.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanViewPlanList)]
    public class PlanCategoryController : BaseWebController
    {
        /// <summary>
        /// Resolved once per controller instance through the service-provider extension and shared
        /// by every action.
        /// </summary>
        private readonly IPlanCategoryService _planCategoryService;
        public PlanCategoryController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _planCategoryService = services.GetPlanCategoryService();
        }
        /// <summary>
        /// Carries the CanManagePlans attribute on top of the class-level CanViewPlanList one, as Update
        /// and Delete do. Keep these aligned when adding new write actions.
        /// </summary>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManagePlans)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PlanCategoryDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] CreatePlanCategoryRequest request)
        {
            var response = await _planCategoryService.Create(request);
            return Ok(response);
        }
        /// <summary>
        /// The PUT route carries no id segment, so whatever identifies the category must travel
        /// inside UpdatePlanCategoryRequest. No value is read from the service call, and an empty
        /// 200 follows a completed update.
        /// </summary>
        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManagePlans)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> Update([FromBody] UpdatePlanCategoryRequest request)
        {
            await _planCategoryService.Update(request);
            return Ok();
        }
        /// <summary>
        /// Binds id from the route segment. GET api/PlanCategory/totals goes to GetTotals instead,
        /// because a literal segment takes precedence over this parameter template.
        /// </summary>
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PlanCategoryDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            var response = await _planCategoryService.Get(id);
            return Ok(response);
        }
        /// <summary>
        /// Query-string values bind into PlanCategoryParameters, and interpreting them is left
        /// entirely to the service.
        /// </summary>
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<PlanCategoryDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] PlanCategoryParameters parameters)
        {
            var response = await _planCategoryService.GetAll(parameters);
            return Ok(response);
        }
        /// <summary>
        /// Accepts the same PlanCategoryParameters type as GetAll, so a client can send one query
        /// string to both and pair a list of results with its totals.
        /// </summary>
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] PlanCategoryParameters parameters)
        {
            var response = await _planCategoryService.GetTotals(parameters);
            return Ok(response);
        }
        /// <summary>
        /// Without the CanManagePlans attribute, any caller holding only CanViewPlanList could delete
        /// categories.
        /// </summary>
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManagePlans)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            await _planCategoryService.Delete(id);
            return Ok();
        }
    }
}
