/*
 * Exposes commitment records over HTTP under api/Commitment, with actions to create, update, list,
 * total, fetch by id and delete. Each action hands its bound input straight to the commitment
 * service and wraps the result in an Ok response. The service is resolved once in the constructor
 * and shared by every action of that controller instance. Create and update stamp the caller's
 * user id onto the body before the service sees it. The reads and the delete pass query or route
 * values through unchanged.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CommitmentModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// Every action here needs an admin session token through this class-level attribute,
    /// including the reads that carry no attribute of their own.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin)]
    public class CommitmentController : BaseWebController
    {
        private readonly ICommitmentService _CommitmentService;
        public CommitmentController(IServiceProvider services, IMemoryCache cache) :
            base(services, cache)
        {
            // The provider and cache go to the base class; this controller keeps only the
            // commitment service it resolves from the provider.
            _CommitmentService = services.GetCommitmentService();
        }

        /// <summary>
        /// create new CommitmentRequest
        /// </summary>
        /// <returns>Commitment</returns>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CommitmentDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateCommitment([FromBody] BaseCommitmentRequest request)
        {
            // Overwrites any UserId the client put in the body, so the owner handed to the service
            // comes from GetCurrentUserId and not from the request payload.
            request.UserId = GetCurrentUserId();
            var response = await _CommitmentService.Create(request);
            return Ok(response);
        }

        /// <summary>
        /// update Commitment
        /// </summary>
        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateCommitment([FromBody] BaseCommitmentRequest request)
        {
            request.UserId = GetCurrentUserId();
            // Whatever the service returns is discarded, and the client gets an empty 200.
            await _CommitmentService.Update(request);
            return Ok();
        }

        /// <summary>
        /// Gets all the Commitments
        /// </summary>
        /// <returns>list of commitment</returns>
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CommitmentGridView>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllCommitments([FromQuery] CommitmentParameters parameters)
        {
            // Paging and filtering values are bound from query-string fields of
            // CommitmentParameters and passed whole to the service.
            var response = await _CommitmentService.GetAll(parameters);
            return Ok(response);
        }

        /// <summary>
        /// Get total  Commitment
        /// </summary>
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] CommitmentParameters parameters)
        {
            // ASP.NET Core routing ranks the literal segment totals above the {id} template, so
            // GET api/Commitment/totals reaches this action rather than Get.
            var response = await _CommitmentService.GetCommitmentTotals(parameters);
            return Ok(response);
        }

        /// <summary>
        /// Delete Commitment By Id
        /// </summary>
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            // Returns an empty 200 once the service call completes, and no deleted record is
            // echoed back.
            await _CommitmentService.Delete(id);
            return Ok();
        }


        /// <summary>
        /// Get Commitment By Id
        /// </summary>
        /// <returns>Commitment</returns>
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CommitmentGridView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            // The response is whatever object the service returns, and the controller does no
            // not-found check of its own.
            var response = await _CommitmentService.Get(id);
            return Ok(response);
        }
    }
}
