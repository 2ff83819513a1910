/*
 * Issues API keys for the open API. An anonymous POST passes the login details to the auth service
 * and wraps the returned token in an ApiKeyModel.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.Common.Helpers;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Auth.Open;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using Microsoft.AspNetCore.Routing;
namespace TorroRex.API.Controllers.Open.v1
{
	/// <summary>
	/// AllowAnonymous on the class keeps the key endpoint reachable without a session, because
	/// callers use it to obtain their token.
	/// </summary>
	[Route("api/open/v1/auth")]
	[AllowAnonymous]
	public class OpenAuthController : BaseApiController
	{
		private readonly IAuthService _authService;
		public OpenAuthController(IServiceProvider services, IMemoryCache cache)
			: base(services, cache)
		{
			_authService = services.GetAuthService();
		}

		/// <summary>
		/// used to generate open api key
		/// </summary>
		/// <param name="details">details used to generate api key</param>
		/// <returns>generated session token</returns>
		[HttpPost("key")]
		[SwaggerResponse(HttpStatusCode.OK, typeof(ApiKeyModel))]
		[SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> GenerateApiKey([FromBody] OpenLoginModel details)
		{
			// If Login throws, no model is built and the exception leaves the action.
			var token = await _authService.Login(details);
			// The token and the literal true are handed to the ApiKeyModel constructor as they
			// stand.
			var model = new ApiKeyModel(token, true);
			return Ok(model);
		}
	}
}
