/*
 * Lets a mobile client under the MobileApp session-token attribute fetch a Huawei order by id. The
 * single action forwards the orderId query value to IHuaweiOrderService.RetrieveOrder and returns
 * its result with 200.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.Database.Models.OrderServices;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/huawei/order")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileOrderHuaweiController : BaseAppController
    {
        private readonly IHuaweiOrderService _huaweiOrderService;

        public MobileOrderHuaweiController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _huaweiOrderService = services.GetOrderHuaweiService();
        }
        [HttpGet]
        [Route("retrieve-order")]
        public async Task<IActionResult> RetrieveOrder([FromQuery] string orderId)
        {
            // The service receives only the orderId string. No client id is read, and the value is
            // not checked for null or empty before the call.
            var result = await _huaweiOrderService.RetrieveOrder(orderId);
            return Ok(result);
        }
    }

}
