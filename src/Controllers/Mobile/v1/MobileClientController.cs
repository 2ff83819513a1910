/*
 * Exposes the mobile app's user endpoints under one route prefix and forwards each request to a
 * domain service, adding little logic of its own. Each action reads caller context (client id,
 * primary client id, language, device type) from base-controller helpers and passes it, with the
 * request body or query, to one of the services resolved in the constructor. Actions that must act
 * for a known client unwrap the nullable client id and throw ClientNotSignedIn when it is absent,
 * while the profile, extra-SIM and order queries pass the nullable value straight through. The
 * four SIM activation actions share one shape: the service returns a result object whose success
 * flag picks a 200 or a 400 carrying that same object.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Auth;
using TorroRex.Entities.API.Models.ClientModels;
using TorroRex.Entities.API.Models.ClientModels.Mobile;
using TorroRex.Entities.API.Models.ExtraSimModels;
using TorroRex.Entities.API.Models.LineTempSuspension;
using TorroRex.Entities.API.Models.NationalityModels;
using TorroRex.Entities.API.Models.OnboardingModels;
using TorroRex.Entities.API.Models.OTOModels.DTO;
using TorroRex.Entities.Database.Models.XMLResponses.CustomerServices;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models.LineTermination;

namespace TorroRex.API.Controllers.Mobile.v1
{
    /// <summary>
    /// Each action's own template is appended to this prefix, so "profile" is served at
    /// api/mobile/v1/user/profile; the session-token attribute is declared once here for the whole
    /// class, next to any per-action attributes such as AllowAnonymous.
    /// </summary>
    [Route("api/mobile/v1/user")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileClientController : BaseAppController
    {
        /// <summary>
        /// Most actions in the class go through this service: profiles, extra SIMs, guest status,
        /// passwords, orders, customer data and the ownership check in ChangeProfile.
        /// </summary>
        private readonly IClientService _clientService;
        /// <summary>
        /// Used only by Logout.
        /// </summary>
        private readonly ISessionTokenService _sessionTokenService;
        /// <summary>
        /// Runs all four SIM activation flows: new SIM, extra SIM, junior SIM and SIM replacement.
        /// </summary>
        private readonly IOnboardingService _onboardingService;
        /// <summary>
        /// Used only by ChangeProfile, and only after the msisdn ownership check has passed.
        /// </summary>
        private readonly IChangeCustomerProfileService _changeCustomerProfileService;
        /// <summary>
        /// Backs both the suspend/resume action and the suspension status query.
        /// </summary>
        private readonly ILineTempSuspensionService _tempSuspensionService;
        private readonly ILineTerminationService _lineTerminationService;
        /// <summary>
        /// Supplies the localized list of reasons shown before a line is cancelled through
        /// _lineTerminationService.
        /// </summary>
        private readonly ILineTerminationReasonService _reasonsService;

        /// <summary>
        /// Every service is fetched once per controller instance through the extension getters on
        /// IServiceProvider, so all fields are set before any action runs; the provider and cache
        /// also go to the base controller.
        /// </summary>
        public MobileClientController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _clientService = services.GetClientService();
            _sessionTokenService = services.GetSessionTokenService();
            _onboardingService = services.GetOnboardingService();
            _changeCustomerProfileService = services.GetChangeCustomerProfileService();
            _tempSuspensionService = services.GetTempSuspensionService();
            _lineTerminationService = services.GetLineTerminationService();
            _reasonsService = services.GetLineTerminationReasonService();
        }

        /// <summary>
        /// Get logged-in client profile
        /// </summary>
        [HttpGet("profile")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ClientProfileMobile))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetProfile()
        {
            // Both the current and the primary client id go to the service unchanged, still
            // nullable, together with the caller's language.
            ClientProfileMobile clientProfile = await _clientService.GetMobileClientProfile(GetCurrentClientId(), GetPrimaryClientId(), GetClientLanguage());
            return Ok(clientProfile);
        }

        /// <summary>
        /// Get logged-in client profile
        /// </summary>
        [HttpGet("lightProfile")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(LightClientProfile))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetLightProfile()
        {
            // Takes the same three inputs as GetProfile but asks for the lighter
            // LightClientProfile result.
            var clientProfile = await _clientService.GetLightClientProfile(GetCurrentClientId(), GetPrimaryClientId(), GetClientLanguage());
            return Ok(clientProfile);
        }

        /// <summary>
        /// Get logged-in client profile
        /// </summary>
        [HttpGet("Clientprofile")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ClientProfileMobile))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetClientProfile()
        {
            // Makes the same service call with the same arguments as GetProfile, so the two routes
            // return the same data.
            ClientProfileMobile clientProfile = await _clientService.GetMobileClientProfile(GetCurrentClientId(), GetPrimaryClientId(), GetClientLanguage());
            return Ok(clientProfile);
        }

        /// <summary>
        /// Get logged-in client extra SIMs
        /// </summary>
        [HttpGet("myExtraSIMs")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(List<ExtraSimDto>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetMyExtraSIMs()
        {
            // Unlike the profile calls, no language is passed here; only the two client ids decide
            // the result.
            var extraSimsList = await _clientService.GetMyExtraSIMs(GetCurrentClientId(), GetPrimaryClientId());
            return Ok(extraSimsList);
        }

        /// <summary>
        /// Guest check profile
        /// </summary>
        [HttpPost("guestStatus")]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GuestStatusDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GuestStatus([FromBody] GuestStatusRequest guestStatusRequest)
        {
            // Device type is read from the request context before the kill-switch check and is
            // forwarded to the service with the body.
            var deviceType = GetClientDeviceType();

            // Configuration switch for SIM replacement: when it is set, the call fails with
            // SimReplacementVerificationFailed and the guest status lookup never runs.
            if (_configurationSettings.DisabledServices.IsSimReplacementDisabled)
                throw new KSAException(KSAExceptionCode.SimReplacementVerificationFailed);

            // Takes no identity from the session; the guest is identified only by the request
            // body.
            GuestStatusDTO clientProfile = await _clientService.GetGuestStatus(guestStatusRequest, GetClientLanguage(), deviceType);
            return Ok(clientProfile);
        }

        /// <summary>
        /// Cancel Sim Replacement Order.
        /// </summary>
        [HttpGet("cancelSimReplacementOrder")]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task CancelSimReplacement([FromQuery] string msisdn, [FromQuery] string idNumber)
        {
            // Identity comes from the msisdn and idNumber query values, not from the session;
            // because the action returns a plain Task, a normal finish gives an empty 200 response
            // and any exception from the service propagates.
            await _clientService.CancelSimReplacementOrder(msisdn, idNumber);
        }

        /// <summary>
        /// Get client default phone number
        /// </summary>
        [HttpGet("defaultPhoneNumber")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ClientDataDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetDefaultPhoneNumber()
        {
            // Only the current client id is used, with no language or primary id.
            ClientDataDTO clientProfile = await _clientService.GetDefaultPhoneNumber(GetCurrentClientId());
            return Ok(clientProfile);
        }

        /// <summary>
        /// Logout logged-in client profile
        /// </summary>
        [HttpPost("logout")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Logout()
        {
            // The explicit cast unwraps the nullable client id, so a request without one throws
            // InvalidOperationException before the service is called.
            await _sessionTokenService.LogoutClient((int)GetCurrentClientId());

            // Returns an empty 200 once the service call has finished.
            return Ok();
        }

        /// <summary>
        /// Change current user password
        /// </summary>
        [HttpPost("changePassword")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ChangePassword([FromBody] ChangePasswordDTO changePasswordDto)
        {
            // Same nullable-to-int cast as in Logout; the language travels with the body to the
            // service.
            await _clientService.ChangePassword(changePasswordDto, (int)GetCurrentClientId(), GetClientLanguage());

            return Ok();
        }

        /// <summary>
        /// Send password reset otp
        /// </summary>
        [HttpPost("sendPasswordResetCode")]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> SendPasswordResetOTP([FromBody] EmailModel email)
        {
            // SendPasswordResetOTP, VerifyPasswordResetCode and ResetPassword read no client id
            // from the session; their input is the request body, plus the language for this one.
            await _clientService.SendPasswordResetOTP(email, GetClientLanguage());
            return Ok();
        }

        /// <summary>
        /// Verify password code
        /// </summary>
        [HttpPost("verifyPasswordResetCode")]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PasswordResetToken))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> VerifyPasswordResetCode([FromBody] VerifyPasswordResetModel request)
        {
            // The service result is returned as the 200 body, declared as a PasswordResetToken.
            var response = await _clientService.VerifyPasswordResetCode(request);
            return Ok(response);
        }

        /// <summary>
        /// Get my current orders
        /// </summary>
        [HttpGet("orders")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Entities.API.Models.Base.BaseListResponse<Entities.API.Models.OTOModels.DTO.OrderListMobileView>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetOrders([FromQuery] bool onlyPaid = false)
        {
            // onlyPaid is false when the query omits it, so a bare GET forwards false, while
            // ?onlyPaid=true forwards true.
            var response = await _clientService.GetOrders(GetCurrentClientId(), onlyPaid);
            return Ok(response);
        }

        /// <summary>
        /// Reset password
        /// </summary>
        [HttpPost("resetPassword")]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ResetPassword([FromBody] ResetPasswordModel resetPasswordModel)
        {
            // No language is passed, unlike SendPasswordResetOTP.
            await _clientService.ResetPassword(resetPasswordModel);
            
            return Ok();
        }

        /// <summary>
        /// Activate My New SIM
        /// </summary>
        [HttpPost("activate-sim")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SimActivationResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(SimActivationResponseDTO))]
        public async Task<IActionResult> ActivateSIM([FromBody] SimActivationRequest request)
        {
            // The null-coalescing throw turns a missing client id into KSAException
            // ClientNotSignedIn; otherwise clientId holds the non-null value used below.
            var clientId = GetCurrentClientId() ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);

            // The Mobile flag goes to every activation call in this class; only this one also
            // names the service type, here OrderType.Aggregator.
            SimActivationResponseDTO activationResult = await _onboardingService.ActivateSim(request, clientId, IndividualServiceExceptionFlag.Mobile, serviceType: OrderType.Aggregator, GetClientLanguage());

            // ActivationSuccessfull decides the status code only; the same result object is the
            // body whether the answer is 200 or 400, so the app can read the outcome either way.
            if (activationResult.ActivationSuccessfull)
                return Ok(activationResult);

            return BadRequest(activationResult);
        }

        /// <summary>
        /// Activate Extra SIM
        /// </summary>
        [HttpPost("activateExtraSim")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ExtraSimActivationResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ExtraSimActivationResponseDTO))]
        public async Task<IActionResult> ActivateExtraSIM([FromBody] SimActivationRequest request)
        {
            var clientId = GetCurrentClientId() ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);

            // Same flow as ActivateSIM but through ActivateExtraSim, with no service type argument
            // and an ExtraSimActivationResponseDTO result.
            ExtraSimActivationResponseDTO activationResult = await _onboardingService.ActivateExtraSim(request, clientId, IndividualServiceExceptionFlag.Mobile, GetClientLanguage());

            if (activationResult.ActivationSuccessfull)
                return Ok(activationResult);

            return BadRequest(activationResult);
        }

        /// <summary>
        /// Activate Junior SIM
        /// </summary>
        [HttpPost("activateJuniorSim")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(JuniorSimActivationResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(JuniorSimActivationResponseDTO))]
        public async Task<IActionResult> ActivateJuniorSIM([FromBody] SimBlueJuniorActivationRequest request)
        {
            // Same sign-in requirement as the other activation actions.
            var clientId = GetCurrentClientId() ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);

            // The junior activation result is held as a SimActivationResponseDTO; only its success
            // flag is read here.
            SimActivationResponseDTO activationResult = await _onboardingService.ActivateBlueJuniorSim(request, clientId, IndividualServiceExceptionFlag.Mobile, GetClientLanguage());

            if (activationResult.ActivationSuccessfull)
                return Ok(activationResult);

            return BadRequest(activationResult);
        }

        /// <summary>
        /// Activate SIM Replacement
        /// </summary>
        [HttpPost("activateSimReplacement")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SimActivationResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(SimActivationResponseDTO))]
        public async Task<IActionResult> ActivateSIMReplacement([FromBody] SimReplacementActivationRequest request)
        {
            // The client id is passed through still nullable, and the device type is added, so a
            // call without a signed-in client still reaches the replacement service.
            SimActivationResponseDTO activationResult = await _onboardingService.ActivateSimReplacement(request, GetCurrentClientId(), GetClientDeviceType(), IndividualServiceExceptionFlag.Mobile, GetClientLanguage());

            // A success flag of true gives 200, false gives 400, each with the same result object.
            if (activationResult.ActivationSuccessfull)
                return Ok(activationResult);

            return BadRequest(activationResult);
        }
        
        /// <summary>
        /// Temp Suspen And Resume Line
        /// </summary>
        [HttpPost("TempSuspenAndResumeLine")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> TempSuspenAndResumeLine([FromBody]LineTempSuspensionRequest request)
        {
            // Suspension and resumption share this one action; the request body is handed on as it
            // is, together with the unwrapped client id.
            var clientId = GetCurrentClientId() ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);
            // Completion of this awaited call is what lets the empty 200 below be returned.
            await _tempSuspensionService.TempSuspenAndResumeLine(clientId, request);
            return Ok();

        }
        /// <summary>
        /// Get Line Suspension Status
        /// </summary>
        [HttpPost("GetLineSuspensionStatus")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<LineSuspensionStatusDto> GetLineSuspensionStatus([FromQuery]string msisdn)
        {
           // The discard keeps only the signed-in check: a missing client id throws
           // ClientNotSignedIn, and the id itself is not used afterwards.
           _ = GetCurrentClientId() ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);
            // The status DTO is returned directly rather than wrapped in Ok, and the framework
            // serializes it as the 200 body.
            return await _tempSuspensionService.GetStatus(msisdn);

        }
        
        /// <summary>
        /// Get Canel Line Reasons
        /// </summary>
        [HttpPost("GetCancelLineReasons")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetCancelLineReasons()
        {
            // Reasons depend only on the caller's language; no client id is read.
            var reasons = await _reasonsService.GetReasons(GetClientLanguage());
            return Ok(reasons);
        }
        /// <summary>
        /// Cancel line
        /// </summary>
        [HttpPost("CancelSim")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> TerminateLine([FromBody]LineTerminationRequest request)
        {
            // Cancelling requires a signed-in client; without one, ClientNotSignedIn is thrown
            // before the termination service is touched.
            var clientId = GetCurrentClientId() ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);
            // The service receives the client id, the request with the chosen line and reason
            // data, and the language.
            await _lineTerminationService.CancelNumber(clientId, request, GetClientLanguage());
            return Ok();
        }
        
        
        [HttpGet("changeProfile")]

        public async Task<ChangeCustProfileRspMsg> ChangeProfile(CustomerInfo customerInfo)
        {
            // Ownership is checked before any change: if the service reports that
            // customerInfo.Msisdn does not belong to the current client, KSAException
            // ClientDoesNotOwnMsisdnUnableToGetPlanInfo is thrown and no profile change is made.
            if (!await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), customerInfo.Msisdn))
                throw new KSAException(KSAExceptionCode.Client.ClientDoesNotOwnMsisdnUnableToGetPlanInfo);
            // Only reached once the ownership check has passed; the customer info goes to the
            // change service as it is.
            return await _changeCustomerProfileService.ChangeCustomerInfo(customerInfo);
        }
        
        /// <summary>
        /// Get allowed extra SIM info
        /// </summary>
        [HttpGet("allowedExtraSimInfo")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(MultiSimDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllowedExtraSimInfo([FromQuery]string msisdn)
        {
            // Both the query msisdn and the still-nullable client id go to the service, which
            // builds the MultiSimDTO in the caller's language.
            var response = await _clientService.GetAllowedExtraSimInfo(GetCurrentClientId(),msisdn,GetClientLanguage());
            return Ok(response);
        }
        /// <summary>
        /// Get my active extra sims
        /// </summary>
        [HttpGet("GetActiveExtraSim")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SimDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetActiveExtraSim([FromQuery]string msisdn)
        {
            // The still-nullable client id is passed together with the msisdn from the query,
            // without a language.
            var response = await _clientService.GetActiveExtraSim(GetCurrentClientId(), msisdn);
            return Ok(response);
        }
        
        /// <summary>
        /// Update customer profile
        /// </summary>
        [HttpPost("updateCustomerProfile")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateCustomerProfile([FromBody] UpdateCustomerProfileRequest customerProfileRequest)
        {
            // The update is refused with ClientNotSignedIn when the session has no client id.
            var clientId = GetCurrentClientId() ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);

            // The body, the unwrapped client id and the language are handed on together; an empty
            // 200 follows once the service completes.
            await _clientService.UpdateCustomerInformation(customerProfileRequest, clientId, GetClientLanguage());
            return Ok();
        }
        /// <summary>
        /// Update customer Nationality or national id number
        /// </summary>
        [HttpPost("changeNationality")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ChangeNationalityOrNationalId([FromBody] ChangeSematiNationalityRequest request)
        {
            // Same sign-in rule as the other write actions.
            var clientId = GetCurrentClientId() ?? throw new KSAException(KSAExceptionCode.ClientNotSignedIn);
            // Unlike UpdateCustomerProfile, no language is passed with this request.
            await _clientService.ChangeNationalityOrNationalId(request, clientId);
            return Ok();
        }
    }
}
