/*
 * Provides the mobile app's referral-code endpoints under api/mobile/v1/ReferralCode: checking
 * eligibility, applying a code, reading member details, generating a code and fetching terms, plus
 * a file upload that also carries an admin session-token attribute. Each client-facing action
 * first reads the current client id from the session and returns 401 Unauthorized when it is null.
 * It then passes the id, and where needed the client language, to a service and wraps the service
 * result in 200 OK. The services are resolved once in the constructor and kept in readonly fields.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.ReferralCode.DTO;
using TorroRex.Entities.API.Models.ReferralCode.RequestModels;
using TorroRex.Entities.API.Models.ReferralCode.ResponseModels;
using TorroRex.Entities.API.Models.RoamingTariffModels;
using TorroRex.Entities.API.WebParams.Mobile;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/ReferralCode")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileReferralCodeController : BaseAppController
    {

        /// <summary>
        /// Eligibility, applying a code, member details and code generation all go through this
        /// service.
        /// </summary>
        private readonly IReferralCodeLogService _referralLogService;
        private readonly IClientService _ClientService;
        /// <summary>
        /// Supplies the terms returned by GetTerms.
        /// </summary>
        private readonly IReferralCodeTermsService _termsService;
        /// <summary>
        /// Handles the upload action.
        /// </summary>
        private readonly IClientReferralCodeInfoService _codeService;

        /// <summary>
        /// Each service is resolved through a provider extension getter. The memory cache is only
        /// passed on to the base controller.
        /// </summary>
        public MobileReferralCodeController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            _referralLogService = services.GetReferralCodeLogService();
            _termsService = services.GetReferralCodeTermsService();
            _ClientService = services.GetClientService();
            _codeService = services.GetClientReferralCodeInfoService();
        }

        /// <summary>
        /// Check Eligibility for Refferal Code
        /// </summary>
        /// <returns></returns>
        [HttpGet("ReferrEligibility")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ReferralEligibiltyRsp))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckReferralEligibility([FromQuery, System.ComponentModel.DataAnnotations.Required] string Msisdn)
        {

            // The Required attribute on Msisdn makes ModelState invalid when the query value is
            // missing, so such a request gets 400 Bad Request before any client lookup.
            if (ModelState.IsValid)
            {
                // A null id gives 401 rather than 400, so a caller can tell a missing session
                // client apart from a missing Msisdn.
                var clientId = GetCurrentClientId();

                if (!clientId.HasValue)
                {
                    return Unauthorized();
                }

                // The service judges the given number against the calling client, and its answer
                // is returned unchanged.
                var msg = await _referralLogService.IsEligibleToReferr(Msisdn, clientId.Value);

                return Ok(msg);
            }

            return BadRequest();

        }

        /// <summary>
        /// Apply Referral Code
        /// </summary>
        /// <returns></returns>
        [HttpPost("ApplyReferralCode")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ReferralCodeDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> ApplyReferralCode([FromBody] ReferralCodeReq request)
        {

            var clientId = GetCurrentClientId();

            if (!clientId.HasValue)
            {
                return Unauthorized();
            }

            // The request body, client id and client language all go to the service, and its
            // result becomes the 200 body.
            var response = await _referralLogService.ApplyReferralCode(request, clientId.Value, GetClientLanguage());

            return Ok(response);
        }

        /// <summary>
        /// Get Members Details
        /// </summary>
        /// <returns></returns>
        [HttpGet("MembersDetails")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(MembersDetailsResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetMembersDetails()
        {
            var clientId = GetCurrentClientId();

            if (!clientId.HasValue)
            {
                return Unauthorized();
            }

            // Member details are looked up only for the calling client.
            var response = await _referralLogService.MembersDetails(clientId.Value, GetClientLanguage());

            return Ok(response);
        }

        /// <summary>
        /// Generate code
        /// </summary>
        /// <returns></returns>
        [HttpGet("GetReferalCode")]
        [SwaggerResponse(HttpStatusCode.OK , typeof(string))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GenerateReferalCode([FromQuery] string Msisdn)
        {
            var clientId = GetCurrentClientId();

            if (!clientId.HasValue)
            {
                return Unauthorized();
            }            

            // The number and the client id go to the service. The Swagger attribute documents the
            // OK body as a string.
            var response = await _referralLogService.GenerateReferralCode(Msisdn, clientId.Value);

            return Ok(response);
        }


        /// <summary>
        /// Get Terms
        /// </summary>
        /// <returns></returns>
        [HttpGet("GetTerms")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ReferralCodeTermsRsp))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTerms()
        {
            var clientId = GetCurrentClientId();

            if (!clientId.HasValue)
            {
                return Unauthorized();
            }

            // Terms depend only on the client language. The client id is checked for a session but
            // is not passed on.
            var response = await _termsService.GetTerms(GetClientLanguage());

            return Ok(response);
        }

        /// <summary>
        /// With no route template, this posts to the controller's base route. It returns the
        /// service's key-value list directly rather than an IActionResult, and the framework
        /// serializes that list as the response body.
        /// </summary>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        public async Task<List<KeyValuePair<string, string>>> Upload(IFormFile file)
        {
            return await _codeService.Upload(file);
        }

    }
}
