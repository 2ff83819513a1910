using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.EarlyAccessCodeModels;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
namespace TorroRex.API.Controllers.Mobile
{
	/// <summary>
	/// This module is used to request a passcode to get early access to the app<br/>
	/// Controller doesn't have authorization because all endpoints are public and doesn't have sensitive data
	/// </summary>
	[Route("api/mobile/v1/accessCode")]
	[AllowAnonymous]
	public class MobileEarlyAccessCodeController : BaseAppController
	{
		/// <summary>
		/// The class is anonymous, so neither action can depend on a session or a client id.
		/// </summary>
		private readonly IEarlyAccessCodeService _codeService;

		public MobileEarlyAccessCodeController(IServiceProvider services, IMemoryCache cache)
			: base(services, cache)
		{
			_codeService = services.GetEarlyAccessCodeService();
		}

		/// <summary>
		/// Request passcode to access the premier pass
		/// </summary>
		/// <returns>Ok result</returns>
		[HttpPost("request")]
		[SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
		[SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> RequestAccessCode([FromBody] MobileEarlyAccessCodeModel codeModel)
		{
			// The client's language is passed along so the passcode message can be localised.
			var language = GetClientLanguage();
			// The response is the same whatever the service does, so it does not tell the caller
			// whether a passcode was sent.
			await _codeService.RequestAccessCode(codeModel, language);
			return Ok();
		}

		/// <summary> Verify the passcode to get access to the early pass functionality
		/// verifying the passcode will result in getting a new Access Token to use in the application.
		/// The new access token have a limited claims. the most important are "isEnabled=true,isVerified=true"
		/// In case isEnabled claim is false then App should not open
		/// </summary>
		/// <param name="codeModel">Details with the verification code </param>
		/// <returns> Verification details </returns>
		[HttpPost("verify")]
		[SwaggerResponse(HttpStatusCode.OK, typeof(VerifyPasscodeDTO))]
		[SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> VerifyAccessCode([FromBody] MobilePasscodeModel codeModel)
		{
			// The service's result is returned unchanged. The app must read the enabled claim in
			// the new token and stop if it is false.
			var response = await _codeService.VerifyAccessCode(codeModel);
			return Ok(response);
		}
	}
}
