/*
 * Exposes one admin-only endpoint that returns all social media lookup entries from the lookup
 * service, passing the client language from the base controller.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.SocialMediaDto;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// Any admin session type passes; no claims are required.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(Type = SessionTokenType.Admin)]
    public class SocialMediaLookupController : BaseWebController
    {
        private readonly ISocialMediaLookupService _SocialMediaLookupService;

        public SocialMediaLookupController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            // Resolved from the provider in the constructor.
            _SocialMediaLookupService = services.GetSocialMediaLookupService();
        }

        /// <summary>
        /// Get All SocialMediaLookup
        /// </summary>
        /// <returns></returns>
        [HttpGet("All")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<SocialMediaLookupDto>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllSocialMediaLookup()
        {
            // The language is read per request, so two clients may get different results from the
            // same call.
            var response = await _SocialMediaLookupService.GetAllSocialMediaLookup(GetClientLanguage());
            return Ok(response);
        }
    }
}
