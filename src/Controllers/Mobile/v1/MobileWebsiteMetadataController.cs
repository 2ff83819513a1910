/*
 * Returns the website metadata pages, localized for the caller, at GET
 * api/mobile/v1/websiteMetadata. Although it sits with the mobile controllers, the class is tagged
 * with the WebsiteAPI session-token type rather than MobileApp, and its single action also carries
 * AllowAnonymous. The action reads the client language from the base controller and passes it to
 * the metadata service.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.WebsiteMetadataModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;
namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/websiteMetadata")]
    [SessionTokenAuthorize(SessionTokenType.WebsiteAPI)]
    public class MobileWebsiteMetadataController : BaseAppController
    {
        private readonly IWebsiteMetadataService _websiteMetadataService;
        public MobileWebsiteMetadataController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _websiteMetadataService = services.GetWebsiteMetadataService();
        }

        /// <summary>
        /// get website metadata pages
        /// </summary>
        [HttpGet]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<WebsiteMetadataView>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll()
        {
            // The language is the only input the service receives, and its result is returned
            // unchanged as a 200.
            var websiteMetadata = await _websiteMetadataService.GetMetadataList(GetClientLanguage());
            return Ok(websiteMetadata);
        }
    }
}
