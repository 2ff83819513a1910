/*
 * Serves the mobile app's plan endpoints: primary, secondary and roaming plan lists, plan details,
 * secondary-plan categories, subscription details, balance checks for an offering, payment-type
 * change orders, a junior popup and retention offers. Each action takes the caller's language from
 * GetClientLanguage and, where the service needs it, the client id from GetCurrentClientId. It
 * then makes one call to the primary-plan, secondary-plan or client service resolved in the
 * constructor and wraps the result in Ok. Only the two subscription-details actions add logic of
 * their own: they resolve an empty msisdn to the client's own phone and throw KSAException for any
 * other number the client service does not link to this client.
 */
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Constants;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.PlanModels;
using TorroRex.Entities.API.Models.PlanModels.Base;
using TorroRex.Entities.API.Models.PlanModels.Categories;
using TorroRex.Entities.API.Models.PlanModels.Mobile;
using TorroRex.Entities.API.Models.PlanModels.PrimaryPlans;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;
using NSwag.Annotations;
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using PaymentType = TorroRex.Entities.Enums.PaymentType;
using TorroRex.Entities.API.Models.AlhilalJunior;

namespace TorroRex.API.Controllers.Mobile.v1
{
    /// <summary>
    /// The session-token requirement sits on the class, so it covers every action; actions without
    /// AllowAnonymous or AllowGuest, such as GetPlansByPaymentType, retention-offers and both
    /// subscription-details actions, carry only this requirement.
    /// </summary>
    [Route("api/mobile/v1/plan")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobilePlanController : BaseAppController
    {
        /// <summary>
        /// The three services are assigned once in the constructor and never reassigned, so every
        /// action on one controller instance uses the same service objects.
        /// </summary>
        private readonly ISecondaryPlanService _secondaryPlanService;
        private readonly IPrimaryPlanService _primaryPlanService;
        private readonly IClientService _clientService;

        #region Constructores 

        /// <summary>
        /// The base class receives the same provider and cache; the services come from extension
        /// methods on the provider rather than from constructor parameters.
        /// </summary>
        public MobilePlanController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _secondaryPlanService = services.GetSecondaryPlanService();
            _primaryPlanService = services.GetPrimaryPlanService();
            _clientService = services.GetClientService();
        }

        #endregion

        #region Plans Endpoints 

        /// <summary>
        /// Get Primary Plans
        /// </summary>
        /// <response code="200">Returns list of primary plans.</response>
        /// <response code="400">Failed with ErrorCode :
        ///     10008 - Invalid Client Phone.
        ///     10031 - Invalid Operator
        /// </response>
        [HttpGet]
        [Route("primary/all")]
        [AllowAnonymous]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PrimaryPlansResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllPrimaryPlans([FromQuery] string msisdn, bool isBlue = false)
        {
            // With isBlue false the two-argument overload is called, so the service's own handling
            // of the blue flag applies instead of an explicit false; with isBlue true this returns
            // the same result as primary/blue. Because "primary/all" is a literal segment, routing
            // picks this action ahead of the "primary/{id}" template.
            PrimaryPlansResponse response = isBlue ? await _primaryPlanService.GetAvailablePrimaryPlans(msisdn, GetClientLanguage(), isBlue) : await _primaryPlanService.GetAvailablePrimaryPlans(msisdn, GetClientLanguage());
            return Ok(response);
        }

        /// <summary>
        /// Get Primary Plans
        /// </summary>
        /// <response code="200">Returns list of primary plans.</response>
        /// <response code="400">Failed with ErrorCode :
        ///     10008 - Invalid Client Phone.
        ///     10031 - Invalid Operator
        /// </response>
        [HttpGet]
        [Route("primary/blue")]
        [AllowAnonymous]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PrimaryPlansResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetBluePrimaryPlans([FromQuery] string msisdn)
        {
            // Same service call as primary/all with the blue flag fixed to true, so callers need
            // not pass it in the query string.
            PrimaryPlansResponse response = await _primaryPlanService.GetAvailablePrimaryPlans(msisdn, GetClientLanguage(), true);
            return Ok(response);
        }


        /// <summary>
        /// GetPlansByPaymentType
        /// </summary>
        /// <response code="200">Returns list of primary plans.</response>
        /// <response code="400">Failed with ErrorCode :
        ///     10008 - Invalid Client Phone.
        ///     10031 - Invalid Operator
        /// </response>
        [HttpGet]
        [Route("primary/GetPlansByPaymentType")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PrimaryPlansResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetPlansByPaymentType([FromQuery] string msisdn)
        {
            // Only msisdn and language reach the service; the service alone decides which payment
            // type counts as the opposite one. Unlike the other primary-plan lists, this action
            // has no AllowAnonymous, so a session token is required.
            var response = await _primaryPlanService.GetOppositePaymentTypePrimaryPlans(msisdn, GetClientLanguage());
            return Ok(response);
        }

        /// <summary>
        /// Get onboarding Primary Plans
        /// </summary>
        /// <response code="200">Returns list of primary plans.</response>
        /// <response code="400">Failed with ErrorCode :
        ///     10008 - Invalid Client Phone.
        ///     10031 - Invalid Operator
        /// </response>
        [HttpPut]
        [Route("primary/GetOnboardingPrimaryPlans")]
        [AllowAnonymous]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PrimaryPlansResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetOnboardingPrimaryPlans([FromBody] OnBoardingPrimaryPlanRequest onBoardingrequest)
        {
            // A clientId sent in the body takes precedence; only when it is null does the
            // session's client id get written into the request object, which is then handed to the
            // service as modified.
            if (!onBoardingrequest.clientId.HasValue)
            {
                onBoardingrequest.clientId = GetCurrentClientId();
            }
            var response = await _primaryPlanService.GetOnboardingPrimaryPlans(onBoardingrequest, GetClientLanguage());
            return Ok(response);
        }


        /// <summary>
        /// Get Secondary Lookup
        /// </summary>
        /// <response code="200">Returns a a list of AddonPlans Object.</response>
        /// <response code="400">Failed with ErrorCode :
        ///     10008 - Invalid Client Phone.
        /// </response>
        [HttpGet]
        [Route("secondary/all")]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<AddonsMobile>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllSecondaryPlans([FromQuery]string msisdn, bool isDataPlan = false)
        {
            // isDataPlan defaults to false when the query string omits it and is passed through
            // unchanged to the service.
            var response = await _secondaryPlanService.GetAvailableSecondaryPlans(msisdn, GetClientLanguage(), isDataPlan);
            return Ok(response);
        }

        /// <summary>
        /// Lists secondary plans for onboarding, filtered by a payment type bound from the query
        /// string as the PaymentType enum.
        /// </summary>
        [HttpGet]
        [Route("secondary/getOnBoardingSecondaryPlans")]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SecondaryPlansResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetOnBoardingSecondaryPlans([FromQuery] PaymentType paymentType)
        {
            // The client id always comes from the session here, never from the query string.
            var response = await _secondaryPlanService.GetOnBoardingSecondaryPlan(paymentType, GetClientLanguage(), GetCurrentClientId());
            return Ok(response);
        }


        /// <summary>
        /// Details of one secondary plan for the current client; promoCode and discountOfferPrice
        /// are optional and reach the service as null when absent.
        /// </summary>
        [HttpGet]
        [Route("secondary/getPlanDetails")]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SecondaryPlanDetailsDto))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetPlanDetails(int planId, string promoCode = null, decimal? discountOfferPrice = null)
        {
            var response = await _secondaryPlanService.GetSecondaryPlanDetails(planId, GetCurrentClientId(), GetClientLanguage(), promoCode, discountOfferPrice);
            return Ok(response);
        }

