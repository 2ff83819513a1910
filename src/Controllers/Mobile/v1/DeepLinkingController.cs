/*
 * Exposes two mobile endpoints that hand their work to the deep-linking service. One is an
 * anonymous GET that turns a page query value into a URL response. The other is a POST that
 * records a deep-linking log entry for the signed-in client. The controller holds only the service
 * and logger it resolves from the service provider, and each action awaits the service and wraps
 * the outcome in a 200 response.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.Common.Exceptions;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.SalesAppModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
namespace TorroRex.API.Controllers.Mobile.v1
{
	/// <summary>
	/// The class-level SessionTokenAuthorize applies to both actions; GetUrl opts out through
	/// AllowAnonymous, while DeepLinkingLog keeps the session requirement.
	/// </summary>
	[Route("api/mobile/v1/DeepLinking")]
	[SessionTokenAuthorize(SessionTokenType.All)]
	public class DeepLinkingController : BaseAppController
	{
		private readonly IDeepLinkingService _deepLinkingService;
		private readonly ILogger<DeepLinkingController> _logger;
		public DeepLinkingController(IServiceProvider services, IMemoryCache cache)
			: base(services, cache)
		{
			_deepLinkingService = services.GetDeepLinkingService();
			_logger = services.GetRequiredService<ILogger<DeepLinkingController>>();
		}

		/// <summary>
		/// This method to get the url path for recognition page from webview
		/// </summary>
		[HttpGet("getUrl")]
		[AllowReadOnly]
		[AllowAnonymous]
		[SwaggerResponse(HttpStatusCode.OK, typeof(PromissoryNoteResponse))]
		[SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> GetUrl([FromQuery] string page)
		{
			// Writes the caller's IP address at information level before the lookup; the response
			// does not depend on it.
			_logger.LogInformation("IPAddress for testing: " + GetClientIPAddress());

			// The page value goes to the service as bound from the query, with no check here.
			var response = await _deepLinkingService.GetUrl(page);
			return Ok(response);
		}
		/// <summary> This method is used to log the deep linking request </summary>
		/// <param name="request">Details obj</param>
		[HttpPost("DeepLinkingLog")]
		[SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
		[SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> DeepLinkingLog([FromBody] Entities.API.Models.DeepLinking.DeepLinkingLogRequest request)
		{
			var currentClientId = GetCurrentClientId();
			// A null client id means the session carries no client, such as a guest, and the
			// request is rejected before anything is logged.
			if (currentClientId == null)
			{
				throw new KSAException(KSAExceptionCode.General.Auth_GuestUserNotAllowedException);
			}
			// Value is read only after the null check above, so it cannot fail here.
			await _deepLinkingService.DeepLinkingLog(request, currentClientId.Value);
			return Ok();
		}

	}
}
