/*
 * Serves the mobile app's phone-number and SIM inventory lookups by forwarding query-string values
 * to the Huawei inventory service. The actions differ in how they handle a missing client id. The
 * SIM status check substitutes 0, the available-numbers and msisdn actions throw a KSAException
 * before any service call, and the tiers lookup forwards the nullable id as is. The free-numbers
 * route reuses the general numbers query with a fixed tier and SIM type.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Resources;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.MappingModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1.Huawei
{
    /// <summary>
    /// Inventory Huawei API
    /// </summary>
    [Route("api/mobile/v1/huawei/inventory")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileInventoryHuaweiController : BaseAppController
    {
        #region Constructors
        /// <summary>
        /// The current service contract
        /// </summary>
        private readonly IInventoryHuaweiService _inventoryHuaweiService;


        /// <summary>
        /// Initializes a new instance of the <see cref="MobileInventoryHuaweiController"/> class.
        /// </summary>
        /// <param name="services">Services that map from the service container</param>
        public MobileInventoryHuaweiController(IServiceProvider services, IMemoryCache cache) : base(services,cache)
        {
            // Resolved once per controller instance through a service-provider extension and
            // shared by all four actions.
            _inventoryHuaweiService = services.GetInventoryHuaweiService();
        }
        #endregion

        #region Endpoints

        /// <summary>
        /// Query SIM Status of the provided ICCID
        /// </summary>
        [HttpGet("simStatus")]
        [AllowGuest]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(QuerySIMStatusDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetSIMStatus(
            [FromQuery, Microsoft.AspNetCore.Mvc.ModelBinding.BindRequired] string iccid,
            string puk = null)
        {
           // With AllowGuest, a call without a client id is not rejected; the ?? 0 passes 0
           // instead. puk is optional and arrives as null when the query omits it.
           var response = await _inventoryHuaweiService.QuerySIMStatus
                (iccid,  GetCurrentClientId() ?? 0, puk);
            return Ok(response);
        }

        /// <summary>
        /// Query Available Numbers of the provided number level, pattern, and count
        /// </summary>
        [HttpGet("availableNumbers")]
        [AllowReadOnly]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(QueryAvailableNumbersDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAvailableNumbers(
            [FromQuery, Microsoft.AspNetCore.Mvc.ModelBinding.BindRequired] NumberTiers numberLevel,
            BrireroSimType simType, string pattern = "", int count = 20)
        {
            // The id is checked before the service is called, so QueryAvailableNumbers only ever
            // receives a value here.
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
            {
                // Throws with code General.ERR10401 when the session yields no client id.
                throw new KSAException(KSAExceptionCode.General.ERR10401);
            }

            // Defaults apply when the query omits them: pattern "" and count 20. The arguments go
            // in a different order from the action's parameters: simType, pattern, tier, count,
            // client.
            var response = await _inventoryHuaweiService.QueryAvailableNumbers
                  (simType, pattern, numberLevel, count, clientId.Value);
            return Ok(response);
        }
        /// <summary>
        /// Query Available Free Numbers of the provided pattern, and count
        /// </summary>
        [HttpGet("availableFreeNumbers")]
        [AllowReadOnly]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(QueryAvailableNumbersDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAvailableFreeNumbers(
            [FromQuery] string pattern = "", [FromQuery] int count = 20)
        {
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
            {
                throw new KSAException(KSAExceptionCode.General.ERR10401);
            }
            // The tier is fixed to NumberTiers.Free and the SIM type to Unknown. For example,
            // ?pattern=55&count=5 becomes QueryAvailableNumbers(Unknown, "55", Free, 5, clientId).
            var response = await _inventoryHuaweiService.QueryAvailableNumbers
                  (BrireroSimType.Unknown, pattern, NumberTiers.Free, count, clientId.Value);
            return Ok(response);
        }


        /// <summary>
        /// Query Available Number Tiers 
        /// </summary>
        [HttpGet("availableNumberTiers")]
        [AllowReadOnly]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(NumberCategoryMobileResponseDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAvailableNumberTiers(int planId = 0)
        {
            // planId defaults to 0 when absent. Unlike the neighbouring actions, this one forwards
            // the client id as a nullable value without checking it, together with the client
            // language.
            var response = await _inventoryHuaweiService.AvailableNumberTiers(planId, GetClientLanguage(),GetCurrentClientId());
            return Ok(response);
        }

        /// <summary>
        /// Check Pending Order Id for an msisdn
        /// </summary>
        [HttpGet("operateMsisdn")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(QueryOperateMsisdnDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> OperateMsisdn(
            [FromQuery, Microsoft.AspNetCore.Mvc.ModelBinding.BindRequired] MsisdnOperationType operationType,
            [FromQuery, Microsoft.AspNetCore.Mvc.ModelBinding.BindRequired] string msisdn)
        {
            // This action carries neither AllowGuest nor AllowReadOnly, and both query values are
            // BindRequired. It also refuses callers without a client id.
            var clientId = GetCurrentClientId();
            if (!clientId.HasValue)
            {
                throw new KSAException(KSAExceptionCode.General.ERR10401);
            }
            var response = await _inventoryHuaweiService.QueryOperateMsisdn
                (operationType, msisdn, clientId.Value,BrireroSimType.Unknown);
            return Ok(response);
        }
        #endregion

    }
}
