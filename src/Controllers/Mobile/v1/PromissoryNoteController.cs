/*
 * Lets a mobile client create, check and cancel promissory notes under
 * api/mobile/v1/promissoryNote. All three POST actions follow the same pattern: read the nullable
 * client id from the base controller, and throw a KSAException with UnauthorizedAccess when it is
 * null. Then they hand the request body and the unwrapped id to the promissory note service and
 * return its result as 200. The null guard is what keeps clientId.Value from throwing
 * InvalidOperationException.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.SalesAppModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    /// <summary>
    /// PromissoryNoteController
    /// </summary>
    [Route("api/mobile/v1/promissoryNote")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class PromissoryNoteController : BaseAppController
    {
        private readonly IPromissoryNoteService _promissoryNoteService;

        /// <summary>
        /// PromissoryNoteController
        /// </summary>
        public PromissoryNoteController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _promissoryNoteService = services.GetPromissoryNoteService();
        }

        /// <summary>
        /// CreatePromissoryNote
        /// </summary>
        [HttpPost("create")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PromissoryNoteResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreatePromissoryNote([FromBody] PromissoryNoteDTO promissoryNoteDto)
        {
            var clientId = GetCurrentClientId();

            // A missing id becomes the project's unauthorized error before any service call is
            // made.
            if (clientId == null)
                throw new KSAException(KSAExceptionCode.General.UnauthorizedAccess);

            // The owning client is taken from the current session rather than from the body.
            var promissoryNote = await _promissoryNoteService.CreatePromissoryNote(promissoryNoteDto, clientId.Value);
            return Ok(promissoryNote);
        }

        /// <summary>
        /// CheckPromissoryNote
        /// </summary>
        [HttpPost("checkStatus")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CheckStatusResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckPromissoryNote([FromBody] PromissoryNoteStatusRequest promissoryNoteStatus)
        {
            var clientId = GetCurrentClientId();

            if (clientId == null)
                throw new KSAException(KSAExceptionCode.General.UnauthorizedAccess);

            // Status lookup and cancellation both take a PromissoryNoteStatusRequest, and both
            // also receive the session's client id.
            var promissoryNote = await _promissoryNoteService.CheckPromissoryNoteStatus(promissoryNoteStatus, clientId.Value);
            return Ok(promissoryNote);
        }

        /// <summary>
        /// Cancel promissoryNote
        /// </summary>
        [HttpPost("cancel")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ResultStatusDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CancelPromissoryNote([FromBody] PromissoryNoteStatusRequest promissoryNoteStatus)
        {
            var clientId = GetCurrentClientId();

            if (clientId == null)
                throw new KSAException(KSAExceptionCode.General.UnauthorizedAccess);

            // The cancel action adds no checks beyond the null guard and returns whatever the
            // service produces.
            var promissoryNote = await _promissoryNoteService.CancelPromissoryNote(promissoryNoteStatus, clientId.Value);
            return Ok(promissoryNote);
        }
    }
}
