/*
 * Exposes a single roaming-details resource to admin sessions at api/RoamingDetails: GET reads it
 * and POST replaces it, both through the IRoamingDetailsService resolved in the constructor.
 * Neither action takes an id, so the service is treated as holding one shared record.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.Entities.API.Base;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.HeroPackageModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading.Tasks;
using TorroRex.Services.Base;


namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin)]
    public class RoamingDetailsController : BaseWebController
    {
        private readonly IRoamingDetailsService _roamingDetailsService;

        public RoamingDetailsController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _roamingDetailsService = services.GetRoamingDetailsService();
        }

        /// <summary>
        /// The update uses POST rather than PUT; the method-level attribute names the same token
        /// type as the class attribute and adds no claim.
        /// </summary>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task Update([FromBody] UpdateRoamingDetailsRequest request)
        {
            await _roamingDetailsService.Update(request);
        }

        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(RoamingDetailsDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get()
        {
            var response = await _roamingDetailsService.Get();

            return Ok(response);
        }
    }
}
