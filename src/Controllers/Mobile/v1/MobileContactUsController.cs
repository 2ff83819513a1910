/*
 * Accepts contact-us submissions from the mobile app and hands them unchanged to the contact-us
 * service. The class requires a mobile session token, while the action also allows guests. A
 * successful call returns an empty 200 response.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NJsonSchema.Annotations;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Extensions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.ContactUsModels;
using TorroRex.Entities.API.Models.ContactUsModels.Requests;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/contactUs")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileContactUsController : BaseAppController
    {
        private readonly IContactUsService _contactUsService;
        public MobileContactUsController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _contactUsService = ServiceExtensions.GetContactUsService(services);
        }
        [HttpPost]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> SubmitRequest([FromBody] CreateContactUsRequest request)
        {
            // Unlike the device endpoint, nothing such as a client id or device data is added from
            // the session, so the service receives only what the body carries.
            await _contactUsService.SubmitRequest(request);
            return Ok();
        }
    }
}
