/*
 * Exposes read-only admin endpoints for orders under api/Order: a filtered list, a single order by
 * id, and totals. Each action passes its bound input to the order service obtained in the
 * constructor and wraps the result in a 200 response. The controller adds no logic of its own.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.OTOModels.DTO;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// The [controller] token resolves to Order. The class-level ReadOtoOrder claim is the only
    /// authorization here, because no action adds its own attribute.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ReadOtoOrder)]
    public class OrderController : BaseWebController
    {
        private readonly IOtoOrderService _otoOrderService;
        public OrderController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _otoOrderService = services.GetOtoOrderService();
        }
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<OtoOrderDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] OtoOrderParameters parameters)
        {
            var response = await _otoOrderService.GetAll(parameters);
            return Ok(response);
        }
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OtoOrderDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            var response = await _otoOrderService.Get(id);
            return Ok(response);
        }
        /// <summary>
        /// The literal totals segment outranks the {id} template in routing, so GET
        /// api/Order/totals reaches this action rather than Get.
        /// </summary>
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] OtoOrderParameters parameters)
        {
            var response = await _otoOrderService.GetTotals(parameters);
            return Ok(response);
        }
    }
}
