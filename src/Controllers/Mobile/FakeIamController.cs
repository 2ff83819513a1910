using System;
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.Common.Exceptions;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.EmailModels;
using TorroRex.Entities.API.Models.SematiModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using TorroRex.Services.Strategies.Email;
namespace TorroRex.API.Controllers.Mobile
{
	/// <summary>
	/// The purpose of this API is to generate fake token. which will be used to make calculation for activation
	/// </summary>
	[Route("api/mobile/v1/fakeIam")]
	public class FakeIamController : BaseAppController
	{
		/// <summary>
		/// These fields are set in the constructor but no action here uses them.
		/// </summary>
		private readonly IEContractService _contractService;
		private readonly IEmailSendingStrategy<EContractPdfEmailData> _eContractEmailSendingStrategy;
		private readonly ILogger<FakeIamController> _logger;

		public FakeIamController(IServiceProvider services, IMemoryCache cache)
			: base(services, cache)
		{
			_contractService = services.GetEContractService();
			_eContractEmailSendingStrategy = services.GetEContractPdfEmailStrategy();
			// The logger is resolved with GetRequiredService, so a missing registration throws
			// while the controller is being built.
			_logger = services.GetRequiredService<ILogger<FakeIamController>>();
		}



		/// <summary> Used as fake IAM to get SIM info </summary>
		/// <param name="request">Details obj </param>
		/// <returns >Customer details obj</returns>
		[HttpPost("idhub/oidc/v1/token")]
		[SwaggerResponse(HttpStatusCode.OK, typeof(FakeIAMTokenResponse))]
		[SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public IActionResult GenerateJWT([FromForm] FakeIAMTokenRequest request)
		{
			// The body is the same on every call and does not depend on the request. The token
			// strings are fixed placeholders, and expires_in says 300 seconds.
			return Ok(new FakeIAMTokenResponse
			{
				access_token = "<access-token>",
				token_type = "Bearer",
				scope = "openid",
				expires_in = 300,
				id_token = "<id-token>"
			});
		}


	}
}
