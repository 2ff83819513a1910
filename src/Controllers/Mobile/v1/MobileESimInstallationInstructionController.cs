/*
 * Returns eSIM installation instructions for one device platform in the caller's language, through
 * a single endpoint that needs no session token because the class has no SessionTokenAuthorize
 * attribute and the action allows anonymous callers.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models.ESimInstallationInstructionModels;

namespace TorroRex.API.Controllers.Mobile.v1
{
    /// <summary>
    /// The {platform} segment of this route is bound to the DeviceType enum parameter of
    /// GetByDeviceType.
    /// </summary>
    [Route("api/mobile/v1/ESimInstallationInstruction")]
    public class MobileESimInstallationInstructionController : BaseAppController
    {

        private readonly IESimInstallationInstructionService _eSimInstructionService;
        public MobileESimInstallationInstructionController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _eSimInstructionService = services.GetESimInstallationInstructionService();
        }

        /// <summary>
        /// Get instructions based on device type. (android , ios , windows)
        /// </summary>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [AllowAnonymous]
        [HttpGet]
        [Route("{platform}")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ESimInstallationInstructionPageResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetByDeviceType(DeviceType platform)
        {
            // The language still comes from the base controller even for anonymous callers, so
            // instructions are localized without a logged-in client.
            var response = await _eSimInstructionService.GetByDeviceType(platform, GetClientLanguage());

            return Ok(response);
        }

    }
}
