/*
 * Serves commitment details for a phone number to an authenticated mobile client. The single
 * action requires a client id from the session. When no number is given, it falls back to the
 * client's own stored phone number, then asks the commitment service for the view in the client's
 * language.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NJsonSchema.Annotations;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.Commitment.Responses;
using TorroRex.Entities.API.Models.CommitmentModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/commitment")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileCommitmentController : BaseAppController
    {
        private readonly ICommitmentService _CommitmentService;
        private readonly IClientService _clientService;
        public MobileCommitmentController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _CommitmentService = ServiceExtensions.GetCommitmentService(services);
            _clientService = ServiceExtensions.GetClientService(services);
        }

        [HttpGet("Details")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CommitmentView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetCommitmentByMsisdn([FromQuery] string msisdn)
        {
            // Checked before any lookup, so both services only receive a client id that has a
            // value.
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);
            // A null or empty query value means the caller's own number. For example, a request to
            // Details with no msisdn looks up the phone number stored for the session's client.
            if (string.IsNullOrEmpty(msisdn))
                msisdn = await _clientService.GetPhoneNumber(clientId);
            var response = await _CommitmentService.GetCommitmentByMsisdnAndClientId(msisdn, clientId, GetClientLanguage(), null);
            return Ok(response);
        }

    }
}
