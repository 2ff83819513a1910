/*
 * Tells the mobile app whether it must update. It reads the client's operating system, app version
 * and Android type through base-controller helpers, passes them to
 * IAppVersionService.IsUpdateRequired and returns the AppUpdateRequired result with a 200
 * response. The class carries no session-token attribute, and the single action is marked
 * [AllowReadOnly].
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.AppVersionModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/appVersion")]
    public class MobileAppVersionController : BaseAppController
    {
        private readonly IAppVersionService _appVersionService;

        public MobileAppVersionController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _appVersionService = services.GetAppVersionService();
        }

        [HttpGet]
        [Route("updateRequired")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(AppUpdateRequired))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateRequired()
        {
            // The three client details are read at call time and passed in this order. The
            // service's answer is returned without change.
            var updateRequired = await _appVersionService.IsUpdateRequired(GetClientOperatingSystem(), GetClientVersion(), GetAndroidType());
            return Ok(updateRequired);
        }
    }
}
