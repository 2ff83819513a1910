/*
 * Serves the list of transfer denominations to the mobile app at GET
 * api/mobile/v1/transferDenomination. The class requires a MobileApp session token, and its only
 * action also carries the AllowGuest and AllowReadOnly attributes. The action forwards to the
 * transfer denomination service and wraps the returned list response in a 200 result.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.TransferDenominationModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/transferDenomination")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileTransferDenominationController : BaseAppController
    {
        private readonly ITransferDenominationService _transferDenominationService;
        public MobileTransferDenominationController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _transferDenominationService = services.GetTransferDenominationService();
        }

        /// <summary>
        /// get all
        /// </summary>
        [HttpGet]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<TransferDenominationDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<ActionResult<BaseListResponse<TransferDenominationDTO>>> GetAll()
        {
            // No client id or language is passed to the service, so the list does not vary with
            // the caller.
            var response = await _transferDenominationService.GetAll();
            return Ok(response);
        }
    }
}
