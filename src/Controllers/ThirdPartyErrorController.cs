/*
 * Provides admin endpoints to read, list, total, create, update and delete third-party error
 * records. Each action makes one awaited call on the IThirdPartyErrorService resolved at
 * construction and answers 200 OK. Reads and Create return a body, while Update and Delete return
 * an empty one. The class attribute requires the ListErrorsMenu claim. The three writing actions
 * also carry AddThirdPartyErrorMenu and pass the nullable current user id to the service.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Extensions;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ThirdPartyErrorModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ListErrorsMenu)]
    public class ThirdPartyErrorController : BaseWebController
    {
        #region Fields

        private readonly IThirdPartyErrorService _errorService;

        #endregion

        #region Constructor
        public ThirdPartyErrorController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _errorService = services.GetThirdPartyErrorService();
        }
        #endregion

        #region GetServices

        /// <summary>
        /// Serves GET api/ThirdPartyError/{id}. The literal routes all and totals further down
        /// outrank this template, so those words are not taken as an id.
        /// </summary>
        [HttpGet("{id}")]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ThirdPartyErrorDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            var thirdPartyErrorDTO = await _errorService.Get(id);
            return Ok(thirdPartyErrorDTO);
        }
        #endregion

        #region Post Services


        [HttpPost]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ThirdPartyErrorDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.AddThirdPartyErrorMenu)]
        public async Task<IActionResult> Create([FromBody] CreateThirdPartyErrorRequest request)
        {
            // The created record is returned in the response. Update and Delete, by contrast,
            // answer with no body.
            var thirdPartyErrorDTO = await _errorService.Create(request, GetCurrentUserId());

            return Ok(thirdPartyErrorDTO);
        }

        #endregion

        #region DELETE Services



        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.AddThirdPartyErrorMenu)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Microsoft.AspNetCore.Mvc.OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            // An empty 200 follows the awaited delete. An exception from the service propagates
            // instead.
            await _errorService.Delete(id);

            return Ok();
        }

        #endregion

        #region Put Services


        [HttpPut]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Microsoft.AspNetCore.Mvc.OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.AddThirdPartyErrorMenu)]

        public async Task<IActionResult> Update([FromBody] UpdateThirdPartyErrorRequest request)
        {
            // The nullable user id goes to the service unwrapped. The client receives an empty
            // 200, so a caller that needs the changed record must read it again through Get.
            await _errorService.Update(request, GetCurrentUserId());

            return Ok();
        }
        #endregion


        #region GetService
        /// <summary>
        /// The list lives at api/ThirdPartyError/all rather than at the bare controller route,
        /// which has no GET action in this class.
        /// </summary>
        [HttpGet("all")]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<ThirdPartyErrorDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]

        public async Task<IActionResult> GetAll([FromQuery] ThirdPartyErrorParameters parameters)
        {
            var thirdPartyError = await _errorService.GetAll(parameters);

            return Ok(thirdPartyError);
        }

        [HttpGet("totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] ThirdPartyErrorParameters parameters)
        {
            // This takes the same ThirdPartyErrorParameters as GetAll, so totals can be asked for
            // with the same query-string filter as the list.
            var res = await _errorService.GetTotals(parameters);
            return Ok(res);
        }

        #endregion
    }
}
