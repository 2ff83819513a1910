/*
 * Serves Adjust event data through two endpoints. An admin-only POST returns the events that match
 * a filter. An anonymous GET receives the callback that Adjust sends once an event completes. Both
 * actions pass the bound request straight to the adjust service from the base controller and
 * return 200, with the service result or an empty body.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Helpers;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Database.Models;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using NSwag.Annotations;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.Adjust;
using TorroRex.Entities.Enums;
namespace TorroRex.API.Controllers.Mobile.v1
{
	/// <summary>
	/// Admin session tokens are required by default; Callback overrides this with AllowAnonymous,
	/// since its caller is Adjust rather than a signed-in admin.
	/// </summary>
	[Route("api/mobile/v1/adjust")]
	[SessionTokenAuthorize(SessionTokenType.Admin)]
	public class MobileAdjustController : BaseAppController
	{
		/// <summary>
		/// The constructor adds no fields of its own; both actions rely on what the base
		/// constructor sets up.
		/// </summary>
		public MobileAdjustController(IServiceProvider services, IMemoryCache cache) : base(services, cache) { }

		/// <summary>
		/// Fetch all adjust events matching provided filter
		/// </summary>
		/// <param name="adjustEventsFilter">Adjust event filter</param>
		[HttpPost("events")]
		[ServiceFilter(typeof(AdjustEventKeyAttribute))]
		[SwaggerResponse(HttpStatusCode.OK, typeof(Entities.API.Models.Base.BaseListResponse<AdjustEventDTO>))]
		[SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> Events([FromBody] AdjustEventsParameters adjustEventsFilter)
		{
			// _adjustService is declared in BaseAppController.
			var response = await _adjustService.GetAllEvents(adjustEventsFilter);
			// Whatever GetAllEvents returns is sent back unchanged as the 200 body.
			return Ok(response);
		}

		/// <summary>
		/// Event callback end point, After event is completed, adjust will call this end point with callback data
		/// </summary>
		[HttpGet("adjust-callback")]
		[AllowAnonymous]
		[SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
		[SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> Callback([FromQuery]AdjustEventCallbackRequest adjustEventCallback)
		{
			// Callback data arrives as query-string values on a GET; if the service throws, the
			// exception leaves the action and no Ok is returned.
			await _adjustService.EventsCallback(adjustEventCallback);
			return Ok();
		}
	}
}
