/*
 * Provides admin create, read, update and delete over website metadata records, plus a totals
 * query. Each action forwards its bound input to the website metadata service and returns the
 * result, or an empty body, with status 200. The class attribute asks for an admin session with
 * the view claim. Create, update and delete carry an extra attribute that names the edit claim.
 * The only state is the service resolved in the constructor.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.WebsiteMetadataModels;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using static TorroRex.Entities.Enums.AdminClaimType;
using IServiceProvider = System.IServiceProvider;
namespace TorroRex.API.Controllers
{
	/// <summary>
	/// The [controller] token makes the base route api/WebsiteMetadata.
	/// </summary>
	[Route("api/[controller]")]
	[SessionTokenAuthorize(SessionTokenType.Admin, Connect_WebsiteMetadata_View)]
	public class WebsiteMetadataController : BaseWebController
	{
		private readonly IWebsiteMetadataService _websiteMetadataService;

		public WebsiteMetadataController(IServiceProvider services, IMemoryCache cache)
			: base(services, cache)
		{
			_websiteMetadataService = services.GetWebsiteMetadataService();
		}

		/// <summary>
		/// The list query is driven entirely by the WebParameters bound from the query string.
		/// </summary>
		[HttpGet]
		[SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<WebsiteMetadataDTO>))]
		[SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> GetAll([FromQuery]WebParameters parameters)
		{
			var response = await _websiteMetadataService.GetAll(parameters);
			return Ok(response);
		}

		/// <summary>
		/// The record id comes from the route segment and is passed to the service unchanged.
		/// </summary>
		[HttpGet("{id}")]
		[SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(WebsiteMetadataDTO))]
		[SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> Get(int id)
		{
			var response = await _websiteMetadataService.Get(id);
			return Ok(response);
		}

		/// <summary>
		/// Create returns the resulting DTO, unlike Update and Delete, which return an empty 200.
		/// </summary>
		[HttpPost]
		[SessionTokenAuthorize(SessionTokenType.Admin, Connect_WebsiteMetadata_Edit)]
		[SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(WebsiteMetadataDTO))]
		[SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO)),]
		public async Task<IActionResult> Create([FromBody] CreateWebsiteMetadataRequest req)
		{
			var response = await _websiteMetadataService.Create(req);
			return Ok(response);
		}

		/// <summary>
		/// Delete shares the route shape of Get, so only the HTTP verb tells them apart.
		/// </summary>
		[HttpDelete("{id}")]
		[SessionTokenAuthorize(SessionTokenType.Admin, Connect_WebsiteMetadata_Edit)]
		[SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
		[SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> Delete(int id)
		{
			await _websiteMetadataService.Delete(id);
			return Ok();
		}

		/// <summary>
		/// Update has no route id; the whole request body is handed to the service.
		/// </summary>
		[HttpPut]
		[SessionTokenAuthorize(SessionTokenType.Admin, Connect_WebsiteMetadata_Edit)]
		[SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
		[SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> Update([FromBody] UpdateWebsiteMetadataRequest req)
		{
			await _websiteMetadataService.Update(req);
			return Ok();
		}

		/// <summary>
		/// Routing ranks literal segments above parameters, so GET api/WebsiteMetadata/totals
		/// reaches this action and not Get with the id parameter.
		/// </summary>
		[HttpGet("totals")]
		[SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TotalsBase))]
		[SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> GetTotals([FromQuery]WebParameters parameters)
		{
			// The same WebParameters type as GetAll is used, so one query string can drive both
			// the list and its totals.
			var response = await _websiteMetadataService.GetTotals(parameters);
			return Ok(response);
		}
	}
}
