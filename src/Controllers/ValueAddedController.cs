/*
 * Offers endpoints to create, update, list, read, delete and total value-added services, and to
 * list their types. The class attribute asks only for an admin session token with no specific
 * claim, and GetValueAdded is marked AllowAnonymous. Create, Update, GetAllValueAddedServices,
 * GetValueAddedTypes and Delete first read the current user id. If it is absent they throw
 * KSAException with InvalidUiid before touching the IValueAddedService. GetValueAdded and
 * GetTotals skip that check, and only Create and Update pass the id on to the service.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Extensions;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ValueAddedInfo;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin)]
    public class ValueAddedController : BaseWebController
    {
        #region Fields

        private readonly IValueAddedService _valueAddedService;

        #endregion

        #region Constructor
        public ValueAddedController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // The value-added service is obtained through GetValueAddedService; it must return an
            // IValueAddedService for this assignment to compile.
            _valueAddedService = services.GetValueAddedService();
        }
        #endregion

        #region Post Services


        [HttpPost]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ValueAddedResponse))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] CreateValueAdded request)
        {
            // The nullable id is checked here so the service below gets a resolved int. A missing
            // id ends the request with KSAException before anything is created.
            var currentUserId = GetCurrentUserId();

            if (!currentUserId.HasValue)
                throw new KSAException(KSAExceptionCode.InvalidUiid);

            var res = await _valueAddedService.Create(request, currentUserId.Value);

            return Ok(res);
        }

        #endregion

        #region Put Services

        [HttpPut]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Microsoft.AspNetCore.Mvc.OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Update([FromBody] UpdateValueAddedRequest request)
        {
            var currentUserId = GetCurrentUserId();

            if (!currentUserId.HasValue)
                throw new KSAException(KSAExceptionCode.InvalidUiid);

            // The client gets an empty 200, because whatever the service's Update yields is not
            // returned.
            await _valueAddedService.Update(request, currentUserId.Value);

            return Ok();
        }
        #endregion


        [HttpGet]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<ValueAddedResponse>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]

        public async Task<IActionResult> GetAllValueAddedServices([FromQuery] ValueAddedParameters parameters)
        {
            // Here the id only gates access: GetAll receives the query filters alone, not the user
            // id.
            var currentUserId = GetCurrentUserId();

            if (!currentUserId.HasValue)
                throw new KSAException(KSAExceptionCode.InvalidUiid);

            var res = await _valueAddedService.GetAll(parameters);
            return Ok(res);
        }

        /// <summary>
        /// Without a source attribute, serviceType is bound from the request values such as the
        /// query string. For example, GET api/ValueAdded/getValueAdded?serviceType= takes an enum
        /// name or number. This action reads no user id.
        /// </summary>
        [HttpGet("getValueAdded")]
        [AllowAnonymous]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ValueAddedResponse))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]

        public async Task<IActionResult> GetValueAdded(ValueAddedType serviceType)
        {
            var res = await _valueAddedService.GetValueAdded(serviceType);
            return Ok(res);
        }

        [HttpGet("GetValueAddedTypes")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ValueAddedType))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]

        public ValueAddedType[] GetValueAddedTypes()
        {
            // The method returns the array directly instead of an IActionResult, so ASP.NET Core
            // serializes it as a 200 response. The call is synchronous and awaits nothing.
            var currentUserId = GetCurrentUserId();

            if (!currentUserId.HasValue)
                throw new KSAException(KSAExceptionCode.InvalidUiid);


            return _valueAddedService.GetTypes();
        }

        #region DELETE Services

        /// <summary>
        /// Unlike the other controllers' deletes, the id is read from the query string, as in
        /// DELETE api/ValueAdded?Id=4. Binding matches the parameter name case-insensitively.
        /// </summary>
        [HttpDelete]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Microsoft.AspNetCore.Mvc.OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete([FromQuery] int Id)
        {
            var currentUserId = GetCurrentUserId();
            if (!currentUserId.HasValue)
                throw new KSAException(KSAExceptionCode.InvalidUiid);

            await _valueAddedService.Delete(Id);
            return Ok();
        }


        /// <summary>
        /// Totals take the same ValueAddedParameters as the list. Like GetValueAdded, this action
        /// runs without a current-user check.
        /// </summary>
        [HttpGet("totals")]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] ValueAddedParameters parameters)
        {
            var res = await _valueAddedService.GetValueAddedTotals(parameters);
            return Ok(res);
        }
        #endregion
    }
}
