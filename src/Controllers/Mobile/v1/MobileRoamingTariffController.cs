/*
 * Serves the roaming tariff list at GET api/mobile/v1/roamingTariff. Its one action asks the
 * roaming tariff service for all tariffs in the client's language and returns them with 200 OK.
 * The action is marked AllowGuest and AllowReadOnly on top of the class-level MobileApp session
 * attribute, and it reads no client id.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.RoamingTariffModels;
using TorroRex.Entities.API.WebParams.Mobile;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/roamingTariff")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileRoamingTariffController : BaseAppController
    {
        private readonly IRoamingTariffService _tariffService;

        public MobileRoamingTariffController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            _tariffService = services.GetRoamingTariffService();
        }

        /// <summary>
        /// Get Roaming Tariff
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(RoamingTariffDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] MobileRoamingTariffParameters parameters)
        {

            // The client language is the only value passed to the service.
            var tariff = await _tariffService.GetAll(GetClientLanguage());

            return Ok(tariff);
        }

    }
}
