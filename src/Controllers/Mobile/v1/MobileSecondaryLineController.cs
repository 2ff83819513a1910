/*
 * Lets a mobile client manage secondary lines: add and validate them, list secondary and primary
 * lines, set a default, rename or remove a line, and remove itself from another client's list.
 * Each action reads the current client id from the session, and most also read the primary client
 * id. These ids are passed as nullable values to the secondary line service, which does the work.
 * The controller then returns the service result or an empty 200 OK. Only validation checks itself
 * for a missing id, throwing SessionExpired.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Extensions;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Models.SecondaryLineModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/secondaryLine")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileSecondaryLineController : BaseAppController
    {
        /// <summary>
        /// Every action delegates to this service.
        /// </summary>
        private readonly ISecondaryLineService _secondaryLineService;

        public MobileSecondaryLineController(IServiceProvider services, IMemoryCache cache)
         : base(services, cache)
        {
            _secondaryLineService = services.GetSecondaryLineService();
        }

        /// <summary>
        /// Add Secondary Line
        /// </summary>
        /// <param name="request"></param>
        [HttpPost("add")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SecondaryLineResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> AddSecondaryLine([FromBody] SecondaryLineRequest request)
        {
            // The current and primary client ids are passed unchanged as nullable values, and the
            // service result becomes the 200 body.
            var result = await _secondaryLineService.AddSecondaryLine(GetCurrentClientId(), GetPrimaryClientId(), request);
            return Ok(result);
        }

        /// <summary>
        /// Validate Secondary Line
        /// </summary>
        /// <param name="request"></param>
        [HttpPost("validate")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> ValidateSecondaryLine([FromBody] BaseSecondaryLineRequest request)
        {
            // The primary client id takes precedence and the current id is only a fallback. For
            // example, primary 7 with current 12 validates under 7, while primary null with
            // current 12 validates under 12.
            var clientId = GetPrimaryClientId() ?? GetCurrentClientId();

            // When neither id is set, the session counts as expired and an exception is thrown
            // instead of a 400 result.
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.SessionExpired);

            // Success is always an empty 200 OK, so any rejection of the line can only surface as
            // an exception from the service.
            await _secondaryLineService.ValidateSecondaryLine(clientId, request);
            return Ok();
        }

        /// <summary>
        /// Get My Secondary Lines
        /// </summary>
        /// <returns></returns>
        [HttpGet("mySecondaryLines")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(List<SecondaryLineResponse>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetMySecondaryLines()
        {
            // Lists lines through the service using both ids. This action and myPrimaryLines are
            // the two here marked AllowReadOnly.
            var result = await _secondaryLineService.GetMySecondaryLines(GetCurrentClientId(), GetPrimaryClientId());
            return Ok(result);
        }

        /// <summary>
        /// Get My Primary Lines.
        /// </summary>
        /// <returns></returns>
        [HttpGet("myPrimaryLines")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(List<PrimaryLineResponse>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetMyPrimaryLines()
        {
            // Only the current client id is passed, so the primary id plays no part in this
            // lookup.
            var result = await _secondaryLineService.GetMyPrimaryLines(GetCurrentClientId());
            return Ok(result);
        }

        /// <summary>
        /// Set Secondary Line As Default
        /// </summary>
        /// <param name="id"></param>
        [HttpPut("setDefault/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> SetSecondaryLineAsDefault(int id)
        {
            // The argument order here is current id, line id, then primary id. Update and Delete
            // instead pass the primary id second and the line id last.
            await _secondaryLineService.SetSecondaryLineAsDefault(GetCurrentClientId(), id, GetPrimaryClientId());
            return Ok();
        }

        /// <summary>
        /// Update Secondary Line Name
        /// </summary>
        /// <param name="id"></param>
        /// <param name="request"></param>
        [HttpPut("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateSecondaryLine(int id, [FromBody] SecondaryLineRequest request)
        {
            // The route id selects the line, and the body reuses the same request type as add.
            await _secondaryLineService.UpdateSecondaryLine(GetCurrentClientId(), GetPrimaryClientId(), id, request);
            return Ok();
        }

        /// <summary>
        /// Remove Secondary Line
        /// </summary>
        /// <param name="id"></param>
        [HttpDelete("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> DeleteSecondaryLine(int id)
        {
            // The route id selects the line to remove, and both session ids go with it.
            await _secondaryLineService.DeleteSecondaryLine(GetCurrentClientId(), GetPrimaryClientId(), id);
            return Ok();
        }

        /// <summary>
        /// User can delete him from the others client lines
        /// </summary>
        [HttpDelete("deleteMyLine/{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> DeleteMyLineFromSecondaryList(int id)
        {
            // Only the current client id is passed, so the session's primary id plays no part in
            // this removal.
            await _secondaryLineService.DeleteMyLineFromSecondaryList(GetCurrentClientId(), id);
            return Ok();
        }
    }
}
