/*
 * Exposes the available-event lookup at GET api/mobile/v1/Webook/AvailableEvent. The class
 * requires a Webook session token, while the action's own attribute combines the Webook, MobileApp
 * and Game token types as flags. The action requires a current client id and throws
 * UnauthorizedAccess without one. It then asks the WBK service for events by the msisdn query
 * parameter.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.WBK;
using TorroRex.Entities.Enums;
using TorroRex.Repositories.Repositories.Implementation;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/Webook")]
    [SessionTokenAuthorize(SessionTokenType.Webook)]
    public class WebookController : BaseAppController
    {
        private readonly IWBKService _wbkService;

        /// <summary>
        ///WebookController
        /// </summary>
        public WebookController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _wbkService = services.GetWBKService();
        }

        /// <summary>
        /// AvailableEvent
        /// </summary>
        [HttpGet("AvailableEvent")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EventResponseDto))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.Webook | SessionTokenType.MobileApp | SessionTokenType.Game)]
        public async Task<IActionResult> AvailableEvent([FromQuery] string msisdn)
        {
            var clientId = GetCurrentClientId();

            if (clientId == null)
                throw new KSAException(KSAExceptionCode.General.UnauthorizedAccess);

            // Only the msisdn from the query string reaches the service. The client id is checked
            // for presence but not passed on. A request without msisdn reaches the service with
            // null.
            var response = await _wbkService.GetAvailableEvent(msisdn);

            return Ok(response);
        }
    }
}
