/*
 * Exposes mobile-app endpoints for a client's registered devices, behind a mobile session-token
 * check, and passes every operation to the device-details service resolved in the constructor.
 * Client identity, app version and device type come from the current request context through
 * base-controller helpers, not from the caller's body or route. The one exception is the token
 * that picks which device to delete.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NJsonSchema.Annotations;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ClientDeviceDetailsModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/client/ClientDeviceDetails")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileClientDeviceDetailsController : BaseAppController
    {
        private readonly IClientDeviceDetailsService _ClientDeviceDetailsService;
        public MobileClientDeviceDetailsController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // Resolved once per controller instance from the request's service provider, and used
            // by all four actions.
            _ClientDeviceDetailsService = ServiceExtensions.GetClientDeviceDetailsService(services);
        }

        /// <summary>
        /// Add client device
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ClientDeviceDetailsDto))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> AddClientDevice([FromBody] ClientDeviceDetailsRequest request)
        {
            // Overwrites whatever the body sent, so the stored record reflects the session.
            // ClientId reads .Value on a nullable id, which throws when the session yields no
            // client id. CurrentVersion stays null when no version is found.
            request.ClientId = GetCurrentClientId().Value;
            request.CurrentVersion = GetClientVersion()?.ToString();
            request.DeviceType = GetDeviceType();
            var response = await _ClientDeviceDetailsService.Create(request);
            return Ok(response);
        }

        /// <summary>
        /// The device is picked by the token in the route, and the nullable current client id is
        /// passed to the service alongside it.
        /// </summary>
        [HttpDelete("{token}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> DeleteClientDeviceDetails(string token)
        {
            await _ClientDeviceDetailsService.Delete(token, GetCurrentClientId());
            return Ok(true);
        }

        /// <summary>
        /// Adds an admin session requirement with the clients-view claim on top of the class-level
        /// mobile requirement. The service call itself takes no client filter.
        /// </summary>
        [HttpGet("all")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ClientsView)]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<ClientDeviceDetailsDto>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllClientDeviceDetails()
        {
            var response = await _ClientDeviceDetailsService.GetAll();
            return Ok(response);
        }

        /// <summary>
        /// Get by ClientId
        /// </summary>
        /// <returns></returns>
        [HttpGet("ClientId")]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<ClientDeviceDetailsDto>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetByClientId()
        {
            // The route segment is the literal text ClientId, not a parameter, so the id always
            // comes from the current session.
            var response = await _ClientDeviceDetailsService.GetByClientId(GetCurrentClientId());
            return Ok(response);
        }
    }
}
