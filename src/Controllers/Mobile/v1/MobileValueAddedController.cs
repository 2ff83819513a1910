/*
 * Returns value-added information for a requested service type at GET
 * api/mobile/v1/ValueAdded/getValueAdded. Unlike the neighbouring mobile controllers, it derives
 * from BaseWebController rather than BaseAppController. Its action carries AllowAnonymous
 * alongside the class-level MobileApp session-token attribute. Model binding reads serviceType
 * from the request as a ValueAddedType enum and forwards it unchanged to the value-added service.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.ValueAddedInfo;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/ValueAdded")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileValueAddedController : BaseWebController
    {
        private readonly IValueAddedService _valueAddedService;
        public MobileValueAddedController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _valueAddedService = services.GetValueAddedService();
        }

        /// <summary>
        /// GetValueAdded
        /// </summary>
        /// <param name="serviceType">m(manla), g(mgzon)</param>
        [HttpGet("getValueAdded")]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ValueAddedResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetValueAdded(ValueAddedType serviceType)
        {
            // The response depends only on serviceType, because no client id or language reaches
            // the service.
            var response = await _valueAddedService.GetValueAdded(serviceType);
            return Ok(response);
        }
    }
}
