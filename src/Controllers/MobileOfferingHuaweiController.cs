/*
 * Serves the mobile app's endpoints for reading and changing a subscriber's primary and
 * supplementary offerings and payment type. Read queries go to the injected offering service. Plan
 * changes, new subscriptions, supplementary changes, cancellation reads and payment-type
 * operations go to the offer service. The client service supplies the signed-in client's own
 * number when a request leaves it empty, and checks whether a supplied number belongs to that
 * client. Handlers that fill in the number write it back onto the bound request object before
 * handing that same object to the service.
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
using TorroRex.API.Extensions;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.OfferModels.Requests;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.Enums;

using TorroRex.Services.Services.Contracts;
using TorroRex.Services.Base;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// The class-level attribute asks for a mobile-app session token on every action here, since
    /// none of them overrides it with AllowAnonymous.
    /// </summary>
    [Route("api/mobile/v1/huawei/offering")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileOfferingHuaweiController : BaseAppController
    {
        private readonly IOfferingHuaweiService _offeringHuaweiService;
        private readonly IOfferService _offerService;
        private readonly IClientService _clientService;
        /// <summary>
        /// The offering service arrives by constructor injection, while the offer and client
        /// services are pulled from the provider through extension methods; all three are resolved
        /// once here and reused by every action.
        /// </summary>
        public MobileOfferingHuaweiController(IServiceProvider services,
            IMemoryCache cache,
            IOfferingHuaweiService offeringService) : base(services, cache)
        {
            this._offeringHuaweiService = offeringService;
            this._offerService = services.GetOfferService();
            this._clientService = services.GetClientService();
        }

        /// <summary>
        /// Resolves the number, rejects an empty result, then checks ownership of whichever number
        /// is in hand before querying the purchased primary offering.
        /// </summary>
        [HttpGet("purchasedPrimaryOffering")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PurchasedOfferingDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetPurchasedPrimaryOffering([FromQuery] string phoneNumber)
        {
            // A null or empty query value falls back to the number recorded for the current client
            // id.
            if (string.IsNullOrEmpty(phoneNumber))
            {
                phoneNumber = await _clientService.GetPhoneNumber(GetCurrentClientId());
            }

            // This second test catches a fallback lookup that itself returned null or empty.
            if (string.IsNullOrEmpty(phoneNumber))
            {
                throw new KSAException(KSAExceptionCode.PhoneNumberInvalid);
            }

            // Unlike the supplementary query below, the ownership check here runs on a looked-up
            // number as well as on a caller-supplied one.
            if (!await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), phoneNumber))
            {
                throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
            }

            var result = await _offeringHuaweiService.QueryPurchasedPrimaryOffering(phoneNumber);
            return Ok(result);
        }

        [HttpPut("changePrimaryOffering")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(string))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ChangePrimaryOffering([FromBody] ChangeOfferingRequest request)
        {
            // Filling PhoneNumber on the bound request means the offer service receives the
            // resolved number inside the same object.
            if (string.IsNullOrEmpty(request.PhoneNumber))
            {
                request.PhoneNumber = await _clientService.GetPhoneNumber(GetCurrentClientId());
            }

            if (string.IsNullOrEmpty(request.PhoneNumber))
            {
                throw new KSAException(KSAExceptionCode.PhoneNumberInvalid);
            }
            // GetValueOrDefault turns a missing client id into 0 instead of throwing; language and
            // device type come from the base controller, and the service's return value becomes
            // the response body.
            var code = await _offerService.ChangePrimaryOffering(request, GetCurrentClientId().GetValueOrDefault(), GetClientLanguage(), GetClientDeviceType());
            return Ok(code);
        }

        [HttpPost("newPlanSubscription")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ChangePrimaryOfferingResponse.SubscriptionInNewPlanResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> NewPlanSubscription([FromBody] ChangeOfferingRequest primaryOffering)
        {
            // Same resolve-then-reject steps as the plan change, applied to the body before
            // subscribing.
            if (string.IsNullOrEmpty(primaryOffering.PhoneNumber))
            {
                primaryOffering.PhoneNumber = await _clientService.GetPhoneNumber(GetCurrentClientId());
            }

            if (string.IsNullOrEmpty(primaryOffering.PhoneNumber))
            {
                throw new KSAException(KSAExceptionCode.PhoneNumberInvalid);
            }
            // Unlike ChangePrimaryOffering, no device type is passed to the service here.
            var code = await _offerService.NewPlanSubscription(primaryOffering, GetCurrentClientId().GetValueOrDefault(), GetClientLanguage());
            return Ok(code);
        }

        [HttpGet("availablePrimaryOfferings")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<AvailableOfferingDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryAvailablePrimaryOfferings([FromQuery] string phoneNumber)
        {
            // The query value goes to the service as received, with no fallback to the client's
            // own number, so a request without phoneNumber passes null or empty on.
            var result = await _offeringHuaweiService.QueryAvailablePrimaryOfferings(phoneNumber);
            return Ok(result);
        }

        [HttpGet("purchasedSupplementaryOfferings")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PurchasedOfferingDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetSupplementaryOfferings([FromQuery] string phoneNumber)
        {
            // Because of the if/else, a looked-up number skips the ownership check and only a
            // caller-supplied number is validated; no empty check follows the lookup, so its
            // result goes to the service as returned.
            if (string.IsNullOrEmpty(phoneNumber))
            {
                phoneNumber = await _clientService.GetPhoneNumber(GetCurrentClientId());
            }
            else if (!await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), phoneNumber))
            {
                throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
            }

            var result = await _offeringHuaweiService.QueryPurchasedSupplementaryOfferings(phoneNumber);
            return Ok(result);
        }

        [HttpPut("changeSupplementaryOffering")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ChangeSupplementaryOfferingResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ChangeSupplementaryOffering([FromBody] ChangeOfferingRequest supplementaryOffering)
        {
            if (string.IsNullOrEmpty(supplementaryOffering.PhoneNumber))
            {
                supplementaryOffering.PhoneNumber = await _clientService.GetPhoneNumber(GetCurrentClientId());
            }
            // Language here comes from the Request extension rather than the base-controller
            // helper the other actions use, and it is passed through the named parameter
            // serviceLanguage.
            var language = Request.GetClientLanguage();
            var result = await _offerService.ChangeSupplementaryOffering(supplementaryOffering, GetCurrentClientId().GetValueOrDefault(), serviceLanguage: language);
            return Ok(result);
        }
        [HttpGet("availableSupplementaryOfferings")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<AvailableOfferingDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryAvailableSupplementaryOfferings([FromQuery] string phoneNumber, string PrimaryOffer)
        {
            // PrimaryOffer has no binding attribute, so default model binding fills it, which for
            // a simple string includes the query string; both values reach the service as
            // received.
            var result = await _offeringHuaweiService.QueryAvailableSupplementaryOfferings(phoneNumber, PrimaryOffer);
            return Ok(result);
        }

        [HttpGet("allSupplementaryOfferings")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<SupplementaryOfferingDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryAllSupplementaryOfferings()
        {
            // Takes no phone number or client input, so the result depends only on the service.
            var result = await _offeringHuaweiService.QueryAllSupplementaryOfferings();
            return Ok(result);
        }

        [HttpPost("cancelSupplementaryOffering")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(string))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CancelSupplementaryOffering([FromBody] CancelOffering cancelOffering)
        {
            // Same if/else as the purchased-supplementary query: only a caller-supplied number
            // goes through the ownership check.
            if (string.IsNullOrEmpty(cancelOffering.PhoneNumber))
            {
                cancelOffering.PhoneNumber = await _clientService.GetPhoneNumber(GetCurrentClientId());
            }
            else if (!await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), cancelOffering.PhoneNumber))
            {
                throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
            }
            // The fixed string "0" is passed as the service's second argument.
            var result = await _offeringHuaweiService.CancelSupplementaryOffering(cancelOffering, "0");
            return Ok(result);
        }

        [HttpPut("changePaymentType")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ChangePaymentType([FromBody] ChangePaymentTypeRequest request)
        {
            // The number is resolved and rejected when empty, just as in the primary-offering
            // change.
            if (string.IsNullOrEmpty(request.PhoneNumber))
            {
                request.PhoneNumber = await _clientService.GetPhoneNumber(GetCurrentClientId());
            }

            if (string.IsNullOrEmpty(request.PhoneNumber))
            {
                throw new KSAException(KSAExceptionCode.PhoneNumberInvalid);
            }

            // Nothing from this call reaches the response; the action answers with an empty 200
            // once the call completes without throwing.
            await _offerService.ChangePaymentType(request, GetCurrentClientId().GetValueOrDefault(), GetClientLanguage(), GetClientDeviceType());

            return Ok();
        }

        [HttpPost("validateChangePaymentType")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ValidateChangePaymentType([FromBody] ValidateChangePaymentTypeRequest request)
        {
            // The type pattern both tests the nullable client id and unwraps it, so a missing id
            // yields 401 Unauthorized here where other actions would pass 0; no phone-number
            // resolution happens before validation.
            if (GetCurrentClientId() is not int clientId)
                return Unauthorized();

            await _offerService.ValidateChangePaymentType(request, clientId, GetClientLanguage());
            return Ok();
        }
    }
}
