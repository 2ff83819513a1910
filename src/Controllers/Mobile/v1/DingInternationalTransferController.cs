/*
 * Exposes mobile-app HTTP endpoints under api/mobile/v1/DingInternationalTransfer that hand
 * request values to the IDingInternationalTransferService resolved in the constructor and return
 * its result unchanged with a 200 response. Every action first reads the current client id from
 * the base controller and throws KSAException with OperationNotAllowed when it has no value, so no
 * service call is made for a request without a client. Only SendTransfer and
 * CheckTransactionStatus pass that id on to the service; the product, region, lookup and voucher
 * actions use it only as a gate. Transfers, product lists and voucher lists also receive the
 * client language.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Distributed;
using Newtonsoft.Json.Linq;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Extensions;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.DingModels;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;
using TorroRex.Repositories.Repositories.Contracts;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using Microsoft.Extensions.Caching.Memory;
using System.Net.NetworkInformation;
using NSwag.Annotations;
using System.Net;


namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/DingInternationalTransfer")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class DingInternationalTransferController : BaseAppController
    {

        /// <summary>
        /// Resolved once per controller instance. Every action delegates its work here.
        /// </summary>
        private readonly IDingInternationalTransferService _internationalTransferService;


        public DingInternationalTransferController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _internationalTransferService = services.GetDingInternationalTransferService();
        }

        [HttpPost]
        [Route("SendTransfer")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TransactionResponseDto))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> SendTransfer([FromBody] CreateTransactionRequestDto request)
        {
            // A null id means there is no current client. Throwing here stops the transfer before
            // the service sees the request.
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.OperationNotAllowed);
            // The id is unwrapped only after the HasValue check above, so .Value cannot throw at
            // this point. The client language is read per request and passed along so the service
            // gets it together with the transfer data.
            var response = await _internationalTransferService.SendTransfer(request, clientId.Value, GetClientLanguage());
            return Ok(response);
        }

        [HttpGet]
        [Route("getProducts")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ProductResponseDto))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetProducts([FromQuery] string accountNumber, string countryIsos, string providerCodes, string benefits)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.OperationNotAllowed);
            var products = await _internationalTransferService.GetAllProducts(accountNumber, countryIsos, providerCodes, benefits, GetClientLanguage());
            return Ok(products);
        }

        [HttpGet]
        [Route("GetRegions")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(RegionDto))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetRegions([FromQuery] string countryCode)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.OperationNotAllowed);
            // The country code is forwarded as received. The client id checked above is not passed
            // to the service.
            var response = await _internationalTransferService.GetRegions(countryCode);
            return Ok(response);
        }

        [HttpGet]
        [Route("Lookup")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(LookupResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Lookup([FromQuery] string accountNumber)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.OperationNotAllowed);
            var response = await _internationalTransferService.Lookup(accountNumber);
            return Ok(response);
        }

        [HttpGet]
        [Route("status")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(DingTransactionStatus))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckTransactionStatus([FromQuery] long transactionId)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.OperationNotAllowed);
            // Both the transaction id and the caller's client id go to the service, so it receives
            // the caller's identity alongside the transaction.
            var response = await _internationalTransferService.CheckTransactionStatus(transactionId, clientId.Value);
            return Ok(response);
        }

        [HttpGet]
        [Route("GetVouchers")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(VouchersResponseDto))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetVouchers([FromQuery] string countryCode, string selectedProvider)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.OperationNotAllowed);
            var response = await _internationalTransferService.GetVouchersList(countryCode, selectedProvider, GetClientLanguage());

            return Ok(response);
        }
    }
}
