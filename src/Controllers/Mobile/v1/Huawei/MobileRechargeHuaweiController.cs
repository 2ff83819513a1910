/*
 * Handles the mobile app's recharge requests by resolving the target phone number on the bound
 * body and handing the body to the Huawei recharge service. Each action first checks the body's
 * PhoneNumber. When it is null or empty, the number is looked up for the current client through
 * the client service; otherwise it is converted with ToSaudiNationalNumber. The service receives
 * the model after this change. The recharge service arrives by constructor injection, while the
 * client service is pulled from the provider.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Resources;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TorroRex.Common.Extensions;
using TorroRex.Entities.Enums;

namespace TorroRex.API.Controllers.Mobile.v1.Huawei
{
    /// <summary>
    /// Recharge Huawei API
    /// </summary>
    [Route("api/mobile/v1/huawei/recharge")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileRechargeHuaweiController : BaseAppController
    {


        #region Constructors
        /// <summary>
        /// The current service contract
        /// </summary>
        private readonly IRechargeHuaweiService _rechargeService;
        /// <summary>
        /// Used only as the fallback source of the phone number when a request body leaves
        /// PhoneNumber empty.
        /// </summary>
        private readonly IClientService _clientService;

        /// <summary>
        /// Initializes a new instance of the <see cref="MobileRechargeHuaweiController"/> class.
        /// </summary>
        /// <param name="services">Services that map from the service container</param>
        public MobileRechargeHuaweiController(IServiceProvider services, IMemoryCache cache, IRechargeHuaweiService rechargeService) : base(services, cache)
        {
            // Taken directly from constructor injection, unlike the client service and the
            // services of the sibling controllers, which come from provider extension methods.
            _rechargeService = rechargeService;
            // Resolved from the provider through an extension method, as in the other Huawei
            // controllers.
            _clientService = services.GetClientService();

        }
        #endregion

        #region Endpoints


        /// <summary>
        /// Recharge by cash
        /// </summary>
        [HttpPost("rechargeByCash")]
        [AllowGuest]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(RechargeDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> RechargeByCash([FromBody] RechargeModel rechargeModel)
        {   

            // The resolved number is written back onto the bound model, so the service never sees
            // the raw input. Any non-empty value is normalised, and an empty one triggers the
            // lookup with the nullable client id. On this AllowGuest route, that lookup can run
            // with no client id.
            rechargeModel.PhoneNumber = string.IsNullOrEmpty(rechargeModel.PhoneNumber) 
                ? await _clientService.GetPhoneNumber(GetCurrentClientId()) 
                : rechargeModel.PhoneNumber.ToSaudiNationalNumber();
            // The cash recharge call gets only the model; no client id is passed separately.
            var response = await _rechargeService.QueryRechargeByCash(rechargeModel);
            return Ok(response);
        }


        /// <summary>
        /// Recharge by voucher
        /// </summary>
        [HttpPost("rechargeByVoucher")]
        [AllowGuest]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(RechargeVoucherDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> RechargeByVoucher([FromBody] RechargeVoucherModel rechargeModel)
        {  

            // Same phone resolution as the cash recharge action, applied before the voucher call.
            rechargeModel.PhoneNumber = string.IsNullOrEmpty(rechargeModel.PhoneNumber) 
                ? await _clientService.GetPhoneNumber(GetCurrentClientId()) 
                : rechargeModel.PhoneNumber.ToSaudiNationalNumber();
            // GetValueOrDefault turns a missing client id into 0 for the voucher call, whereas the
            // phone lookup above received the nullable id.
            var response = await _rechargeService.QueryRechargeByVoucher(rechargeModel,GetCurrentClientId().GetValueOrDefault());
            return Ok(response);
        }

        /// <summary>
        /// Recharge log
        /// </summary>
        [HttpPost("rechargeLog")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(IEnumerable<RechargeLogEntryDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetRechargeLog([FromBody] RechargeLogModel rechargeLog)
        {
            // Same phone resolution as the recharge actions, although this POST route does not
            // carry AllowGuest.
            rechargeLog.PhoneNumber = string.IsNullOrEmpty(rechargeLog.PhoneNumber)
                ? await _clientService.GetPhoneNumber(GetCurrentClientId())
                : rechargeLog.PhoneNumber.ToSaudiNationalNumber();
            // The log query receives only the updated model, with no separate client id.
            var response = await _rechargeService.QueryRechargeLog(rechargeLog);
            return Ok(response);
        }
        #endregion

    }
}
