using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ProductModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
namespace TorroRex.API.Controllers.Mobile
{
	/// <summary>
	/// What making this controller public? why not making it authorized <br />
	/// well we are allowing any guest user to view the products even before they sign-in <br />
	/// response based on the accepted language
	/// </summary>
	[Route("api/mobile/v1/product")]
	[SessionTokenAuthorize(SessionTokenType.All)]
	public class MobileProductController : BaseAppController
	{
		/// <summary>
		/// The class needs a session, but both actions are marked AllowGuest and AllowReadOnly, so
		/// guest and read-only sessions can read products. A caller with no session at all is still
		/// turned away.
		/// </summary>
		private readonly IProductService _productService;

		public MobileProductController(IServiceProvider services, IMemoryCache cache)
			: base(services, cache)
		{
			_productService = services.GetProductService();
		}


		/// <summary>
		/// Get all product
		/// </summary>
		/// <returns>List of products</returns>
		[HttpGet]
		[AllowGuest]
		[AllowReadOnly]
		[SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<ProductView>))]
		[SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> GetAll()
		{
			// Product text depends on the client's language, so the same list can differ from one
			// client to another.
			var response = await _productService.GetProductsList(GetClientLanguage());
			return Ok(response);
		}

		/// <summary>
		/// Get a product based on id
		/// </summary>
		/// <param name="id">Product ID</param>
		/// <returns>Main detailed product obj</returns>
		[HttpGet("{id}")]
		[AllowGuest]
		[AllowReadOnly]
		[SwaggerResponse(HttpStatusCode.OK, typeof(DetailedProduct))]
		[SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
		public async Task<IActionResult> Get(int id)
		{
			// The id and the language both go to the service, and it decides what happens for an
			// unknown id.
			var response = await _productService.GetDetailed(id, GetClientLanguage());
			return Ok(response);
		}
	}
}
