/*
 * Fronts international transfer operations for the mobile app by passing each request to
 * IInternationalTransferService after a client id check. All five actions share the same guard,
 * which throws an Unauthorized KSAException when the session has no client id. Lookup and product
 * listing then call the service with the body alone, while creating, confirming and checking a
 * transaction also pass the client id. The confirm and status actions identify a transaction by a
 * long transactionId from the query string.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.Common.Exceptions;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.DToneModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using NSwag.Annotations;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/InternationalTransfer")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileInternationalTransferController : BaseAppController
    {
        private readonly IInternationalTransferService _internationalTransferService;
        public MobileInternationalTransferController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _internationalTransferService = services.GetInternationalTransferService();
        }

        [HttpPost("lookup")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(LookupResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> LookupPhoneNumber([FromBody] LookupRequestDTO lookupRequest)
        {

            // The guard rejects callers without a client id before the phone number lookup runs;
            // Lookup itself is given only the request body.
            var currentClientId = GetCurrentClientId();
            if (!currentClientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);

            var response = await _internationalTransferService.Lookup(lookupRequest);
            return Ok(response);
        }

        [HttpPost("getProducts")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ProductResponseDto))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllProduct([FromBody] ProductsRequest productsRequest)
        {
            // Product listing depends only on productsRequest, yet a session without a client id
            // still cannot list products.
            var currentClientId = GetCurrentClientId();
            if (!currentClientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);

            var response = await _internationalTransferService.GetAllProducts(productsRequest);
            return Ok(response);
        }

        [HttpPost("createTransaction")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TransactionResponseDto))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateTransaction([FromBody] CreateTransactionRequest request)
        {
            var currentClientId = GetCurrentClientId();
            if (!currentClientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);

            // Unlike lookup and product listing, creation passes the client id and the client
            // language to the service along with the body.
            var response = await _internationalTransferService.CreateTransaction(request, currentClientId.Value, GetClientLanguage());
            return Ok(response);
        }

        [HttpGet("confirmTransaction")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ConfirmationTransactionDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ConfirmTransaction([FromQuery] long transactionId)
        {
            var currentClientId = GetCurrentClientId();
            if (!currentClientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);

            // The service receives the transaction id together with the caller's client id; this
            // action lacks the AllowReadOnly attribute that the status check below carries.
            var response = await _internationalTransferService.ConfirmTansaction(transactionId, currentClientId.Value);
            return Ok(response);
        }

        [HttpGet("status")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TransactionStatus))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckTransactionStatus([FromQuery] long transactionId)
        {
            var currentClientId = GetCurrentClientId();
            if (!currentClientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);

            // Marked AllowReadOnly, the status check queries by transaction id and client id and
            // returns whatever status the service reports.
            var response = await _internationalTransferService.CheckTransactionStatus(transactionId, currentClientId.Value);
            return Ok(response);
        }
    }
}
