/*
 * Lists all recharge denominations for mobile clients under api/mobile/v1/rechargeDenomination by
 * passing the client language to IRechargeDenominationService and returning its BaseListResponse
 * unchanged.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Constants;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.RechargeDenominationModels.DTO;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/rechargeDenomination")]
    [SessionTokenAuthorize()]
    public class MobileRechargeDenominationController : BaseAppController
    {
        private readonly IRechargeDenominationService _rechargeDenominationService;

        public MobileRechargeDenominationController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _rechargeDenominationService = services.GetRechargeDenominationService();
        }

        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<RechargeDenominationMobileDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [AllowGuest()]
        [AllowReadOnly()]
        [HttpGet]
        public async Task<ActionResult<BaseListResponse<RechargeDenominationMobileDTO>>> GetAll()
        {
            var response = await _rechargeDenominationService.GetAll(GetClientLanguage());
            // The service result is wrapped in Ok without any change, which gives a 200 carrying
            // the denomination list.
            return Ok(response);
        }
    }
}
