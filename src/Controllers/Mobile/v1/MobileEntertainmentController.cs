using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using TorroRex.Entities.API.Models;
using System;
using System.Net;
using System.Threading.Tasks;
using TorroRex.Entities.Enums;

namespace TorroRex.API.Controllers.Mobile.v1
{
    /// <summary>
    /// The class requires a mobile-app token, but every action is marked AllowGuest and
    /// AllowReadOnly.
    /// </summary>
    [Route("api/mobile/v1/entertainment")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileEntertainmentController : BaseAppController
    {
        private readonly IEntertainmentService _entertainmentService;

        public MobileEntertainmentController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _entertainmentService = services.GetEntertainmentService();
        }

        /// <summary>
        /// Get list of Entertainment list.
        /// </summary>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpGet("all")]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<EntertainmentData>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll()
        {
            // The list is returned in the language taken from the client.
            var response = await _entertainmentService.GetAll(GetClientLanguage());
            return Ok(response);
        }

        /// <summary>
        /// Get Entertainment Details by id.
        /// </summary>
        /// <param name="id">id Entertainment.</param>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpGet("{id}")]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EntertainmentDetailsDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            // A literal route segment outranks a parameter, so "GetByType" reaches GetByType
            // rather than this action.
            var response = await _entertainmentService.GetEntertainmentDetails(id, GetClientLanguage());
            return Ok(response);
        }

        /// <summary>
        /// Get Entertainment Details by Item type.
        /// </summary>
        /// <param name="entertainmentType">type Entertainment.</param>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpGet("GetByType")]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EntertainmentDetailsDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetByType([FromQuery] EntertainmentType entertainmentType)
        {
            // Without BindRequired, an omitted entertainmentType binds to the enum's default value
            // (0) instead of failing.
            var response = await _entertainmentService.GetEntertainmentByType(entertainmentType, GetClientLanguage());
            return Ok(response);
        }
    }
}
