/*
 * Exposes HyperPay payment operations to the mobile app, and every action is a thin pass-through
 * to the IHyperPayService resolved once in the constructor. Each action gathers caller context
 * from BaseAppController helpers (client id, language, device type, and for checkStatus the
 * notification IV and auth tag), forwards it with the bound body or route id, and returns the
 * service result in a 200 response. The actions handle a missing client id in different ways: some
 * pass the nullable id on, one substitutes 0, and the recurring-payment actions throw an
 * Unauthorized KSAException before the service is reached.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.HyperPayModels;
using TorroRex.Entities.API.Models.PaymentModels.DTO;
using TorroRex.Entities.API.Models.PaymentModels.Requests;
using TorroRex.Entities.API.Models.PaymentModels.Responses;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/hyperPay")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]

    public class MobileHyperPayController : BaseAppController
    {
        /// <summary>
        /// Resolved from the service provider in the constructor and shared by every action; being
        /// readonly, it cannot be reassigned after construction.
        /// </summary>
        public readonly IHyperPayService _paymentService;

        public MobileHyperPayController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _paymentService = services.GetHyperPayService();
        }

        [HttpPost("checkOutPayment")]
        [AllowGuest]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(CheckOutResponse))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckOutPaymentRequest([FromBody] CreateHyperPayRequest request)
        {
            // The nullable client id is forwarded unchanged, so under AllowGuest the service can
            // receive null; this is the only action here that also sends the device type.
            var result = await _paymentService.CreatePayment(request, GetCurrentClientId(), GetClientLanguage(), GetDeviceType());
            return Ok(result);
        }

        [HttpPost("getStatus")]
        [AllowAnonymous]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(ConfirmHyperPayResponse))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetStatus([FromBody] ConfirmHyperPayRequest request)
        {
            // GetValueOrDefault turns a missing client id into 0, so an anonymous status check
            // reaches the service as client 0 instead of failing here.
            var result = await _paymentService.GetStatus(request, GetCurrentClientId().GetValueOrDefault(), GetClientLanguage());
            return Ok(result);
        }

        [HttpPost("checkStatus")]
        [AllowAnonymous]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(string))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> checkStatus([FromBody] CheckStatusRequest request)
        {
            // The encrypted notification in the body goes to DecryptStatus together with the IV
            // and auth tag from the base helpers; nothing from the call is returned, so the caller
            // gets an empty 200 unless an exception is thrown.
            await _paymentService.DecryptStatus(request, GetHyperPayNotifIV(), GetHyperPayNotifAuthTag(), GetClientLanguage());
            return Ok();
        }

        [HttpGet("clientPayments")]
        [AllowReadOnly]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<PaymentDTO>))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetClientPayments()
        {
            // No client id check happens here, unlike the recurring actions below, so a null id
            // reaches GetAllByClient as is.
            var response = await _paymentService.GetAllByClient(GetCurrentClientId());
            return Ok(response);
        }

        [HttpPost("initializeRecurringPayment")]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(InitialPaymentResponse))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> InitializeRecurringPayment([FromBody] RecurringPaymentRequest request)
        {
            // Each recurring-payment action repeats this guard, so a session without a client id
            // gets Unauthorized before any service call, and the service methods only ever receive
            // a concrete id through clientId.Value.
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);
            var response = await _paymentService.InitializeRecurringPayment(request, clientId.Value);
            return Ok(response);
        }

        [HttpPost("completeInitializeRecurringPayment")]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(ConfirmHyperPayResponse))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CompleteInitializeRecurringPayment([FromBody] CompleteInitialPaymentRequest request)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);
            // Same guard as the initialize step; the completion request and the session's client
            // id are passed together to the service.
            var response = await _paymentService.CompleteInitializeRecurringPayment(request, clientId.Value);
            return Ok(response);
        }

        [HttpGet("getAllRecurringPayments")]
        [AllowReadOnly]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<RecurringPaymentSummaryResponse>))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll()
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);
            // The client language is forwarded so the service can shape the summaries for that
            // client.
            var response = await _paymentService.GetAllRecurringPayments(clientId.Value, GetClientLanguage());
            return Ok(response);
        }

        [HttpPut("updateRecurringPaymentStaus")]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(RecurringPaymentSummaryResponse))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateRecurringPaymentStaus([FromBody] UpdateRecurringPaymentStatus request)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);
            var response = await _paymentService.UpdateRecurringPaymentStaus(request, clientId.Value, GetClientLanguage());
            return Ok(response);
        }

        [HttpDelete("deleteRecurringPayment/{id}")]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);
            // The id comes from the route and is paired with the session's client id;
            // SoftDeleteRecurringPayment has no result to relay, so an empty 200 follows.
            await _paymentService.SoftDeleteRecurringPayment(id, clientId.Value);
            return Ok();
        }
    }
}
