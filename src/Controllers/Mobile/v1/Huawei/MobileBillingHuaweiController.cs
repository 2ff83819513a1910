/*
 * Serves the mobile app's billing endpoints under one route, and every action needs a mobile-app
 * session token. Each action first reads the caller's client id from the session and throws a
 * KSAException with the invalid-username-or-password code when there is none. The due balance,
 * bill history and bill details actions then load the client's basic profile for its phone number
 * and payment type and pass these to the billing service. The SIM usage and bill file actions hand
 * their request body to the service without a profile lookup. Each service result is returned as a
 * 200 response.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Models.ClientModels.Mobile;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.SimUsageModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1.Huawei
{
    [Route("api/mobile/v1/huawei/billing")]
    [SessionTokenAuthorize(sessionTokenType: SessionTokenType.MobileApp)]
    public class MobileBillingHuaweiController : BaseAppController
    {
        private readonly IBillingHuaweiService _billingHuaweiService;
        private readonly IClientService _clientService;

        public MobileBillingHuaweiController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // Both services are resolved from the provider once per controller instance and shared
            // by all its actions.
            _billingHuaweiService = services.GetBillingHuaweiService();
            _clientService = services.GetClientService();
        }

        /// <summary>
        /// Query due balance
        /// </summary>
        [HttpGet("dueBalance")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(DueBalanceDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryDueBalance()
        {
            int? currentClientId = GetCurrentClientId();
            if (!currentClientId.HasValue)
            {
                // A session that yields no client id stops the request here, before any profile or
                // billing lookup runs.
                throw new KSAException(KSAExceptionCode.Client.InvalidUsernameOrPassword);
            }

            BasicProfileData clientInfo = await _clientService.GetBasicProfileInfo(currentClientId.Value);
            // PaymentType falls back to Prepaid when the profile has none, so the service always
            // receives a payment type; for example, a profile with a null payment type is queried
            // as prepaid.
            DueBalanceDTO response = await _billingHuaweiService.QueryDueBalance(new UnbilledAmountRequest { PhoneNumber = clientInfo.PhoneNumber, PaymentType = clientInfo.PaymentType ?? PaymentType.Prepaid });
            return Ok(response);
        }

        [HttpGet("billHistory")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BillHistoryResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryBillHistory()
        {
            int? currentClientId = GetCurrentClientId();
            if (!currentClientId.HasValue)
            {
                throw new KSAException(KSAExceptionCode.Client.InvalidUsernameOrPassword);
            }

            BasicProfileData clientInfo = await _clientService.GetBasicProfileInfo(currentClientId.Value);

            // Unlike the due-balance query, this request also carries the client id alongside the
            // phone number and payment type.
            BillHistoryResponseDTO response = await _billingHuaweiService.QueryBillHistory(new QueryInvoiceRequest
            {
                PhoneNumber = clientInfo.PhoneNumber,
                PaymentType = clientInfo.PaymentType ?? PaymentType.Prepaid,
                ClientId = currentClientId.Value
            });

            return Ok(response);
        }

        [HttpGet("billDetails/{billCycleId}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BillDetailsResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryBillDetails(string billCycleId)
        {
            int? currentClientId = GetCurrentClientId();
            if (!currentClientId.HasValue)
            {
                throw new KSAException(KSAExceptionCode.Client.InvalidUsernameOrPassword);
            }

            BasicProfileData clientInfo = await _clientService.GetBasicProfileInfo(currentClientId.Value);

            // billCycleId is taken from the route path and passed through as given, and the
            // client's language goes to the service as a separate argument.
            BillDetailsResponseDTO response = await _billingHuaweiService.QueryBillDetails(new QueryCDRRequest { PhoneNumber = clientInfo.PhoneNumber, PaymentType = clientInfo.PaymentType ?? PaymentType.Prepaid, BillCycleId = billCycleId}, GetClientLanguage());

            return Ok(response);
        }

        [HttpPost("SimUsage")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SimUsageResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> SimUsage(SimUsageFilterRequest request)
        {
            int? currentClientId = GetCurrentClientId();
            if (!currentClientId.HasValue)
            {
                throw new KSAException(KSAExceptionCode.Client.InvalidUsernameOrPassword);
            }

            // The service gets the request body as posted, together with the current client id and
            // the primary client id read from the session.
            var response = await _billingHuaweiService.GetSimUsage(request, currentClientId.Value, GetPrimaryClientId());

            return Ok(response);
        }
        [HttpPost("BillHistoryFile")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BillFileResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> BillHistoryFile(BillFileRequest billFileRequest)
        {
            int? currentClientId = GetCurrentClientId();
            if (!currentClientId.HasValue)
            {
                throw new KSAException(KSAExceptionCode.Client.InvalidUsernameOrPassword);
            }

            // Only the request body reaches the service; the client id checked above is not passed
            // on.
            var response = await _billingHuaweiService.QueryBillHistoryFile(billFileRequest);

            return Ok(response);
        }

    }
}
