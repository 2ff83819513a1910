/*
 * Returns the store list for the mobile app at GET api/mobile/v1/store, and is marked for guests
 * and read-only sessions. The query parameters and client language go to the store service, and
 * its list response is returned with 200 OK.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.StoreModels.Mobile;
using TorroRex.Entities.API.WebParams.Mobile;
using TorroRex.Entities.API.WebParams.Store;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/store")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileStoreController : BaseAppController
    {
        private readonly IStoreService _storeService;
        public MobileStoreController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            _storeService = services.GetStoreService();
        }

        /// <summary>
        /// Get Stores
        /// </summary>
        [HttpGet]
        [AllowGuest]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<StoreMobileModel>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(Entities.API.Base.ErrorResponseModelDTO))]
        public async Task<IActionResult> GetStores([FromQuery] MobileStoreParameters parameters)
        {
            // A page size of exactly 25 is replaced by 400, and any other value passes through
            // unchanged: 25 becomes 400, while 20 or 50 stay as sent. The parameters object is
            // changed in place, so the service sees the new size.
            if (parameters.PerPage == 25)
                parameters.PerPage = 400;
            
            var stores = await _storeService.GetStoreMobileView(parameters, GetClientLanguage());

            return Ok(stores);
        }
    }
}
