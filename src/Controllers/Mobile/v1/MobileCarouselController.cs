/*
 * Returns the active carousel items of one type, in the caller's language, by passing the type
 * from the query string to the carousel entity service.
 */
using System;
using System.Threading.Tasks;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Services.Base;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using System.Net;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CarouselModels;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/carousel")]
    [SessionTokenAuthorize]
    public class MobileCarouselController : BaseAppController
    {
        #region Local Properties

        private readonly ICarouselEntityService _carouselEntityService;

        #endregion

        #region Constructor

        public MobileCarouselController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // Resolved once from the provider through an extension method.
            _carouselEntityService = services.GetCarouselEntityService();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Get active carousel items
        /// </summary>
        /// <param name="type">carousel type</param>
        [HttpGet]
        [AllowAnonymous]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<MobileCarouselEntity>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetCarousel([FromQuery] CarouselType type)
        {
            // The type and GetClientLanguage are the only inputs, and no client id is read. The
            // action carries ASP.NET Core's AllowAnonymous and AllowReadOnly in addition to the
            // class-level SessionTokenAuthorize.
            var response = await _carouselEntityService.GetActive(type, GetClientLanguage());
            return Ok(response);
        }
        #endregion
    }
}
