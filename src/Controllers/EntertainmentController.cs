/*
 * Provides admin endpoints to create, update, list, count, delete and fetch entertainment entries,
 * passing each request to an entertainment service resolved once in the constructor. Create and
 * update stamp the caller's id onto the request object itself before the call, so the service
 * receives the user inside the body model rather than as a separate argument. Authorization here
 * names only the admin session type with no claim, both on the class and on each writing action.
 * List and totals share one query-bound parameter type, so the same filter can drive both.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// Routes resolve to api/Entertainment, and GET api/Entertainment/totals is matched by
    /// GetTotals ahead of Get because literal segments win over the {id} parameter.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin)]
    public class EntertainmentController : BaseWebController
    {
        private readonly IEntertainmentService _entertainmentService;

        public EntertainmentController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _entertainmentService = services.GetEntertainmentService();
        }


        #region Admin

        /// <summary>
        /// Create Entertainment
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<EntertainmentDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateEntertainment([FromBody] EntertainmentRequest request)
        {
            // Assigning after model binding overwrites any UserId a client placed in the JSON
            // body, so the service sees the value GetCurrentUserId returns rather than the body's.
            request.UserId= GetCurrentUserId();
            var result = await _entertainmentService.Create(request);
            return Ok(result);
        }

        /// <summary>
        /// Update Entertainment
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateEntertainment([FromBody] EntertainmentRequest request)
        {
            request.UserId = GetCurrentUserId();
            // Create and Update bind the same request type; the update sends nothing back, only an
            // empty 200 once the service finishes.
            await _entertainmentService.Update(request);
            return Ok();
        }

        /// <summary>
        /// Get all Entertainments
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<EntertainmentDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllEntertainments([FromQuery] EntertainmentParameters parameters)
        {
            var result = await _entertainmentService.GetAll(parameters);
            return Ok(result);
        }

        /// <summary>
        /// Get totals
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        [HttpGet("totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] EntertainmentParameters parameters)
        {
            var result = await _entertainmentService.GetTotals(parameters);
            return Ok(result);
        }

        /// <summary>
        /// Delete Enternatiment
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            // Any validation of the id is left to the service; this action performs none and
            // returns an empty 200 once the call completes.
            await _entertainmentService.Delete(id);
            return Ok();
        }

        /// <summary>
        /// Get one entertainment by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(EntertainmentDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            // As with Delete, the id comes from the route segment and is bound as an int.
            var result = await _entertainmentService.Get(id);
            return Ok(result);
        }

        #endregion

    }
}
