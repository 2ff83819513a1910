/*
 * Mobile endpoint marked AllowGuest that prices an order through _utilityHuaweiService for
 * MobileApp or PublicWebPages sessions. Before calling the service, it settles which client id and
 * phone number the summary is for and clears any discounts the caller supplied. It then returns
 * the service result as 200 OK.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.API.Models.OrderSummaryModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1.Huawei
{
    [Route("api/mobile/v1/huawei/utility")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp | SessionTokenType.PublicWebPages)]
    public class MobileUtilityHuaweiController : BaseAppController
    {
        private readonly IUtilityHuaweiService _utilityHuaweiService;
        private readonly IClientService _clientService;
        public MobileUtilityHuaweiController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _utilityHuaweiService = services.GetUtilityHuaweiService();
            _clientService = services.GetClientService();
        }
        /// <summary>
        /// order summary api
        /// </summary>
        /// <remarks>
        /// sample request
        /// {
        ///  "PhoneNumber": "1",
        ///  "IsMNP": true,
        ///  "VasPackageUniqueId": "1",
        ///  "DiscountPercentage": 1.2,
        ///  "VasRechargeUniqueId": 1,
        ///  "ChollaTopUpUniqueId": "1",
        ///  "ItemToBeDeliveredUniqueId": "1",
        ///  "ItemToBeDeliveredName": "1",
        ///  "discountAmount": 0.0,
        ///  "prepaidPlanUniqueId": "1",
        ///  "contractPlanUniqueId": "1"
        /// }
        ///
        /// </remarks>
        /// <param name="request">object request</param>
        /// <returns></returns>
        [HttpPost("orderSummary")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OrderSummaryResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> OrderSummary([FromBody]CalOneOffFeeRequest request)
        {

            var clientId = GetCurrentClientId();

            // There are three cases. A SimReplacement order with a phone number and no current
            // client gets its client id from ValidateClient. A request with no number that is not
            // MNP takes the current client's number. Anything else passes through unchanged, such
            // as an MNP order without a number or a non-SimReplacement order with one. The name
            // comparison is exact and case-sensitive.
            if (!string.IsNullOrEmpty(request.PhoneNumber) && request.ItemToBeDeliveredName == "SimReplacement" && !clientId.HasValue)
            {
                // clientId was found empty above, so the id ValidateClient returns for this number
                // replaces it for the service call.
                clientId = await _clientService.ValidateClient(GetCurrentClientId(), request.PhoneNumber);
            } else if(string.IsNullOrEmpty(request.PhoneNumber) && !request.IsMNP){
                request.PhoneNumber = await _clientService.GetPhoneNumber(GetCurrentClientId());
            }

            if (request.DiscountPercentage.HasValue)
            {
                // A supplied percentage is overwritten, so a body with DiscountPercentage 1.2
                // reaches the service as 0; if the field is left out, it stays null.
                request.DiscountPercentage = 0;
            }

            if (request.discountAmount.HasValue)
            {
                // discountAmount follows the same rule: any value sent becomes 0, and an omitted
                // one stays null.
                request.discountAmount = 0;
            }
            var res = await _utilityHuaweiService.OrderSummary(request,GetClientLanguage(),clientId);
            return Ok(res);
        }

    }
}
