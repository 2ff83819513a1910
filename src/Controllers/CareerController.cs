/*
 * Serves admin create, read, update and delete endpoints for career vacancies under api/Career,
 * forwarding each request to the vacancy service and returning its result as a 200. Listing and
 * totals both take CareerVacancyParameters bound from the query string, so one set of query values
 * can drive both the rows and the counts. Create and Update receive the current user's id from the
 * base controller. Those two and Delete also carry the edit-claim attribute, on top of the
 * class-level view claim.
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
using TorroRex.Entities.API.Models.CareerVacancyModels.DTO;
using TorroRex.Entities.API.Models.CareerVacancyModels.Requests;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CareersView)]
    public class CareerController : BaseWebController
    {
        private readonly ICareerVacancyService _careerVacancyService;

        public CareerController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // The service is resolved once per controller instance through a provider extension
            // method.
            _careerVacancyService = services.GetCareerVacancyService();
        }

        /// <summary>
        /// Returns the extended DTO, the same type that Create returns and GetAll lists.
        /// </summary>
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CareerVacancyExtendDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            var result = await _careerVacancyService.Get(id);
            return Ok(result);
        }

        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CareersEdit)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CareerVacancyExtendDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] CreateCareerVacancyRequest request)
        {
            // Create answers with the created vacancy's DTO, while Update answers with an empty
            // 200.
            var result = await _careerVacancyService.Create(request,GetCurrentUserId());
            return Ok(result);
        }

        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CareersEdit)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            await _careerVacancyService.Delete(id);
            return Ok();
        }

        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CareersEdit)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Update([FromBody] UpdateCareerVacancyRequest request)
        {
            await _careerVacancyService.Update(request,GetCurrentUserId());
            return Ok();
        }
        
        /// <summary>
        /// The literal all segment takes priority over the {id} route, so this never binds to Get.
        /// </summary>
        [HttpGet("all")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CareerVacancyExtendDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] CareerVacancyParameters parameters)
        {
            var result = await _careerVacancyService.GetAll(parameters);
            return Ok(result);
        }

        /// <summary>
        /// Binds the same parameter type as GetAll, so a client can send one query string to both.
        /// </summary>
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] CareerVacancyParameters parameters)
        {
            var result = await _careerVacancyService.GetCareerVacancyTotals(parameters);
            return Ok(result);
        }
        
    }
}
