/*
 * Serves career vacancy endpoints for mobile clients: submitting an application as form data,
 * listing vacancies and reading vacancy totals. Each action hands its bound request straight to
 * the career vacancy service without reading the caller's id or language, so the service sees only
 * the request values. GetAll and GetTotals bind the same parameter type from the query string.
 */
using System;
using System.Threading.Tasks;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.WebParams;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using System.Net;
using TorroRex.Entities.API.Models.CareerVacancyModels.Requests;
using TorroRex.Entities.API.Models.CareerVacancyModels.DTO;
using TorroRex.Entities.API.Base;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/career")]
    [SessionTokenAuthorize]
    public class MobileCareerController : BaseAppController
    {
        #region Local Properties

        private readonly ICareerVacancyService _careerVacancyService;

        #endregion

        #region Constructor

        public MobileCareerController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // Resolved once from the provider through an extension method and used by all three
            // actions.
            _careerVacancyService = services.GetCareerVacancyService();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Submit a client application
        /// </summary>
        /// <param name="request">application to submit</param>
        [HttpPost("submitApplication")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [AllowGuest]
        public async Task<IActionResult> SubmitApplication([FromForm] SubmitApplicationRequest request)
        {
            // FromForm binds the request from form fields rather than a JSON body. Nothing from
            // the service is passed back, so the response is an empty 200.
            await _careerVacancyService.SubmitApplication(request);
            return Ok();
        }

        /// <summary>
        /// Get all visible career vacancies for a given country
        /// </summary>
        /// <param name="parameters">dynamic parameters</param>
        [HttpGet("all")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CareerVacancyExtendDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [AllowGuest]
        [AllowReadOnly]
        public async Task<IActionResult> GetAll([FromQuery] CareerVacancyParameters parameters)
        {
            // Unlike GetTotals, this action also carries AllowGuest. The query parameters go to
            // the service unchanged.
            var response = await _careerVacancyService.GetAll(parameters);
            return Ok(response);
        }

        /// <summary>
        /// Get totals for all career vacancies
        /// </summary>
        /// <param name="parameters">dynamic parameters</param>
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [AllowReadOnly]
        public async Task<IActionResult> GetTotals([FromQuery] CareerVacancyParameters parameters)
        {
            // Takes the same parameter type as GetAll but calls the totals method, and it has no
            // AllowGuest attribute.
            var response = await _careerVacancyService.GetCareerVacancyTotals(parameters);
            return Ok(response);
        }
        #endregion
    }
}
