/*
 * Serves mobile endpoints under api/mobile/v1/Invoice that generate an e-invoice and list invoice
 * history through IEInvoiceService. Both actions need a current client id, throw KSAException with
 * OperationNotAllowed when it is absent, and pass the unwrapped id to the service. History is
 * requested with a POST whose body carries the InvoiceHistoryParameters filter, and only that call
 * also receives the client language.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Controllers.Mobile.v1;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.SalesAppModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Base.Models;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Services.Services.Contracts;
using System.Collections;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/Invoice")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class InvoiceController : BaseAppController
    {
        private readonly IEInvoiceService _eInvoiceService;
        public InvoiceController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _eInvoiceService = services.GetInvoiceService();
        }

        [HttpPost]
        [Route("generateEInvoice")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(InvoiceResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GenerateEInvoice([FromBody] InvoiceRequest invoiceRequest)
        {
            // The null check must come before the service call, because .Value below would
            // otherwise throw on a missing id.
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.OperationNotAllowed);
            // The third argument is fixed at 0 for every call from this endpoint. Only the request
            // body and the client id vary.
            var response = await _eInvoiceService.GenerateInvoice(invoiceRequest, clientId.Value, 0);
            return Ok(response);
        }
        [HttpPost]
        [Route("invoiceHistory")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<InvoiceHistoryDto>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetInvoiceHistory([FromBody]InvoiceHistoryParameters parameters)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.OperationNotAllowed);
            var response = await _eInvoiceService.GetInvoiceHistory(parameters, clientId.Value, GetClientLanguage());
            return Ok(response);
        }
    }
}
