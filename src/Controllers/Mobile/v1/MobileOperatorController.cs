using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.OperatorModels;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using System;
using System.Net;
using System.Threading.Tasks;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Base;

namespace TorroRex.API.Controllers.Mobile.v1
{
    /// <summary>
    /// Unlike the plan and pop-up controllers, this class carries no SessionTokenAuthorize
    /// attribute, so its endpoints do not inherit a mobile-app session requirement.
    /// </summary>
    [Route("api/mobile/v1/operator")]
    public class MobileOperatorController : BaseAppController
    {
        private readonly IOperatorService _operatorService;

        #region Constructors 
        public MobileOperatorController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // The service is resolved once per controller instance and reused for every call this
            // controller handles.
            _operatorService = services.GetOperatorService();
        }
        #endregion

        #region Operator Endpoints 
        /// <summary>
        /// Get the Operator details.
        /// </summary>
        /// <remarks>
        /// Returns all operator id, name, type, infoUrl, shortcode, default price
        /// </remarks>
        /// <response code="200">Returns a a list of Operator object.</response>
        /// <response code="400">Failed with ErrorCode :
        ///     10008 - Invalid Client Phone.
        ///     10031 - Invalid Operator
        /// </response>
        [HttpGet]
        [Route("all")]
        [AllowAnonymous]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<OperatorDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll()
        {
            // The operator list is the same for every caller; only the response language varies,
            // taken from the client's language.
            var response = await _operatorService.GetAll(GetClientLanguage());
            return Ok(response);
        }
        #endregion

    }
}
