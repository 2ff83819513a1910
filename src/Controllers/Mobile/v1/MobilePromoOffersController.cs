/*
 * Exposes mobile endpoints under api/mobile/v1/PromoOffers for listing promo offers, applying,
 * cancelling and redeeming codes, uploading promo codes and listing the available prefixes. Every
 * action that acts for a client first reads the current client id and stops when it is missing. It
 * then passes that id, and for most actions the client language, to a service resolved in the
 * constructor. ApplyCode and CancelCode route codes by prefix: a code beginning with the referral
 * prefix goes to the referral service, and any other code goes to the acquisition promo code
 * service.
 */
using TorroRex.Common.Constants;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.AcquisitionPromoCode;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.PromoOffersModels;
using TorroRex.Entities.API.Models.ReferralCode.DTO;
using TorroRex.Entities.API.Models.ReferralCode.RequestModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Exporting.Contracts;
using TorroRex.Services.Services.Contracts;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/PromoOffers")]
    [SessionTokenAuthorize()]
    public class MobilePromoOffersController : BaseAppController
    {
        private const string XLSX_CONTENT_TYPE = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        private readonly IPromoOffersService _promoOffersService;
        private readonly IAcquisitionPromoCodeService _AcquisitionPromoCodeService;
        private readonly IReferralCodeLogService _referralService;
        private readonly IExcelExportService _excelExportService;

        /// <summary>
        /// Services are fetched from the provider through extension getters once per controller
        /// instance, while the provider and the cache are also handed on to BaseAppController.
        /// </summary>
        public MobilePromoOffersController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _promoOffersService = services.GetPromoOffersService();
            _AcquisitionPromoCodeService = services.GetAcquisitionPromoCodeService();
            _referralService = services.GetReferralCodeLogService();
            _excelExportService = services.GetExcelExportService();

        }

        [HttpGet("OffersList")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PromoOffersDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetOffersList([FromQuery] string msisdn)
        {
            // A missing client id ends the request with 401 before any service call, so the
            // service always receives a concrete id.
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
            {
                return Unauthorized();
            }
            // The msisdn is taken from the query string without any check here, so any validation
            // of it is left to the service.
            PromoOffersDTO offers = await _promoOffersService.GetOffers(clientId.Value, msisdn, GetClientLanguage());
            return Ok(offers);
        }
        [HttpPost("ApplyPromoCode")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PromoOffersDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ApplyPromoCode([FromBody] RedeemPromoCodeRequest request)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
            {
                return Unauthorized();
            }
            PromoOffersDTO offers = await _promoOffersService.ApplyPromoCode(request, clientId.Value, GetClientLanguage());
            return Ok(offers);
        }
        [HttpPost("ApplyCode")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(object))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<ReferralCodeDTO> ApplyCode([FromBody] ReferralCodeReq request)
        {
            // Unlike the IActionResult actions, this one returns the DTO directly, so both
            // failures below are thrown as KSAException rather than returned as status results.
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
            {
                throw new KSAException(KSAExceptionCode.General.ClientNotLogIn);
            }
            // The null check has to come before StartsWith, which would otherwise throw a
            // NullReferenceException on a null code.
            if (request.Code is null)
            {
                throw new KSAException(KSAExceptionCode.General.BadRequest);
            }
            // A code starting with General.ReferralCodePrefix is handled as a referral code, and
            // every other code is handled as an acquisition promo code.
            if (request.Code.StartsWith(General.ReferralCodePrefix))
            {
                return await _referralService.ApplyReferralCode(request, clientId.Value, GetClientLanguage());

            }
            else
            {
                return await _AcquisitionPromoCodeService.ApplyPromoCode(request, clientId.Value, GetClientLanguage());
            }
        }
        [HttpPost("AddPromoCodes")]

        [SessionTokenAuthorize(SessionTokenType.Admin)]
        public async Task<List<string>> AddPromoCodes(IFormFile file)
        {
            return await _AcquisitionPromoCodeService.AddPromoCodes(file);
        }
        [HttpPost("CancelCode")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Microsoft.AspNetCore.Mvc.OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CancelCode([FromBody] ReferralCodeReq request)
        {
            // An ExpandoObject lets both branches build a response with the same four properties,
            // whatever types the two services return.
            dynamic response = new ExpandoObject();
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
            {
                return Unauthorized();
            }
            // Unlike the null-only check in ApplyCode, this one also rejects an empty code, and it
            // answers with a 400 result instead of throwing.
            if (string.IsNullOrEmpty(request.Code))
            {
                return BadRequest();
            }
            if (request.Code.StartsWith(General.ReferralCodePrefix))
            {

                var returnValue = await _referralService.CancelReferralCode(request, clientId.Value, GetClientLanguage());
                // Only these four fields are copied out of the referral result, so anything else
                // it carries is not returned to the client.
                response.DepositText = returnValue.DepositText;
                response.PriceToPay = returnValue.PriceToPay;
                response.ReceiptFields = returnValue.ReceiptFields;
                response.Totals = returnValue.Totals;

            }
            else
            {
                var returnValue = await _AcquisitionPromoCodeService.CancelPromoCode(request, clientId.Value, GetClientLanguage());
                response.DepositText = returnValue.DepositText;
                response.PriceToPay = returnValue.PriceToPay;
                response.ReceiptFields = returnValue.ReceiptFields;
                response.Totals = returnValue.Totals;


            }
            return Ok(response);
        }
        [HttpPost("ApplyAcquisitionPromoCode")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(AcquisitionPromoCodeDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ApplyAcquisitionPromoCode([FromBody] ReferralCodeReq request)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
            {
                return Unauthorized();
            }
            // No prefix routing or null check happens here, so every code, whether
            // referral-prefixed or not, goes to the acquisition promo code service.
            var promoCode = await _AcquisitionPromoCodeService.ApplyPromoCode(request, clientId.Value, GetClientLanguage());
            return Ok(promoCode);
        }

        [HttpPost("RedeemCode")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PromoOffersDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> RedeemCode([FromBody] RedeemPromoCodeRequest request)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
            {
                return Unauthorized();
            }
            // Once the awaited redemption completes without throwing, an empty 200 is returned.
            await _promoOffersService.RedeemCode(request, clientId.Value);
            return Ok();
        }

        [HttpGet("AvailablePrefixes")]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(List<string>))]
        public IActionResult GetAvailablePrefixes()
        {
            // Needs no client id, and the prefix list comes straight from the acquisition service
            // without awaiting.
            return Ok(_AcquisitionPromoCodeService.GetAvailablePrefixes());
        }
    }
}
