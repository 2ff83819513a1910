/*
 * Exposes product endpoints under api/Product as thin HTTP wrappers. Each action passes its bound
 * query, route or body input straight to a service obtained in the constructor, awaits it, and
 * returns the result in a 200 response. Reading needs the class-wide ProductView admin claim,
 * while create, update and delete also carry a ProductManagement attribute. The productList action
 * is answered by the delivery service rather than the product service.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ProductModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using System;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models.OTOModels.RequestModels;
using TorroRex.Entities.Database.Models.OTO;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// The [controller] token becomes the class name without its Controller suffix, so every route
    /// below starts at api/Product. The class-level authorize attribute applies to each action, on
    /// top of any attribute placed on the action itself.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(adminClaims: AdminClaimType.ProductView)]
    public class ProductController : BaseWebController
    {
        /// <summary>
        /// Both services are fetched through service-provider extension methods rather than taken
        /// as constructor parameters, and neither field is reassigned after construction.
        /// </summary>
        private readonly Services.Services.Contracts.IProductService _productService;
        private readonly Services.Services.Contracts.IDeliveryOTOService _deliveryService;
        /// <summary>
        /// The provider and cache are also passed to the base controller before the two service
        /// fields are filled.
        /// </summary>
        public ProductController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _productService = services.GetProductService();
            _deliveryService = services.GetDeliveryOTOService();
        }

        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<ProductDTO>), Description = null)]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO), Description = null)]
        public async Task<IActionResult> GetAll([FromQuery] ProductParameters parameters)
        {
            // ProductParameters is bound from the query string and also feeds GetTotals, so a
            // filter added to it reaches both the list and its totals.
            var response = await _productService.GetAll(parameters);
            return Ok(response);
        }



        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ProductDTO), Description = null)]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO), Description = null)]
        public async Task<IActionResult> Get(int id)
        {
            var response = await _productService.Get(id);
            return Ok(response);
        }

        /// <summary>
        /// Besides the class-level ProductView requirement, this action requires an Admin session
        /// with ProductManagement; how the two attributes combine is decided by the attribute
        /// implementation.
        /// </summary>
        [HttpPost]
        [SessionTokenAuthorizeAttribute(SessionTokenType.Admin, AdminClaimType.ProductManagement)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ProductDTO), Description = null)]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO), Description = null)]
        public async Task<IActionResult> Create([FromBody] CreateProductRequest req)
        {
            var response = await _productService.Create(req);
            return Ok(response);
        }


        [HttpDelete("{id}")]
        [SessionTokenAuthorizeAttribute(SessionTokenType.Admin, AdminClaimType.ProductManagement)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult), Description = null)]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO), Description = null)]
        public async Task<IActionResult> Delete(int id)
        {
            await _productService.Delete(id);
            // Returns an empty 200 once the service call completes without throwing.
            return Ok();
        }


        /// <summary>
        /// Unlike Delete, this route has no id segment, so the product to change is identified only
        /// by what the request body carries.
        /// </summary>
        [HttpPut]
        [SessionTokenAuthorizeAttribute(SessionTokenType.Admin, AdminClaimType.ProductManagement)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult), Description = null)]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO), Description = null)]
        public async Task<IActionResult> Update([FromBody] UpdateProductRequest req)
        {
            await _productService.Update(req);
            return Ok();
        }


        /// <summary>
        /// ASP.NET Core routing prefers the literal totals segment over the {id} template, so GET
        /// api/Product/totals is not captured by Get.
        /// </summary>
        [HttpGet("totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TotalsBase), Description = null)]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO), Description = null)]
        public async Task<IActionResult> GetTotals([FromQuery] ProductParameters parameters)
        {
            var response = await _productService.GetTotals(parameters);
            return Ok(response);
        }


        /// <summary>
        /// Takes its paging object from a POST body rather than from the query string, and is
        /// served by the delivery service instead of the product service.
        /// </summary>
        [HttpPost("productList")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<ProductDTO>), Description = null)]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO), Description = null)]
        public async Task<IActionResult> GetProductList([FromBody] OTOProductsPaging paging)
        {
            var response = await _deliveryService.GetProducts(paging);
            return Ok(response);
        }



    }
}
