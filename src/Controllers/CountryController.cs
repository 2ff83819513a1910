/*
 * Serves country records under api/Country, passing each request to the country service resolved
 * in the constructor and returning the service's result as an Ok response. There are two list
 * routes. The bare GET calls the parameterless GetAll overload with no query input, while GET
 * GetAllCountries binds CountryParameters from the query and calls the overload that takes them.
 * Totals uses the same parameter type, and create and update both accept a CountryRequest body.
 * Unlike the commitment endpoints, no user id is stamped onto that body.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CountryModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// Admin session authorization applies to all actions by default; only GetAll opts out with
    /// AllowAnonymous.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin)]
    public class CountryController : BaseWebController
    {
        private readonly ICountryService _countryService;
        public CountryController(IServiceProvider services, IMemoryCache cache) :
            base(services, cache)
        {
            // The base class receives the provider and cache; only the service is kept here,
            // resolved once per controller instance.
            _countryService = services.GetCountryService();
        }

        /// <summary>
        /// Gets all Countrys
        /// </summary>
        /// <returns>list of Countries</returns>
        [HttpGet]
        [AllowAnonymous]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CountryDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll()
        {
            // No query input is bound here, so the parameterless service overload alone decides
            // what is returned.
            var response = await _countryService.GetAll();
            return Ok(response);
        }


        /// <summary>
        /// create new Country
        /// </summary>
        /// <returns>Country</returns>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CountryDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateCountry([FromBody] CountryRequest request)
        {
            // The body goes to the service unmodified, with no current user id attached before the
            // call.
            var response = await _countryService.Create(request);
            return Ok(response);
        }

        /// <summary>
        /// update Country
        /// </summary>
        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateCountry([FromBody] CountryRequest request)
        {
            // The route carries no id segment, so whatever identifies the country must travel in
            // the body; the service result is not returned to the client.
            await _countryService.Update(request);
            return Ok();
        }


        /// <summary>
        /// Gets all Countraies
        /// </summary>
        /// <returns>list of Countries</returns>
        [HttpGet("GetAllCountries")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CountryDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllCountries([FromQuery] CountryParameters parameters)
        {
            // The literal segment GetAllCountries outranks the {id} template in routing, so this
            // path is not captured by Get.
            var response = await _countryService.GetAll(parameters);
            return Ok(response);
        }


        /// <summary>
        /// Get total  Countrys
        /// </summary>
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] CountryParameters parameters)
        {
            // Totals bind the same CountryParameters as GetAllCountries, so a client can ask the
            // service for totals over the same filter set it used to list.
            var response = await _countryService.GetCountryTotals(parameters);
            return Ok(response);
        }

        /// <summary>
        /// Delete Country By Id
        /// </summary>
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            // Returns an empty 200 once the service call completes; the route id is passed to the
            // service as bound.
            await _countryService.Delete(id);
            return Ok();
        }


        /// <summary>
        /// Get Country By Id
        /// </summary>
        /// <returns>Country</returns>
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CountryDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            // Calls GetById, whereas the commitment service is reached through Get; no not-found
            // handling happens in this action.
            var response = await _countryService.GetById(id);
            return Ok(response);
        }
    }
}
