/*
 * Returns a popup from the popup service, looked up by a key taken from the route, for the mobile
 * app. The constructor resolves the service once, and the single action rejects an empty key
 * before making any service call.
 */
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.PopUpModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using System;
using System.Net;
using System.Threading.Tasks;


namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/PopUp")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobilePopUpController : BaseAppController
    {
        private readonly IPopUpService _popUpService;


        #region Constructores 
        public MobilePopUpController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _popUpService = services.GetPopUpService();
        }
        #endregion

        #region PopUps Edpoints 
        /// <summary>
        /// Get PopUp by Key
        /// </summary>
        /// <response code="200">Returns PopUpDTO object.</response>
        /// <response code="400">if failed.</response>
        [HttpGet]
        [Route("getPopUpByKey/{key}")]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PopUpDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetByKey(string key)
        {
            // A null or empty key throws RequiredField, so the service is never asked for a popup
            // without a key.
            if (string.IsNullOrEmpty(key))
                throw new KSAException(KSAExceptionCode.General.RequiredField);
            // The key is passed through as received; the service alone decides what a key that
            // matches no popup returns.
            var response = await _popUpService.GetByKey(key);
            return Ok(response);
        }
        #endregion
    }
}
