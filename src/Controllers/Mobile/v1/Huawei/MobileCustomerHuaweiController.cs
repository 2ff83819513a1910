/*
 * Serves one mobile-app endpoint, guarded by a mobile-app session token, that returns the caller's
 * customer information. The action asks the client service for the phone number that belongs to
 * the current client id. It then passes that number to the customer service and returns the result
 * as a 200 response.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1.Huawei
{
    [Route("api/mobile/v1/huawei/customer")]
    [SessionTokenAuthorize(sessionTokenType: SessionTokenType.MobileApp)]
    public class MobileCustomerHuaweiController : BaseAppController
    {
        private readonly ICustomerHuaweiService _customerHuaweiService;
        private readonly IClientService _clientService;

        public MobileCustomerHuaweiController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _customerHuaweiService = services.GetCustomerHuaweiService();
            _clientService = services.GetClientService();
        }

        /// <summary>
        /// Query Customer Information
        /// </summary>
        [HttpGet("customerInformation")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CustomerInformationDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryCustomerInformation()
        {
            // Unlike the billing actions, this one does not check the nullable client id, and it
            // goes to GetPhoneNumber as it is.
            string phoneNumber = await _clientService.GetPhoneNumber(GetCurrentClientId());
            var result = await _customerHuaweiService.QueryCustomerInformation(phoneNumber);
            return Ok(result);
        }
    }
}
