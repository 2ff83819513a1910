/*
 * Gives admin sessions create, read, update, delete and totals endpoints for shared benefits, each
 * passing its request to the shared benefits service. All actions except GetTotals first read the
 * current user id and throw AdminNotFound when it is missing. Create and Update then pass that id
 * to the service, while GetAll, Get and Delete only check that it is there. GetTotals relies on
 * the class attribute alone.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.BenefitsSharing;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// No claims are listed, so any admin session type passes the class-level check.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(Type = SessionTokenType.Admin)]
    public class SharedBenefitsController : BaseWebController
    {
        /// <summary>
        /// Set once in the constructor and used by all actions.
        /// </summary>
        private readonly ISharedBenefitsService _sharedBenefitsService;

        public SharedBenefitsController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            // Resolved through an extension method on the service provider.
            _sharedBenefitsService = services.GetSharedBenefitsService();
        }

        /// <summary>
        /// Create Benefit Sharing For Admin
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SharedBenefitResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] SharedBenefitRequest request)
        {
            // The base controller gives a nullable id taken from the session.
            var authUserId = GetCurrentUserId();
            // A missing id stops the request before the service is called.
            if (!authUserId.HasValue) { throw new KSAException(KSAExceptionCode.General.AdminNotFound); }


            // The admin's id goes to the service along with the request.
            var response = await _sharedBenefitsService.Create(request, authUserId.Value);
            return Ok(response);
        }

        /// <summary>
        /// Update Benefit Sharing For Admin
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPut]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Update([FromBody] UpdateSharedBenefitRequest request)
        {
            var authUserId = GetCurrentUserId();
            // The same guard as Create, so a session without a user id changes nothing.
            if (!authUserId.HasValue) { throw new KSAException(KSAExceptionCode.General.AdminNotFound); }

            // The update also gets the acting admin's id.
            await _sharedBenefitsService.Update(request, authUserId.Value);
            return Ok();
        }

        /// <summary>
        /// Get Benefit Sharing For Admin
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<SharedBenefitResponse>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] SharedBenefitsParameters parameters)
        {
            // The id is checked but not used; the list does not depend on who asks.
            if (!GetCurrentUserId().HasValue) { throw new KSAException(KSAExceptionCode.General.AdminNotFound); }

            var response = await _sharedBenefitsService.GetAll(parameters);
            return Ok(response);
        }

        /// <summary>
        /// Get Benefit Sharing By Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(SharedBenefitResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            // Guard only; GetById receives just the route id.
            if (!GetCurrentUserId().HasValue) { throw new KSAException(KSAExceptionCode.General.AdminNotFound); }

            var response = await _sharedBenefitsService.GetById(id);
            return Ok(response);
        }

        /// <summary>
        /// Delete Benefit Sharing For Admin
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int Id)
        {
            // The parameter is named Id while the route says {id}; ASP.NET Core matches these
            // names without regard to case.
            if (!GetCurrentUserId().HasValue) { throw new KSAException(KSAExceptionCode.General.AdminNotFound); }

            await _sharedBenefitsService.Delete(Id);
            return Ok();
        }


        /// <summary>
        /// Get Totals For Benefit Sharing using parameters
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] SharedBenefitsParameters parameters)
        {
            // Unlike the other actions, there is no user id guard here; only the class attribute
            // applies.
            var response = await _sharedBenefitsService.GetSharedBenefitsTotals(parameters);
            return Ok(response);
        }

    }
}