        /// <summary>
        /// Primary-plan counterpart of secondary/getPlanDetails: it takes a promo code but no
        /// discount price.
        /// </summary>
        [HttpGet]
        [Route("primary/getPlanDetails")]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PrimaryPlanDetailsDto))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetPrimaryPlanDetails(int planId, string promoCode = null)
        {
            // The client id comes from the session, so the same planId can produce different
            // details for different clients.
            var response = await _primaryPlanService.GetPrimaryPlanDetails(planId, GetCurrentClientId(), GetClientLanguage(), promoCode);
            return Ok(response);
        }



        /// <summary>
        /// Shares its name with the secondary GetPlanDetails above; routing tells them apart by
        /// template, not by name. Literal segments win over the {id} parameter, so primary/all,
        /// primary/blue and primary/getPlanDetails never reach this action.
        /// </summary>
        [HttpGet]
        [Route("primary/{id}")]
        [AllowAnonymous]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PrimaryPlanGridView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetPlanDetails(int id)
        {
            
            // Unlike primary/getPlanDetails, this lookup uses only the id and language, with no
            // client id or promo code.
            var response = await _primaryPlanService.GetPlanDetails(id, GetClientLanguage());
            return Ok(response);
        }

        /// <summary>
        /// The {id} template yields to the literal secondary/all, secondary/getPlanDetails and
        /// secondary/getOnBoardingSecondaryPlans routes in the same way as primary/{id}.
        /// </summary>
        [HttpGet]
        [Route("secondary/{id}")]
        [AllowAnonymous]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PrimaryPlanGridView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetSecondaryPlanDetails(int id)
        {
            
            // Uses the same id-and-language-only lookup as primary/{id}, but on the secondary-plan
            // service.
            var response = await _secondaryPlanService.GetPlanDetails(id, GetClientLanguage());
            return Ok(response);
        }
 

        /// <summary>
        /// Get Roaming Lookup
        /// </summary>
        /// <response code="200">Returns a a list of Roaming Object.</response>
        /// <response code="400">Failed with ErrorCode :
        ///     10008 - Invalid Client Phone.
        /// </response>
        [HttpGet]
        [Route("roaming/all")]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<RoamingPlansMobile>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllRoamingPlans([FromQuery] string msisdn)
        {
            // Unlike secondary/all, the roaming lookup also passes the session's client id
            // alongside msisdn and language.
            var response = await _secondaryPlanService.GetAvailableRoamingPlans(msisdn, GetCurrentClientId(), GetClientLanguage());
            return Ok(response);
        }

        /// <summary>
        /// Get Category For Secondary Plan Lookup
        /// </summary>
        /// <response code="200">Returns list of Category object.</response>
        /// <response code="400">Failed with ErrorCode :
        ///     10008 - Invalid Client Phone.
        /// </response>
        [HttpGet]
        [Route("categories")]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CategoryDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetCategoriesForSecondaryPlans([FromQuery] string msisdn)
        {
            // Categories are looked up by msisdn and language only; no client id is passed.
            var response = await _secondaryPlanService.GetCategoriesForSecondaryPlans(msisdn, GetClientLanguage());
            return Ok(response);
        }


        /// <summary>
        /// Get Client Primary Plan Subscription Details
        /// </summary>
        /// <response code="200">PrimaryPlanSubscribtionDetail object.</response>
        /// <response code="400">
        /// 10008 - Invalid Client Phone
        /// </response>
        [HttpGet]
        [Route("primary/getPlanSubscribtionDetails")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PrimaryPlanSubscribtionDetail))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetPrimaryPlanSubscribtionDetails(string msisdn)
        {
            // The client's own phone is fetched before msisdn is inspected, so each call makes
            // this lookup. Example: with stored phone P, an empty msisdn becomes P; msisdn equal
            // to P skips validation; any other value Q goes to ValidateMsisdnWithClientId, and a
            // false result throws InvalidClientMsisdn. The comparison is an exact string match, so
            // P written in a different format still goes through validation.
            var clientphone = await _clientService.GetPhoneNumber(GetCurrentClientId());
            if (string.IsNullOrEmpty(msisdn))
            {
                msisdn = clientphone;
            }
            else if (msisdn != clientphone)
            {
                // The client service decides whether a number other than the stored phone belongs
                // to this client.
                var validatemsisdn = await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), msisdn);
                if (!validatemsisdn)
                    throw new KSAException(KSAExceptionCode.Client.InvalidClientMsisdn);
            }
            // Only a number that passed the checks above (the client's own phone or a validated
            // one) reaches the subscription lookup.
            var response = await _primaryPlanService.GetPrimaryPlanClientSubscribtion(msisdn, GetClientLanguage());
            return Ok(response);
        }

        /// <summary>
        /// Get Client Primary Plan Subscription Details
        /// </summary>
        /// <response code="200">PrimaryPlanSubscribtionDetail object.</response>
        /// <response code="400">
        /// 10008 - Invalid Client Phone
        /// </response>
        [HttpPost]
        [Route("primary/getPlanSubscribtionDetails")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PrimaryPlanSubscribtionDetail))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetPrimaryPlanSubscribtionDetailsPost([FromBody]PlanSubscriptionDetailsRequest request)
        {
            // POST twin of the GET action above with identical rules, except that the resolved
            // number is written back into request.Msisdn before the service call.
            var clientphone = await _clientService.GetPhoneNumber(GetCurrentClientId());
            if (string.IsNullOrEmpty(request.Msisdn))
            {
                request.Msisdn = clientphone;
            }
            else if (request.Msisdn != clientphone)
            {
                // As in the GET version, only a number differing from the stored phone is sent for
                // ownership validation.
                var validatemsisdn = await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), request.Msisdn);
                if (!validatemsisdn)
                    throw new KSAException(KSAExceptionCode.Client.InvalidClientMsisdn);
            }
            // The lookup runs on request.Msisdn after any substitution above.
            var response = await _primaryPlanService.GetPrimaryPlanClientSubscribtion(request.Msisdn, GetClientLanguage());
            return Ok(response);
        }


        /// <summary>
        /// Check Client Balance with different scenarios
        /// </summary>
        /// <response code="200">Returns a ValidateBalanceResponse.</response>
        /// <response code="400">
        ///     10008 - Invalid Client Phone
        /// </response>
        [HttpPost]
        [Route("CheckClientBalance")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ClientBalanceDetail))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetCheckClientBalance([FromBody] CheckClientBalanceRequest request)
        {
            // IsPrimaryPlan picks the service. DiscountedSecondaryPlanPrice is used only on the
            // secondary branch, so a value sent with a primary-plan check has no effect.
            var response = request.IsPrimaryPlan ?
                    await _primaryPlanService.GetClientBalanceDetail(request.Msisdn, request.OfferingId, GetCurrentClientId(), GetClientLanguage()) :
                    await _secondaryPlanService.GetClientBalanceDetail(request.Msisdn, request.OfferingId, GetCurrentClientId(), GetClientLanguage(), request.DiscountedSecondaryPlanPrice);
            return Ok(response);
        }



        /// <summary>
        /// Check Client Balance with different scenarios
        /// </summary>
        /// <response code="200">Returns a ValidateBalanceResponse.</response>
        /// <response code="400">
        ///     10008 - Invalid Client Phone
        /// </response>
        [HttpGet]
        [Route("CheckClientBalance")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ClientBalanceDetail))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckClientBalance(string msisdn, string offeringId, bool isPrimaryPlan = true, decimal? discountedSecondaryPlanPrice = null)
        {
            // isPrimaryPlan defaults to true, so a query without it checks a primary plan. For
            // example, ?msisdn=…&offeringId=… with no other keys takes the primary branch, and
            // discountedSecondaryPlanPrice is ignored there.
            var response = isPrimaryPlan ?
                    await _primaryPlanService.GetClientBalanceDetail(msisdn, offeringId, GetCurrentClientId(), GetClientLanguage()) :
                    await _secondaryPlanService.GetClientBalanceDetail(msisdn, offeringId, GetCurrentClientId(), GetClientLanguage(), discountedSecondaryPlanPrice);

            return Ok(response);
        }

        /// <summary>
        /// Get Order details for Change Payment Type
        /// </summary>
        /// <response code="200">Returns a ChangePaymentTypeBalanceDetail.</response>
        /// <response code="400">if failure.</response>
        [HttpGet]
        [Route("changePaymentTypeOrderDetails")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ChangePaymentTypeBalanceDetail))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ChangePaymentTypeOrderDetails(string msisdn, string offeringId)
        {

            // Only the primary-plan service is involved, and no client id is passed; the order
            // details depend on msisdn, offeringId and language alone.
            var response = await _primaryPlanService.GetChangePaymentTypeOrderDetails(msisdn, offeringId, GetClientLanguage());

            return Ok(response);
        }

        /// <summary>
        /// Get popup junior popup api
        /// </summary>
        /// <response code="200">Returns a popup info Object.</response>
        /// <response code="400">if failed.</response>
        [HttpGet]
        [Route("GetJuniorPopupInfo")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(JuniorPopupRspDto))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Popup()
        {
            // The popup content depends only on the caller's language.
            var response = await _primaryPlanService.Popup(GetClientLanguage());
            return Ok(response);
        }

        [HttpGet]
        [Route("retention-offers")]
        public async Task<IActionResult> GetRetentionOffers([FromQuery] string msisdn)
        {
            // This action has no AllowGuest or AllowAnonymous and no Swagger response attributes;
            // the client id comes from the session.
            var retentionOffers = await _secondaryPlanService.GetRetentionOffersAsync(msisdn, GetCurrentClientId(), GetClientLanguage());

            return Ok(retentionOffers);
        }

        [HttpGet]
        [Route("CheckRetentionOfferBalance")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ClientBalanceDetail))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckRetentionOfferBalance(string msisdn, string retentionOfferId)
        {
            // The argument order differs from the other balance checks: client id comes before
            // retentionOfferId here, whereas GetClientBalanceDetail takes the offering before the
            // client id.
            var response = await _secondaryPlanService.GetRetentionOfferBalanceDetail(msisdn, GetCurrentClientId(), retentionOfferId, GetClientLanguage());
            return Ok(response);
        }
        #endregion
    }
}
