/*
 * Supplies video data to the mobile app under api/mobile/v1/videos, behind the MobileApp
 * session-token attribute. The All endpoint forwards to the video API service. GetHeaderVideo
 * builds its answer locally from the Vimeo section of ConfigurationSettings, which the constructor
 * resolves from the service provider. The header response combines the configured video id, a text
 * chosen by client language, and a background image URL rooted at the current request's scheme and
 * host.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Configuration;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.VideoAPI;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    /// <summary>
    /// MobileVideosController
    /// </summary>
    [Route("api/mobile/v1/videos")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileVideosController : BaseAppController
    {
        private readonly IAuthService _authService;
        private readonly ISessionTokenService _sessionTokenService;
        private readonly IVideoAPIService _videoAPIService;

        /// <summary>
        /// GetService returns null when ConfigurationSettings is not registered, and
        /// GetHeaderVideoID dereferences this field without a check.
        /// </summary>
        private readonly ConfigurationSettings _config;
        /// <summary>
        /// MobileVideosController
        /// </summary>
        public MobileVideosController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _authService = services.GetAuthService();
            _sessionTokenService = services.GetSessionTokenService();
            _videoAPIService = services.GetVideoAPIService();
            _config = services.GetService<ConfigurationSettings>();
        }

        /// <summary>
        /// Get All
        /// </summary>
        [HttpGet("All")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(VimeoVideosResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll()
        {
            var response = await _videoAPIService.GetVideos();
            return Ok(response);
        }

        /// <summary>
        /// Get header vimeo Video ID
        /// </summary>
        [HttpGet("GetHeaderVideo")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(object))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public IActionResult GetHeaderVideoID()
        {
            var backgroundImageUrl = $"{Request.Scheme}://{Request.Host}/{_config.VimeoConfig.videoBackgroundImage}";
            // The result is an anonymous object, so the JSON field names come from these property
            // names. English clients get videoText, and every other language gets videoTextAr.
            var videoResponse = new
            {
                VideoID = _config.VimeoConfig.videoHeaderId,
                VideoText = GetClientLanguage() == ServiceLanguage.English ? _config.VimeoConfig.videoText : _config.VimeoConfig.videoTextAr,
                BackgroundImage = backgroundImageUrl
            };
            return Ok(videoResponse);
        }
    }
}
