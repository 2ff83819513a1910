using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.SmsModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// Callable only with an SMS provider session token, not an admin one.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(Type = SessionTokenType.SmsProvider)]
    public class SMSController : BaseWebController
    {
        /// <summary>
        /// Resolved from the service provider in the constructor.
        /// </summary>
        private readonly ISmsService _smsService;

        public SMSController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            _smsService = services.GetSmsService();
        }


        /// <summary>
        /// Send SMS For User using API (required static msisdn to console SMS provider).
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost("send")]
        public async Task<IActionResult> SendSMS([FromBody] SendSMSRequestModel request)
        {
            // The service returns the provider's transaction id, which is wrapped in the shared
            // response model.
            var transactionId = await _smsService.Send(request);
            return Ok(new ResponseModelDTO<string>(transactionId));
        }

        /// <summary>
        /// if the user is present in our database or not
        /// </summary>
        /// <param name="msisdn"></param>
        /// <returns></returns>
        [HttpGet("isPresent")]
        public async Task<IActionResult> IsPresent(string msisdn)
        {
            // The result is returned as a bare boolean, not wrapped in ResponseModelDTO like
            // SendSMS.
            var isPresent = await _smsService.IsPresent(msisdn);
            return Ok(isPresent);
        }

    }
}
