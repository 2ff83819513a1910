using System;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Controllers.Base;
namespace TorroRex.API.Controllers.Mobile
{
	/// <summary>
	/// Main controller
	/// </summary>
	[Route("/api/[controller]")]
	public class HomeController : BaseAppController
	{
		/// <summary>
		/// Inherits the base class's authorization settings and adds none of its own.
		/// </summary>
		public HomeController(IServiceProvider services, IMemoryCache cache) : base(services, cache) { }

		/// <summary>
		/// If the server is running correctly and responsive it responds with Ok with 200 status code
		/// </summary>
		public IActionResult Index()
		{
			// Gives a plain 200 with no body, so it works as a liveness check.
			return Ok();
		}
	}
}
