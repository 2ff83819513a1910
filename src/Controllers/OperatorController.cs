/*
 * Manages operators for admins: it lists them, returns totals, creates, updates, deletes and looks
 * one up by id, all delegated to the operator service. The class asks for an Admin session token,
 * which create, update and delete repeat at action level. The plain GET is AllowAnonymous and
 * returns operators in the caller's language. The two listing actions call different GetAll
 * overloads, one taking a language and one taking OperatorParameters.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.OperatorModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CountryModels;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.HeroPackageModels;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;

using TorroRex.Services.Base;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// [controller] is replaced by the class name minus its Controller suffix, giving the route
    /// api/Operator.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin)]
    public class OperatorController : BaseAppController
    {
        private readonly IOperatorService _operatorService;

        public OperatorController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // Resolved once from the provider through an extension method and shared by every
            // action.
            _operatorService = services.GetOperatorService();
        }

        [HttpGet]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<OperatorDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll()
        {
            // The language overload of GetAll serves this anonymous listing, so no session is
            // needed to read it.
            var data = await _operatorService.GetAll(GetClientLanguage());

            return Ok(data);
        }

        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CountryDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateOperator([FromBody] OperatorRequest request)
        {
            // The service's result for the new operator is returned as the body.
            var res = await _operatorService.Create(request);
            return Ok(res);
        }

        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateOperator([FromBody] OperatorRequest request)
        {
            // Update returns nothing to the caller beyond an empty 200.
            await _operatorService.Update(request);
            return Ok();
        }

        [HttpGet("GetAllOperators")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<OperatorData>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllOperators([FromQuery] OperatorParameters parameters)
        {
            // Query-bound parameters go to the OperatorParameters overload, which is separate from
            // the language overload used by the anonymous GetAll above.
            var data = await _operatorService.GetAll(parameters);
            return Ok(data);
        }

        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] OperatorParameters parameters)
        {
            // Takes the same OperatorParameters as GetAllOperators, so one query can fetch both a
            // list and its totals.
            var data = await _operatorService.GetOperatorTotals(parameters);
            return Ok(data);
        }

        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            // The action answers with an empty 200 once the delete completes, and any exception
            // from the service is not caught here.
            var data = await _operatorService.Delete(id);
            return Ok();
        }


        /// <summary>
        ///  For get operator by id
        /// </summary>
        /// <param name="id">pass in get id to get single</param>
        /// <returns></returns>
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CountryDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            // Returns the Operator entity exactly as loaded by GetById, with no mapping in this
            // action.
            Operator data = await _operatorService.GetById(id);
            return Ok(data);
        }

    }
}
