/*
 * Serves mobile-app account endpoints that read balance and free units, purchased offerings,
 * subscriptions, account info and BlueGigaCoin, and that validate or carry out balance transfers.
 * Every read endpoint first resolves which number to query: an empty number falls back to the
 * signed-in client's own number, and any other number must pass an ownership check in the client
 * service before the account service is called. The two transfer endpoints reject a null body,
 * return 401 when no current client id exists, and hand the work to the receivables service.
 * Service results are returned unchanged as 200 responses.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.Database.Models.XMLResponses.AccountServices;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1.Huawei
{
    /// <summary>
    /// The class-level session-token requirement covers every action, and QueryAccountInfo adds
    /// AllowGuest on top of it.
    /// </summary>
    [Route("api/mobile/v1/huawei/account")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileAccountHuaweiController : BaseAppController
    {
        /// <summary>
        /// The account service answers the read queries, while the receivables service handles
        /// transfer validation and execution.
        /// </summary>
        private readonly IAccountHuaweiService _accountHuaweiService;
        private readonly IAccountsReceivablesHuaweiService _accountsReceivablesHuaweiService;
        private readonly IClientService _clientService;

        /// <summary>
        /// The cache is only forwarded to the base controller, and the three services are pulled
        /// from the provider through extension methods.
        /// </summary>
        public MobileAccountHuaweiController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _accountHuaweiService = services.GetAccountHuaweiService();
            _accountsReceivablesHuaweiService = services.GetAccountsReceivablesHuaweiService();
            _clientService = services.GetClientService();
        }

        /// <remarks>
        /// This API is used to query the account balance, free unit, usage of client in current cycle, and other information.
        /// <br/>
        /// This API can be requested for self information query and information query performed by the assistant based on the MSISDN.
        /// </remarks>
        [HttpGet("queryBalanceAndFreeUnit")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(AccountBalanceAndFreeUnitDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetQueryBalanceAndFreeUnit([FromQuery] string phoneNumber)
        {
            // The client's own number is fetched even when a number is supplied, because the
            // comparison below needs it. For example, if the client's number is "A", a query for
            // "A" skips the ownership check and a query for "B" goes through it.
            var clientPhone = await _clientService.GetPhoneNumber(GetCurrentClientId());
            // Null or empty both mean the client is querying its own line.
            if (string.IsNullOrEmpty(phoneNumber))
            {
                phoneNumber = clientPhone;
            }
            else if (phoneNumber != clientPhone)
            {
                // The comparison above is exact string equality, so the client's own number
                // written in another format still goes through this ownership check rather than
                // the shortcut.
                bool validateMsisdn = await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), phoneNumber);
                if (!validateMsisdn)
                {
                    throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
                }

            }
            // The number reaching the service is either the client's own or one that passed
            // ownership validation.
            var response = await _accountHuaweiService.QueryBalanceAndFreeUnit(phoneNumber, GetClientLanguage());

            return Ok(response);
        }

        /// <remarks>
        /// This API is used to query the account balance, free unit, usage of client in current cycle, and other information.
        /// <br/>
        /// This API can be requested for self information query and information query performed by the assistant based on the MSISDN.
        /// </remarks>
        [HttpPost("queryBalanceAndFreeUnit")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(AccountBalanceAndFreeUnitDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryBalanceAndFreeUnit([FromBody] QueryBalanceRequest request)
        {
            // This is the same resolution as the GET variant, but it works on the request body
            // instead of the query string.
            var clientPhone = await _clientService.GetPhoneNumber(GetCurrentClientId());
            if (string.IsNullOrEmpty(request.PhoneNumber))
            {
                // The resolved number is written back into the request object, so later code that
                // reads the request sees the final number.
                request.PhoneNumber = clientPhone;
            }
            else if (request.PhoneNumber != clientPhone)
            {
                bool validateMsisdn = await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), request.PhoneNumber);
                if (!validateMsisdn)
                {
                    throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
                }
            }
            var response = await _accountHuaweiService.QueryBalanceAndFreeUnit(request.PhoneNumber, GetClientLanguage());

            return Ok(response);
        }

        /// <remarks>
        /// This API is used to validate a balance transfer for self.
        /// </remarks>
        [HttpPost("validateBalanceTransfer")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ValidateBalanceTransfer([FromBody] TransferBalanceRequest request)
        {
            // A missing or unparsable body is reported as invalid data before any client lookup
            // happens.
            if (request == null)
                throw new KSAException(KSAExceptionCode.General.InvalidData);

            // The client id is nullable, and without it no source number can be resolved, so the
            // action returns 401 here.
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                return Unauthorized();

            // The transfer source is always the signed-in client's own number, and the request
            // cannot name a different source.
            var phoneNumber = await _clientService.GetPhoneNumber(clientId);

            // Success is signalled only by this call returning without throwing, after which the
            // action answers with an empty 200.
            await _accountsReceivablesHuaweiService.ValidateBalanceTransfer(phoneNumber, request);

            return Ok();
        }

        /// <remarks>
        /// This API is used to procedure a balance transfer for self.
        /// </remarks>
        [HttpPost("transferBalance")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> TransferBalance([FromBody] TransferBalanceRequest request)
        {
            if (request == null)
                throw new KSAException(KSAExceptionCode.General.InvalidData);

            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                return Unauthorized();

            
            // Unlike validation, this call passes the client id rather than a looked-up phone
            // number, so resolving the source is left to the receivables service.
            await _accountsReceivablesHuaweiService.TransferBalance(request, clientId.Value);

            return Ok();
        }


        /// <remarks>
        /// This API is used to query the additional offers purchased by the customer.
        /// </remarks>
        [HttpGet("queryPurchasedSupplementaryOfferings")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(AccountBalanceAndFreeUnitDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryPurchasedSupplementaryOfferings([FromQuery] string phoneNumber)
        {
            var clientPhone = await _clientService.GetPhoneNumber(GetCurrentClientId());
            if (string.IsNullOrEmpty(phoneNumber))
            {
                phoneNumber = clientPhone;
            }
            else if (phoneNumber != clientPhone)
            {
                bool validateMsisdn = await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), phoneNumber);
                if (!validateMsisdn)
                {
                    throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
                }
            }
            // The client id is passed along with the resolved number and language.
            var response = await _accountHuaweiService.QueryPurchasedSupplementaryOfferings(phoneNumber, GetClientLanguage(), GetCurrentClientId());

            return Ok(response);
        }
        /// <remarks>
        /// This API is used to Get Subscriptions list.
        /// </remarks>
        [HttpGet("getSubscriptionsList")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(AllSubscriptions))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetSubscriptionsList([FromQuery] string phoneNumber)
        {
            var clientPhone = await _clientService.GetPhoneNumber(GetCurrentClientId());
            if (string.IsNullOrEmpty(phoneNumber))
            {
                phoneNumber = clientPhone;
            }
            else if (phoneNumber != clientPhone)
            {
                bool validateMsisdn = await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), phoneNumber);
                if (!validateMsisdn)
                {
                    throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
                }
            }
            // This uses the same inputs as the offerings query, only a different account-service
            // call.
            var response = await _accountHuaweiService.GetSubscriptionsList(phoneNumber, GetClientLanguage(), GetCurrentClientId());
            return Ok(response);
        }

        /// <remarks>
        /// This API is used to query account information.
        /// </remarks>
        [AllowGuest]
        [HttpGet("QueryAccountInfo")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(QueryAcctInfoRspMsg))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryAccountInfo([FromQuery] string phoneNumber)
        {
            // This action allows guests, yet it still looks up the phone number for the current
            // client id and may compare against it.
            var clientPhone = await _clientService.GetPhoneNumber(GetCurrentClientId());
            if (string.IsNullOrEmpty(phoneNumber))
            {
                phoneNumber = clientPhone;
            }
            else if (phoneNumber != clientPhone)
            {
                bool validateMsisdn = await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), phoneNumber);
                if (!validateMsisdn)
                {
                    throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
                }
            }

            // No client language is passed here, unlike the other read endpoints.
            var response = await _accountHuaweiService.QueryAccountInformation(phoneNumber);

            return Ok(response);
        }

        /// <remarks>
        /// This API is used to query the BlueGigaCoin balance.
        /// </remarks>
        [HttpPost("queryBlueGigaCoin")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(decimal))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> queryBlueGigaCoin([FromBody] QueryBalanceRequest request)
        {
            // This reuses QueryBalanceRequest and the same number-resolution rules as the POST
            // balance query.
            var clientPhone = await _clientService.GetPhoneNumber(GetCurrentClientId());
            if (string.IsNullOrEmpty(request.PhoneNumber))
            {
                // Overwriting the body's number matters here because the whole request object, not
                // only the number, is handed to the service below.
                request.PhoneNumber = clientPhone;
            }
            else if (request.PhoneNumber != clientPhone)
            {
                bool validateMsisdn = await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), request.PhoneNumber);
                if (!validateMsisdn)
                {
                    throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
                }
            }
            // The request now carries either the client's own number or one confirmed as owned by
            // the client.
            var response = await _accountHuaweiService.queryBlueGigaCoin(request, GetClientLanguage());

            return Ok(response);
        }


    }
}
