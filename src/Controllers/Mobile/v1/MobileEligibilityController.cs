/*
 * Exposes two mobile-app endpoints under api/mobile/v1/eligibility, both behind the MobileApp
 * session-token attribute. The check endpoint passes the posted request and the caller's client id
 * to the eligibility service and returns its result unchanged. The mobileVerify endpoint asks the
 * mobile verification service about the current client. In preproduction it skips that service and
 * answers with a verification result built from true. Both services are resolved once in the
 * constructor through service-provider extension methods.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Extensions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.SematiModels.CheckEligibilityService;
using TorroRex.Entities.Database.Models.Semati.CheckEligibilityService;
using TorroRex.Entities.Database.Models.Semati.MobileVerification;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts.Semati;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    /// <summary>
    /// MobileEligibilityController
    /// </summary>
    [Route("api/mobile/v1/eligibility")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileEligibilityController : BaseAppController
    {
        private readonly IEligibilityService _eligibilityService;
        private readonly IMobileVerificationService _mobileVerificationService;
        public MobileEligibilityController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _eligibilityService = services.GetEligibilitySematiService();
            _mobileVerificationService = services.GetMobileVerificationService();
        }

        /// <summary>
        /// CheckEligibilityService
        /// </summary>
        /// <param name="request"></param>
        [HttpPost("check")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PersonEligibilityResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckEligibilityService([FromBody] CheckEligibilityServiceRequestModel request)
        {
            // The client id from the base controller is forwarded without a null check here, so
            // any handling of a missing id is left to the eligibility service.
            var response = await _eligibilityService.CheckEligibility(request, GetCurrentClientId());
            return Ok(response);
        }

        /// <summary>
        /// CheckMobileVerification
        /// </summary>
        /// <returns>MobileVerificationDTO</returns>
        [HttpGet("mobileVerify")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(MobileVerificationDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckMobileVerification()
        {
            var clientVersion = GetClientDeviceType();

            // The verification service is consulted only outside preproduction; in preproduction
            // the call is never made.
            if (!TorroRex.Common.Helpers.General.IsPreproduction())
            {
                var response = await _mobileVerificationService.MobileValidity(GetCurrentClientId());
                return Ok(response);
            }

            // This is the preproduction short-circuit: every client is reported as verified and no
            // service is called.
            return Ok(new MobileVerificationDTO(true));
        }
    }
}
