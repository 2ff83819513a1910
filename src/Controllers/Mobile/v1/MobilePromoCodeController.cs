/*
 * Exposes mobile-app endpoints to apply, cancel, validate, redeem and delete promo codes, each
 * delegating to the promo code service resolved in the constructor. Apply, cancel, redeem and
 * delete share one guard: they need a client id from the session and a non-empty code, and they
 * throw KSAException before any service call. The client id is checked first, so a request lacking
 * both gets Unauthorized, not InvalidRequest. Validate skips both checks and never reads the
 * client id. Redeem and delete reuse the cancel request model and forward only its code and phone
 * number.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.PromoCode;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/PromoCode")]
    [SessionTokenAuthorizeAttribute(SessionTokenType.MobileApp)]
    public class MobilePromoCodeController : BaseAppController
    {
        /// <summary>
        /// Resolved once per controller instance and shared by every action.
        /// </summary>
        private readonly IPromoCodeService _promoCodeService;


        public MobilePromoCodeController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            _promoCodeService = services.GetPromoCodeService();
        }

        [HttpPost("Apply")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(object))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ApplyCode([FromBody] ApplyPromoCodeRequest request)
        {
            // GetCurrentClientId returns a nullable id, and an empty value is turned into an
            // Unauthorized error here instead of being passed on.
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);

            // Null and empty both count as missing, but a whitespace-only code such as " " passes
            // and reaches the service.
            if (string.IsNullOrEmpty(request.Code))
                throw new KSAException(KSAExceptionCode.General.InvalidRequest);

            // Only this action forwards the whole request object; the others pass the code and
            // phone number separately. The service's result is returned as the response body
            // unchanged.
            var entityStatus = await _promoCodeService.ApplyCode(request, clientId.Value, GetClientLanguage());

            return Ok(entityStatus);
        }

        [HttpPost("Cancel")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ApplyPromoCodeResultDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CancelCode([FromBody] CancelPromoCodeRequest request)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);

            if (string.IsNullOrEmpty(request.Code))
                throw new KSAException(KSAExceptionCode.General.InvalidRequest);

            // The service result is returned as the body unchanged, and the Swagger attribute
            // documents it as ApplyPromoCodeResultDTO.
            var entityStatus = await _promoCodeService.CancelCode(request.Code, request.PhoneNumber, clientId.Value, GetClientLanguage());

            return Ok(entityStatus);
        }

        [HttpGet("Validate")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(object))]
        public async Task<IActionResult> ValidateCode([FromQuery] string code, [FromQuery] PromoCodeUsageContext context)
        {
            // Neither code nor context is checked here, so a null or empty code goes straight to
            // the service.
            var result = await _promoCodeService.ValidateCode(code, context);
            // Wraps the service result in an anonymous object, so the JSON body has the form
            // {"isValid": result}.
            return Ok(new { isValid = result });
        }

        [HttpPost("Redeem")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> RedeemCode([FromBody] CancelPromoCodeRequest request)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);

            if (string.IsNullOrEmpty(request.Code))
                throw new KSAException(KSAExceptionCode.General.InvalidRequest);

            // Unlike apply and cancel, no client language is passed. Success returns an empty 200.
            await _promoCodeService.RedeemPromo(request.Code, request.PhoneNumber, clientId.Value);
            return Ok();
        }

        [HttpPost("Delete")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> DeleteCode([FromBody] CancelPromoCodeRequest request)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.Unauthorized);

            if (string.IsNullOrEmpty(request.Code))
                throw new KSAException(KSAExceptionCode.General.InvalidRequest);

            // Uses the same guards and arguments as redeem. Only the service method differs, and
            // success returns an empty 200.
            await _promoCodeService.DeletePromo(request.Code, request.PhoneNumber, clientId.Value);
            return Ok();
        }
    }
}
