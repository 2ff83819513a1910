/*
 * Serves the mobile endpoints for sharing benefits with another number: validating a transferee,
 * listing current shares, reading history and history details, reading per-action details, and
 * performing a share. Every action follows the same path. It reads the current client id from the
 * session and throws SessionExpired if the id is absent. It then passes the request data, the id
 * and, in most cases, the client language to the shared benefits service. Finally it returns the
 * service result or an empty 200 OK.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Extensions;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Models.BenefitsSharing;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/SharedBenefits")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileSharedBenefitsController : BaseAppController
    {

        /// <summary>
        /// Every action delegates to this service.
        /// </summary>
        private readonly ISharedBenefitsService _sharedBenefitsService;
        public MobileSharedBenefitsController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            _sharedBenefitsService = services.GetSharedBenefitsService();
        }

        /// <summary>
        /// Validate Sharing
        /// </summary>
        /// <param name="validationRequest"></param>
        [HttpPost("validate")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SharedBenefitValidationDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> ValidateSharing([FromBody] ValidationRequest validationRequest)
        {
            var clientId = GetCurrentClientId();

            if (!clientId.HasValue)
            {
                throw new KSAException(KSAExceptionCode.General.SessionExpired);
            }

            // Only the TransfereeMsisdn property of the body reaches the service, along with the
            // client id. No language is passed here.
            var result = await _sharedBenefitsService.ValidateSharing(validationRequest.TransfereeMsisdn, clientId.Value);

            return Ok(result);
        }

        /// <summary>
        /// Get Currents Share
        /// </summary>
        [HttpGet("currentShare")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(List<CurrentShareDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> CurrentShare()
        {
            var clientId = GetCurrentClientId();

            if (!clientId.HasValue)
            {
                throw new KSAException(KSAExceptionCode.General.SessionExpired);
            }

            // Current shares depend only on the client id. This action and Details are the ones
            // marked AllowReadOnly.
            var result = await _sharedBenefitsService.GetCurrentShare(clientId.Value);

            return Ok(result);
        }

        /// <summary>
        /// Get Shared Benefits History
        /// </summary>
        [HttpPost("history")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ShareBenefitsHistoryDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetSharedBenefitsHistory([FromBody] SharedBenefitsHistoryParameters parameters)
        {

            // History uses POST so that its parameters object travels in the request body. The
            // language goes along with the parameters and the client id.
            var clientId = GetCurrentClientId();

            if (!clientId.HasValue)
            {
                throw new KSAException(KSAExceptionCode.General.SessionExpired);
            }

            var list = await _sharedBenefitsService.GetSharedBenefitsHistory(parameters, clientId.Value, GetClientLanguage());

            return Ok(list);
        }

        /// <summary>
        /// Get Benefits History Details
        /// </summary>
        [HttpPost("historyDetails")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(List<BenefitDetails>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetHistoryDetails([FromBody] BenefitsHistoryRequest benefit)
        {
            var clientId = GetCurrentClientId();

            if (!clientId.HasValue)
            {
                throw new KSAException(KSAExceptionCode.General.SessionExpired);
            }

            // The request body, client id and language are passed together, and the returned list
            // becomes the 200 body.
            var list = await _sharedBenefitsService.GetBenefitHistoryDetails(benefit, clientId.Value, GetClientLanguage());

            return Ok(list);
        }

        /// <summary>
        /// Get details
        /// </summary>
        [HttpGet("Details")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BenefitDetailsResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetDetails([FromQuery] ActionStatus action , string phoneNumber)
        {
            // action is read from the query. phoneNumber has no source attribute, so it binds by
            // the framework's default rules for simple types.
            var clientid = GetCurrentClientId();

            if (!clientid.HasValue)
            {
                throw new KSAException(KSAExceptionCode.General.SessionExpired);
            }

            // The action, phone number, client id and language go to the service in that order.
            var result = await _sharedBenefitsService.GetDetails(action, phoneNumber , clientid.Value , GetClientLanguage());

            return Ok(result);
        }

        /// <summary>
        /// Share Benefits
        /// </summary>
        /// <param name="shareRequest"></param>

        [HttpPost("share")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> ShareBenefit(ShareRequest shareRequest)
        {
            // ShareRequest has no binding attribute, so its source follows the framework's default
            // rules for complex types.
            var clientid = GetCurrentClientId();

            if (!clientid.HasValue)
            {
                throw new KSAException(KSAExceptionCode.General.SessionExpired);
            }
            // The share is carried out by the service. Only an exception stops the empty 200 OK.
            await _sharedBenefitsService.ShareBenefits(shareRequest, clientid.Value,GetClientLanguage());

            return Ok();
        }
    }
}
