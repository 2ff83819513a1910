/*
 * Serves admin endpoints under api/RoamingTariff to list, total, read, add, update and delete
 * roaming tariffs. Each action forwards to the IRoamingTariffService resolved in the constructor
 * and returns its result with a 200. Reads need the view claim from the class attribute, while the
 * three write actions carry a second attribute naming the manage claim. Add and Update also pass
 * the service the calling user's id from BaseWebController; Delete does not.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.RoamingTariffModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading.Tasks;
using TorroRex.Services.Base;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanViewRoamingTariffs)]
    public class RoamingTariffController : BaseWebController
    {
        private readonly IRoamingTariffService _tariffService;        

        public RoamingTariffController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _tariffService = services.GetRoamingTariffService();
        }

        /// <summary>
        /// The list sits at the literal segment "all" rather than at the controller root. Literal
        /// segments take precedence over the {id} parameter route, so /all and /totals are never
        /// bound as an id.
        /// </summary>
        [HttpGet("all")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<RoamingTariffView>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] RoamingTariffParameters parameters)
        {
            var response = await _tariffService.GetAll(parameters);

            return Ok(response);
        }

        [HttpGet("totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(RoamingTariffTotals))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetRoamingTariffTotals([FromQuery] RoamingTariffParameters parameters)
        {
            // Uses the same parameters type as GetAll, so the list and its totals can be requested
            // with one filter set.
            var totals =
                await _tariffService.GetTotals(parameters);

            return Ok(totals);
        }

        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(RoamingTariffView))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetRoamingTariff(int id)
        {
            var tariff = await _tariffService.Get(id);

            return Ok(tariff);
        }        

        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManageRoamingTariffs)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(RoamingTariffView))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateRoamingTariff([FromBody] UpdateRoamingTariffModel details)
        {
            // GetCurrentUserId() is passed through unchanged, so the service gets it even when it
            // has no value; SecondaryPlanController instead collapses a missing id to 0.
            var tariff =
                await _tariffService.Update(details, GetCurrentUserId());

            return Ok(tariff);
        }

        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManageRoamingTariffs)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(RoamingTariffView))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> AddRoamingTariff([FromBody] AddRoamingTariffModel tariff)
        {
            // Returns whatever the service builds from the added tariff, so the client receives
            // the stored view rather than its own input.
            var newDetails = await _tariffService.Add(tariff, GetCurrentUserId());

            return Ok(newDetails);
        }

        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CanManageRoamingTariffs)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> DeleteRoamingTariff(int id)
        {
            // Unlike Add and Update, no user id is passed on for deletion, and the response
            // carries no body.
            await _tariffService.Delete(id);

            return Ok();
        }
    }
}
