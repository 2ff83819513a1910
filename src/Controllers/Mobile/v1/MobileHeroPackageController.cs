/*
 * Lists the active hero packages in the caller's language through one GET endpoint on
 * api/mobile/v1/heroPackage. The class requires a MobileApp session token, but the action is
 * marked AllowAnonymous and AllowReadOnly, and all selection is done by
 * IHeroPackageService.GetActive.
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
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.HeroPackageModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/heroPackage")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileHeroPackageController : BaseAppController
    {
        /// <summary>
        /// Set once from the service provider in the constructor and used only by GetHeroPackage.
        /// </summary>
        private readonly IHeroPackageService _heroPackageService;

        public MobileHeroPackageController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _heroPackageService = services.GetHeroPackageService();
        }

        /// <summary>
        /// Get list of Hero Package.
        /// </summary>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpGet]
        [AllowAnonymous]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<HeroPackageDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetHeroPackage()
        {
            // Only packages the service considers active are returned, localized by the language
            // read from the base controller.
            var result = await _heroPackageService.GetActive(GetClientLanguage());

            return Ok(result);
        }
    }
}
