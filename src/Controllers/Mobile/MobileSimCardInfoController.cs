using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.Common.Exceptions;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
namespace TorroRex.API.Controllers.Mobile
{
	/// <summary> Main api used to connect with SIM classes </summary>
	[Route("api/mobile/v1/SimCard")]
	[SessionTokenAuthorize(SessionTokenType.All)]
	public class MobileSimCardInfoController : BaseAppController
	{
		private readonly ISimCardService _simCardService;

		public MobileSimCardInfoController(IServiceProvider services, IMemoryCache cache)
			: base(services, cache)
		{
			_simCardService = services.GetSimCardService();
		}


		/// <summary> Check if SIM card info is exist in our system </summary>
		/// <param name="simCardInfo">SIM card details </param>
		/// <returns>SIM card details along with activation status </returns>
		[HttpPost("validateSimCard")]
		[SwaggerResponse(HttpStatusCode.OK, typeof(SimCardStatus))]
		[SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> CheckSimCardExist([FromBody] SimCardInfoModel simCardInfo)
		{
			// A session token alone is not enough here. Guest sessions have no client id and are
			// turned away before the service is called.
			if (!GetCurrentClientId().HasValue)
			{
				throw new KSAException(KSAExceptionCode.General.Auth_GuestUserNotAllowedException);
			}

			// The SIM details go straight to the service, which decides whether the card exists
			// and what its status is.
			var response = await _simCardService.IsExistSimCardInfo(simCardInfo);
			return Ok(response);
		}
	}
}
