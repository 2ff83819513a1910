/*
 * Exposes development helper endpoints, marked DevelopmentOnly, that mostly hand a request
 * straight to one injected service and wrap the result in Ok. The service fields are resolved once
 * in the constructor and only read afterwards, so actions share no mutable state. Several actions
 * first require a current client id and throw KSAException with the UnAuthorized code when it is
 * missing; FreeTickets also requires a game id. SystemEnums is the only action that computes its
 * own result: it reflects over the loaded assemblies, keeps enum types from a fixed namespace
 * list, and turns each one into a name-to-integer table.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.Alhilal;
using TorroRex.Entities.API.Models.Auth.Mobile;
using TorroRex.Entities.API.Models.DeveloperToolModels;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.SimUsageModels;
using TorroRex.Entities.API.Models.WBK;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.Models.XMLResponses.AccountServices;
using TorroRex.Entities.Database.Models.XMLResponses.OfferingDedicated;
using TorroRex.Entities.Enums;
using TorroRex.Repositories.Repositories.Contracts;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// Actions without their own template are reached at api/DeveloperTools/{ActionName}. A
    /// relative template on an action is appended after the action name, so SendConfirmationCode is
    /// served at api/DeveloperTools/SendConfirmationCode/getAutoPaymentSMS. Actions with no HTTP
    /// verb attribute, such as GetOTPCode, match any verb.
    /// </summary>
    [Route("api/[controller]/[action]")]
    [ApiController]
    [DevelopmentOnly]
    public class DeveloperToolsController : BaseWebController
    {
        /// <summary>
        /// Each service field is assigned once in the constructor and only read by the actions.
        /// </summary>
        private readonly IOTPCodeRepository _otpCodeRepository;
        private readonly IOTPCodeService _otpCodeService;
        private readonly IClientService _clientService;
        private readonly ICommitmentService _commitmentService;
        private readonly IInventoryHuaweiService _inventoryHuaweiService;
        private readonly IBillingHuaweiService _billingHuaweiService;
        private readonly IAccountHuaweiService _accountHuaweiService;
        private readonly IHyperPayService _hyperPayService;
        private readonly IAlhilalService _alhilalService;
        private readonly IBlueHuaweiService _blueService;
        private readonly IWBKService _wbkService;

        /// <summary>
        /// Matched with exact string equality against Type.Namespace, so an enum in a nested
        /// namespace that is not listed here, for example one under
        /// TorroRex.Entities.Enums.Plan.Something, is left out of SystemEnums.
        /// </summary>
        private readonly string[] CONSTANT_ENUMS_NAMESPACE = new[] { "TorroRex.Entities.Enums", "TorroRex.Entities.Enums.Address", "TorroRex.Entities.Enums.Customer", "TorroRex.Entities.Enums.Plan" };


        /// <summary>
        /// Every dependency comes from the extension getters on IServiceProvider rather than from
        /// constructor parameters. The provider and cache are also passed to the base controller.
        /// </summary>
        public DeveloperToolsController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            _clientService = services.GetClientService();
            _otpCodeService = services.GetOTPCodeService();
            _commitmentService = services.GetCommitmentService();
            _otpCodeRepository = services.GetOTPCodeRepository();
            _inventoryHuaweiService = services.GetInventoryHuaweiService();
            _billingHuaweiService = services.GetBillingHuaweiService();
            _accountHuaweiService = services.GetAccountHuaweiService();
            _hyperPayService = services.GetHyperPayService();
            _alhilalService = services.GetAlhilalService();
            _blueService = services.GetBlueHuaweiService();
            _wbkService = services.GetWBKService();
        }

        /// <summary>
        /// Get latest 10 generated OTP codes
        /// </summary>
        /// <returns></returns>
        [SwaggerResponse(HttpStatusCode.OK, typeof(IEnumerable<OTPCode>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetOTPCode()
        {
            // Returns whatever the repository yields, without filtering or reordering.
            var otpCodes = await _otpCodeRepository.GetLatestTenCodes();
            return Ok(otpCodes);
        }

        /// <summary>
        /// Get the auto payment SMS text for a phone number
        /// </summary>
        /// <returns></returns>
        [HttpPost("getAutoPaymentSMS")]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(string))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> SendConfirmationCode([FromBody] PhoneNumberMobile phoneNumber)
        {
            // Forwards the body-bound phone number together with the caller's language from
            // GetClientLanguage and a fixed string literal as the third argument. AllowAnonymous
            // lets this action skip authorization.
            var response = await _otpCodeService.GetAutoPaymentSMS(phoneNumber, GetClientLanguage(), "1234");
            return Ok(response);
        }



        /// <summary>
        /// Get the caller's remote IP address
        /// </summary>
        /// <returns></returns>
        [SwaggerResponse(HttpStatusCode.OK, typeof(string))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetIPValues()
        {
            // Both null-conditional steps give a null string when the connection or its remote
            // address is unknown, and that null is returned inside Ok.
            return Ok(HttpContext.Connection?.RemoteIpAddress?.ToString());
        }

        /// <summary>
        /// Get last 24h sim usage for specified msisdn
        /// </summary>
        /// <param name="msisdn"></param>
        /// <returns></returns>
        [SwaggerResponse(HttpStatusCode.OK, typeof(List<QueryCDRResponseDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetSimUsage(string msisdn, int Day, int Month, int Year = 2023)
        {
            // Builds a 24-hour window that ends at 22:00 on the given date and starts at 22:00 the
            // day before. For example, Day=5, Month=3 and the default Year=2023 give a start of
            // 2023-03-04 22:00 and an end of 2023-03-05 22:00. A date that does not exist, such as
            // Day=31 with Month=2, makes the DateTime constructor throw
            // ArgumentOutOfRangeException before the service is called.
            var searchRequest = new SimUsageFilterRequest { MSISDN = msisdn, StartTime = new DateTime(Year, Month, Day, 22, 0, 0).AddDays(-1), EndTime = new DateTime(Year, Month, Day, 22, 0, 0) };
            var simUsageSummary = await _billingHuaweiService.QueryCDR(searchRequest);
            return Ok(simUsageSummary);
        }

        /// <summary>
        /// Get client NATID from Yaqeen using phone number
        /// </summary>
        /// <param name="phoneNumber"></param>
        /// <returns></returns>
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetNationalityId(string phoneNumber)
        {
            // Passes the phone number unchanged and returns the service result as is.
            var nationalId = await _clientService.GetNationalityId(phoneNumber);
            return Ok(nationalId);
        }

        /// <summary>
        /// Update commitments in the database based on ONLY temporarily from EOS Files
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        [HttpPost]
        public async Task<IActionResult> ImportCommitmentsFromExcel(IFormFile file)
        {
            // The file is bound from the multipart form. The action returns an empty 200 once the
            // import task completes, and exceptions from the service propagate.
            await _commitmentService.ImportFromExcel(file);
            return Ok();
        }

        /// <summary>
        /// Delete sim orders except the first one for the user by email
        /// </summary>
        /// <param name="userEmail"></param>
        /// <returns></returns>
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> DeleteExtraSimOrders(string userEmail)
        {
            // Returns an empty 200 after the service completes.
            await _clientService.DeleteExtraSimOrders(userEmail);
            return Ok();
        }

        /// <summary>
        /// Unpicks msisdn list from inventory (loads easily from Excel) 
        /// </summary>
        /// <returns></returns>
        [SwaggerResponse(HttpStatusCode.OK, typeof(List<UnpickMsisdnDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [HttpPost("unpickMsisdnList")]
        public async Task<IActionResult> UnpickMsisdnList([FromBody] List<string> msisdnList)
        {
            // The list is read from the JSON body and passed through whole, and the service result
            // is returned unchanged.
            var result = await _inventoryHuaweiService.UnpickMsisdnList(msisdnList);
            return Ok(result);
        }


        /// <summary>
        /// Get balance amount of the system for a client
        /// </summary>
        /// <returns></returns>
        [SwaggerResponse(HttpStatusCode.OK, typeof(decimal))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryClientBalance(string phoneNumber)
        {
            var accountDetailsDTO = await _accountHuaweiService.QueryClientBalanceDetails(phoneNumber);
            // Returns TotalAmount, or 0 when the service yields no details object, so a missing
            // account still answers 200 with zero.
            return Ok(accountDetailsDTO?.TotalAmount ?? 0);
        }

        /// <summary>
        ///  فحص الفحص الشهر التالي ممكن يخصم ام لا مثلا عشانك على وشك ان تشغل بند في الاشتراك لا تحتاج له لان الفاتورة القادمة ليست عليك
        /// </summary>
        /// <param name="msisdn"></param>
        /// <param name="now"></param>
        /// <returns></returns>
        [SwaggerResponse(HttpStatusCode.OK, typeof(DateTime))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetNextDateOfBillAutoPayment(DateTime? startDate, DateTime? endDate, [Required] string msisdn, DateTime? now, [Required] bool setForNextPayment)
        {
            // The service takes setForNextPayment before now, which is a different order from this
            // action's parameters. The nullable dates are forwarded without defaults.
            var result = await _hyperPayService.GetMonthlyDateOfNextPayment(startDate, endDate, msisdn, setForNextPayment, now);
            return Ok(result);
        }

        /// <summary>
        /// Query account information for the specified msisdn
        /// </summary>
        /// <param name="msisdn"></param>
        /// <returns></returns>
        [SwaggerResponse(HttpStatusCode.OK, typeof(QueryAcctInfoRspMsg))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> AccountInfo([Required] string msisdn)
        {
            // Returns the raw account information result for the msisdn.
            var result = await _accountHuaweiService.QueryAccountInformation(msisdn);
            return Ok(result);
        }

        /// <summary>
        /// Get all system enums
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SystemEnumsResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public IActionResult SystemEnums()
        {
            // Enum discovery runs on every request, with no caching.
            var enumTypes = GetEnumTypesInNamespaces(CONSTANT_ENUMS_NAMESPACE);
            return Ok(new SystemEnumsResponse
            {
                ConstantEnums = InflateEnumViewModel(enumTypes),
            });
        }

        #region Private

        private IEnumerable<Type> GetEnumTypesInNamespaces(string[] namespaces)
        {
            // Only assemblies already loaded into the current AppDomain at call time are scanned,
            // so an enum in a not-yet-loaded assembly is not listed. The query is lazy and runs
            // when InflateEnumViewModel enumerates it.
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(assembly => assembly.GetTypes()).Where(t => namespaces.Contains(t.Namespace) && t.IsEnum);
        }

        /// <summary>
        /// Produces one EnumDTO per enum type, keyed by the type's simple name. Two enums with the
        /// same name in different listed namespaces therefore produce two entries with the same
        /// EnumName.
        /// </summary>
        private List<EnumDTO> InflateEnumViewModel(IEnumerable<Type> enumTypes)
        {
            var enums = new List<EnumDTO>();

            foreach (var type in enumTypes)
            {
                var enumViewModel = new EnumDTO
                {
                    EnumName = type.Name
                };
                // Enum.GetValues yields one entry per declared member, including members that
                // share a value.
                foreach (Enum value in Enum.GetValues(type))
                {
                    // Maps each member name to its integer value; for example, an enum with A = 0
                    // and B = 2 yields A→0 and B→2. Enum.GetName returns a single name per value,
                    // so aliased members add the same name again. Convert.ToInt32 throws
                    // OverflowException for an underlying value outside the int range. This
                    // assumes EnumDTO creates EnumValues itself.
                    enumViewModel.EnumValues.Add(Enum.GetName(type, value), Convert.ToInt32(value));
                }
                enums.Add(enumViewModel);
            }

            return enums;
        }
        #endregion


        /// <summary>
        /// Create driver or customer in alhilal
        /// </summary>
        /// <returns></returns>
        [HttpPost("CreateCustomer")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CreateCustomerResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateCustomer([FromBody] CreateCustomerRequest request)
        {
            // Each partner action from here on starts with this guard: without a current client id
            // it throws before any outside call is made.
            if (!GetCurrentClientId().HasValue)
                throw new KSAException(KSAExceptionCode.General.UnAuthorized);

            // The create request is forwarded as received, with no extra checks here.
            var response = await _alhilalService.Create(request);
            return Ok(response);
        }


        /// <summary>
        /// Activate driver or customer in alhilal
        /// </summary>
        /// <returns></returns>
        [HttpPut("ActivateCustomer")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CreateCustomerResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ActivateCustomer([FromBody] CreateCustomerRequest request)
        {
            // Activation reuses the create request model and repeats the client-id guard.
            if (!GetCurrentClientId().HasValue)
                throw new KSAException(KSAExceptionCode.General.UnAuthorized);

            var response = await _alhilalService.Activate(request);
            return Ok(response);
        }



        /// <summary>
        /// Deactivate driver or customer in alhilal
        /// </summary>
        /// <returns></returns>
        [HttpPut("DeactivateCustomer")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CreateCustomerResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> DeactivateCustomer([FromBody] CreateCustomerRequest request)
        {
            // Deactivation also takes CreateCustomerRequest and uses the same guard.
            if (!GetCurrentClientId().HasValue)
                throw new KSAException(KSAExceptionCode.General.UnAuthorized);

            var response = await _alhilalService.Deactivate(request);
            return Ok(response);
        }



        /// <summary>
        /// Update  driver or customer promter infromation in alhilal
        /// </summary>
        /// <returns></returns>
        [HttpPut("UpdateCustomer")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CreateCustomerResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateCustomer([FromBody] CreateCustomerRequest request)
        {
            // Update repeats the guard and passes the same request model to the service's Update.
            if (!GetCurrentClientId().HasValue)
                throw new KSAException(KSAExceptionCode.General.UnAuthorized);

            var response = await _alhilalService.Update(request);
            return Ok(response);
        }


        /// <summary>
        /// Check driver or customer in alhilal
        /// </summary>
        /// <returns></returns>
        [HttpGet("CheckCustomer")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CheckCustomerResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckCustomer([FromQuery] string phoneNumber)
        {
            // The phone number comes from the query string. A missing value is forwarded as null,
            // since nothing here checks it.
            if (!GetCurrentClientId().HasValue)
                throw new KSAException(KSAExceptionCode.General.UnAuthorized);

            var response = await _alhilalService.Check(phoneNumber);
            return Ok(response);
        }

        /// <summary>
        /// طلبات ربط متعلقة بعروض الشراكة
        /// </summary>
        /// <returns></returns>
        [SwaggerResponse(HttpStatusCode.OK, typeof(string))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [HttpPost("Relation")]
        public async Task<IActionResult> Relation([FromQuery] string parentMsisdn, string jouniorMsisdn, string freeUnitOfferId, string freeUnitType, string measureUnit)
        {
            // Under ApiController inference, the simple string parameters without attributes are
            // also bound from the query string, so all five values come from the query.
            if (!GetCurrentClientId().HasValue)
                throw new KSAException(KSAExceptionCode.General.UnAuthorized);
            // Arguments are passed in the same order as the action's parameters.
            var response = await _blueService.AddOrModifySharedBenifits(parentMsisdn, jouniorMsisdn, freeUnitOfferId, freeUnitType, measureUnit);
            return Ok(response);
        }

        /// <summary>
        /// طلبات فك الربط متعلقة بعروض الشراكة
        /// </summary>
        /// <returns></returns>
        [SwaggerResponse(HttpStatusCode.OK, typeof(string))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [HttpPost("DeletRelation")]
        public async Task<IActionResult> DeletRelation([FromQuery] string parentMsisdn, string jouniorMsisdn, string freeUnitType)
        {
            if (!GetCurrentClientId().HasValue)
                throw new KSAException(KSAExceptionCode.General.UnAuthorized);
            // Same guard and query binding as Relation, but only the free-unit type identifies
            // which shared benefit to remove.
            var response = await _blueService.DeleteSharedBenifits(parentMsisdn, jouniorMsisdn, freeUnitType);
            return Ok(response);
        }


        /// <summary>
        /// Takes a parent and junior msisdn plus an operation type from the query string, where the
        /// enum binds by member name or numeric value. It requires a current client id before
        /// calling AddFNFNum.
        /// </summary>
        [SwaggerResponse(HttpStatusCode.OK, typeof(string))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [HttpPost("FNFGroup")]
        public async Task<IActionResult> FNFGroup([FromQuery] string parentMsisdn, string jouniorMsisdn, BlueGroupOperationType operationType)
        {
            if (!GetCurrentClientId().HasValue)
                throw new KSAException(KSAExceptionCode.General.UnAuthorized);

            var response = await _blueService.AddFNFNum(parentMsisdn, jouniorMsisdn, operationType);
            return Ok(response);
        }

        /// <summary>
        /// Works like FNFGroup, but passes a payment-relation operation type to
        /// ManagePaymentRelation after the same client-id guard.
        /// </summary>
        [SwaggerResponse(HttpStatusCode.OK, typeof(string))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [HttpPost("paymentRelation")]
        public async Task<IActionResult> paymentRelation([FromQuery] string parentMsisdn, string jouniorMsisdn, BluePaymentRelationOperationType actionType)
        {
            if (!GetCurrentClientId().HasValue)
                throw new KSAException(KSAExceptionCode.General.UnAuthorized);

            var response = await _blueService.ManagePaymentRelation(parentMsisdn, jouniorMsisdn, actionType);
            return Ok(response);
        }



        /// <summary>
        /// Book free tickets for the current client
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("FreeTickets")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TicketsResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> FreeTickets([FromBody] BookingTicketRequest request)
        {
            // The client id is kept so that its value can be passed on after the check.
            int? clientId = GetCurrentClientId();
            if (!clientId.HasValue)
                throw new KSAException(KSAExceptionCode.General.UnAuthorized);

            // The game id is checked like the client id.
            int? gameId = GetCurrentGameId();
            if (!gameId.HasValue)
                throw new KSAException(KSAExceptionCode.General.UnAuthorized);
            // Both Value reads are reached only after the two HasValue checks above, so they
            // cannot throw.
            var response = await _wbkService.FreeTickets(request, clientId.Value, gameId.Value);
            return Ok(response);
        }
    }
}
