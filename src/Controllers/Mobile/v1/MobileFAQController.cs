/*
 * Returns the FAQ list for the mobile app in the client's language through one GET endpoint on
 * api/mobile/v1/faq. The action allows guest and read-only sessions on top of the class-level
 * MobileApp token requirement.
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
using TorroRex.Entities.API.Models.FAQModels.Mobile;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1
{
    /// <summary>
    /// The action uses the bare controller route, so the list is served at api/mobile/v1/faq
    /// itself.
    /// </summary>
    [Route("api/mobile/v1/faq")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileFAQController : BaseAppController
    {
        private readonly IFAQService _faqService;

        public MobileFAQController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _faqService = services.GetFAQService();
        }

        /// <summary>
        /// Get list of faqs.
        /// </summary>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpGet]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<FAQMobile>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll()
        {
            // The only input is the language from the base controller; no client id is read, which
            // fits guest access.
            var response = await _faqService.GetAll(GetClientLanguage());
            return Ok(response);
        }
    }
}
