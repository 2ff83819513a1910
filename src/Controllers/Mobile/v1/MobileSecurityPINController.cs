/*
 * Handles the mobile security PIN: setting and validating it for a signed-in client, plus a
 * separate validation for guests. The two client actions take the id from the session, throw
 * SessionExpired when it is missing, and pass the request and id to the PIN service. The guest
 * action uses no client id and passes only the request and language. All three return an empty 200
 * OK, so any rejection can only surface as an exception from the service.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Models.SecurityPINModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/SecurityPIN")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileSecurityPINController : BaseAppController
    {
        private readonly ISecurityPINService _securityPINService;

        public MobileSecurityPINController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            _securityPINService = services.GetSecurityPINService();
        }

        /// <summary>
        /// Set Secure PIN.
        /// </summary>
        /// <param name="request"></param>
        [HttpPost("set")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> SetPIN([FromBody] SecurityPINRequestModel request)
        {
            // A missing session client is reported by exception, not by a 401 result.
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.SessionExpired);

            // Setting the PIN passes no client language, unlike both validations.
            await _securityPINService.SetPIN(request, clientId.Value);
            return Ok();
        }

        /// <summary>
        /// Validate Secure PIN.
        /// </summary>
        /// <param name="request"></param>
        [HttpPost("validate")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> ValidatePIN([FromBody] SecurityPINRequestModel request)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.SessionExpired);

            // Validation also passes the client language along with the request and id.
            await _securityPINService.ValidatePIN(request, clientId.Value, GetClientLanguage());
            return Ok();
        }

        /// <summary>
        /// Validate Secure PIN for Guest.
        /// </summary>
        /// <param name="request"></param>
        [HttpPost("guestValidatePIN")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> ValidatePIN([FromBody] GuestSecurityPINRequest request)
        {
            // This overload of ValidatePIN differs by request type and route. The compiler picks
            // the guest service overload from the argument type, and no client id is involved.
            await _securityPINService.ValidatePIN(request, GetClientLanguage());
            return Ok();
        }
    }
}
