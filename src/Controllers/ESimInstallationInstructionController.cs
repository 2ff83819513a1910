/*
 * Exposes admin HTTP endpoints for creating, updating, listing, reading and deleting eSIM
 * installation instructions, each passing its input straight to an injected service and wrapping
 * the service's result in a 200 OK. The service is resolved once in the constructor and shared by
 * every action of that controller instance. Reads rely on the class-level authorization naming the
 * read claim, while the three writing actions also carry an attribute naming the update claim.
 * Exceptions raised by the service are not caught here and propagate out of the actions.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ESimInstallationInstructionModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// The [controller] token takes the class name minus the Controller suffix, so routes start at
    /// api/ESimInstallationInstruction; GET and DELETE by id append one segment to it.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ReadESimInstallationInstruction)]
    public class ESimInstallationInstructionController : BaseWebController
    {
        private readonly IESimInstallationInstructionService _eSimInstructionService;

        public ESimInstallationInstructionController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _eSimInstructionService = services.GetESimInstallationInstructionService();
        }

        /// <summary>
        /// Create new ESimInstallationInstruction
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.UpdateESimInstallationInstruction)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ESimInstallationInstructionResponse))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] CreateESimInstallationInstructionRequestDTO request)
        {
            // The caller's id is read from the current request and passed alongside the body so
            // the service knows who made the change; it is nullable and is forwarded as-is.
            int? userId = GetCurrentUserId();
            var result = await _eSimInstructionService.Create(request, userId);
            return Ok(result);
        }

        /// <summary>
        /// Update ESimInstallationInstruction
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.UpdateESimInstallationInstruction)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ESimInstallationInstructionResponse))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Update([FromBody] UpdateESimInstallationInstructionRequestDTO request)
        {
            int? userId = GetCurrentUserId();
            // Same pattern as Create; the route carries no id, so which record is changed is
            // decided by the service from the request body.
            var result = await _eSimInstructionService.Update(request, userId);
            return Ok(result);
        }

        /// <summary>
        /// Get all ESimInstallationInstructions
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<ESimInstallationInstructionResponse>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll()
        {
            var result = await _eSimInstructionService.GetAll();
            return Ok(result);
        }

        /// <summary>
        /// Get ESimInstallationInstructions by id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(ESimInstallationInstructionResponse))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetById(int id)
        {
            var result = await _eSimInstructionService.GetById(id);
            return Ok(result);
        }

        /// <summary>
        /// Delete ESimInstallationInstructions
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.UpdateESimInstallationInstruction)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            // The service returns no value, so the action answers with an empty 200 once the
            // delete completes.
            await _eSimInstructionService.Delete(id);
            return Ok();
        }

    }
}
