/*
 * Returns the nationality list for the mobile app, filtered by MobileNationalityParameters and
 * shaped by the client's language, by delegating to the INationalityService resolved in the
 * constructor.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.NationalityModels;
using TorroRex.Entities.API.WebParams.Mobile;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/nationalities")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileNationalityController : BaseAppController
    {
        private readonly INationalityService _nationalityService;

        public MobileNationalityController(IServiceProvider services, IMemoryCache cache) : base(services, cache) 
        {
            _nationalityService = services.GetNationalityService();
        }

        [HttpGet]
        [AllowAnonymous]
        [AllowReadOnly]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<NationalityDTO>))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] MobileNationalityParameters parameters)
        {
            // The action is marked both AllowAnonymous and AllowReadOnly, and the service gets
            // only the query parameters and the language, no client id, so the result does not
            // vary by caller beyond language.
            var res = await _nationalityService.GetAll(parameters, GetClientLanguage());
            return Ok(res);
        }
    }
}
