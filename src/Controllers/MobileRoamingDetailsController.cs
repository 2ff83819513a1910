/*
 * Returns roaming details to the mobile app in the caller's language. The class asks for a
 * mobile-app session token, but its only action is marked AllowAnonymous, so the details are
 * served without one. The roaming service is resolved from the provider once, in the constructor.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.HeroPackageModels;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;

using TorroRex.Services.Base;

namespace TorroRex.API.Controllers
{
    [Route("api/mobile/v1/roamingDetails")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileRoamingDetailsController : BaseWebController
    {
        private readonly IRoamingDetailsService _roamingDetailsService;

        public MobileRoamingDetailsController(IServiceProvider services,
            IMemoryCache cache) : base(services, cache)
        {
            _roamingDetailsService = services.GetRoamingDetailsService();
        }

        [HttpGet]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(RoamingDetailsResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get()
        {
            // Language comes from the base-controller helper and is the only input the service
            // receives.
            var result = await _roamingDetailsService.GetDetails(GetClientLanguage());
            return Ok(result);
        }
    }
}
