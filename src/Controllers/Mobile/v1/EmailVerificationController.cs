/*
 * Provides two anonymous email-verification endpoints. The first asks the email verification
 * service to send a confirmation code for the posted address in the client language. The second
 * checks a posted email and code through the OTP code service with OTPType.Email. The controller
 * keeps no state between the two calls, and both return an empty 200 response, so any failure
 * reaches the caller only as an exception from the services.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Auth.Mobile;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/verfiy")]
    [ApiController]
    public class EmailVerificationController : BaseAppController
    {
        private readonly IEmailVerficationService _emailService;
        private readonly IOTPCodeService _otpCodeService;
        public EmailVerificationController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _emailService = services.GetEmailVerficationService();
            _otpCodeService= services.GetOTPCodeService();
        }

        [HttpPost]
        [Route("sendEmailConfirmationCode")]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Microsoft.AspNetCore.Mvc.OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> SendEmailConfirmationCode([FromBody] EmailVerify emailVerify)
        {
           // The send result is not inspected. Reaching the return means only that the service did
           // not throw.
           await _emailService.SendConfirmationOTP(emailVerify, GetClientLanguage());
            return Ok();
        }

        [HttpPost]
        [Route("verifyCode")]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(Microsoft.AspNetCore.Mvc.OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> VerifyCode([FromBody] LoginEmail login)
        {
             // The code is checked against OTPType.Email specifically, so codes of other OTP types
             // are not what this call validates.
             await   _otpCodeService.ValidateConfirmationCode(login.Email, login.Code, Entities.Enums.OTPType.Email);
            return Ok();
        }
    }
}
