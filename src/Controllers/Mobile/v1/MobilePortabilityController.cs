/*
 * Exposes mobile-app HTTP endpoints for number portability, each a thin pass-through to the number
 * portability service resolved from the service provider in the constructor. Every action except
 * validatePortingData passes the caller's client id from the base controller. The status,
 * requestPortIn and checkMNPStatus actions also pass the client language. No action checks its
 * input itself, and nothing is caught, so any exception from the service leaves the action
 * unhandled.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Portability;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/portability")]
    [SessionTokenAuthorizeAttribute(SessionTokenType.MobileApp)]
    public class MobilePortabilityController : BaseAppController
    {
        /// <summary>
        /// Resolved once per controller instance and shared by every action.
        /// </summary>
        private readonly INumberPortabilityService _portabilityService;

        public MobilePortabilityController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            _portabilityService = services.GetNumberPortabilityService();
        }

        [HttpPost("submitPortInApplication")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(NumberPortingApplicationResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> SubmitPortInApplication([FromBody] SubmitPortInApplication request)
        {
            // Passes the nullable client id unchanged, so a session without a client id is left
            // for the service to handle.
            NumberPortingApplicationResponse response = await _portabilityService.SubmitPortInApplication(request, GetCurrentClientId());
            return Ok(response);
        }

        [HttpPost("validatePortingData")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ValidatePortNumber([FromBody] SubmitPortInApplication request)
        {
            // The result is only success or an exception: the Ok carries no body, so a 200 means
            // the service call completed without throwing.
            await _portabilityService.ValidatePortNumber(request);
            return Ok();
        }

        [HttpGet("status")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PortInApplicationDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetOrder()
        {
            // The language is passed so the service can return the application status in the
            // client's language.
            PortInApplicationDTO response = await _portabilityService.GetOrder(GetCurrentClientId(), GetClientLanguage());
            return Ok(response);
        }

        [HttpPost("requestPortIn")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(NumberPortingApplicationResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> RequestPortIn([FromBody] RequestPortInRequest request)
        {
            // Unlike the submit action, this reads .Value on the client id, so a missing id throws
            // InvalidOperationException before the service is reached; OSSFlag is the same for
            // every mobile call.
            SubmitPortInResponseDTO response = await _portabilityService.RequestPortIn(request, GetCurrentClientId().Value, IndividualServiceExceptionFlag.OSSFlag, GetClientLanguage());
            return Ok(response);
        }

        [HttpPost("checkMNPStatus")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Task))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckMNPStatus([FromQuery] int? orderId, int clientId)
        {
            // The service gets the nullable orderId from the query string together with the
            // session's client id and language, and an empty 200 is returned once it completes.
            await _portabilityService.CheckMNPStatus(orderId, GetCurrentClientId().Value, GetClientLanguage());
            return Ok();
        }
    }
}
