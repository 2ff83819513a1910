/*
 * Manages game configurations for admins at api/Gaming. Requests pass through to the benefit game
 * service for grid listing, details, add, update, delete and grid totals. Add and update record
 * who made the change: each reads the current user id from the base controller, throws a
 * UserNotFound KSAException when it is null, and passes the id to the service with the model. The
 * class attribute requires the ViewGaming claim, and the writing actions also name ModifyGaming.
 * Update takes the same BenefitGameDetailsView shape that GetDetails returns, so a client can edit
 * a fetched record and send it back.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.GamingModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ViewGaming)]
    public class GamingController : BaseWebController
    {
        /// <summary>
        /// Resolved from the provider in the constructor and used by every action.
        /// </summary>
        private readonly IBenefitGameService _benefitGameService;

        public GamingController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _benefitGameService = services.GetBenefitGameService();
        }
        
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<BenefitGameGridView>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetGridView([FromQuery] BenefitGameParameters parameters)
        {
            // Grid rows are documented as BenefitGameGridView. This is a lighter shape than the
            // BenefitGameDetailsView returned for a single id.
            var response = await _benefitGameService.GetGridView(parameters);
            return Ok(response);
        }
        
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BenefitGameDetailsView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetDetails(int id)
        {
            var response = await _benefitGameService.GetDetails(id);
            return Ok(response);
        }
        
        [HttpPost]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ModifyGaming)]
        public async Task<IActionResult> AddConfiguration([FromBody] AddGameConfigurationModel details)
        {
            // The id is nullable and is read with .Value below, which would throw
            // InvalidOperationException on null. Checking first turns that case into the
            // UserNotFound code instead.
            if (GetCurrentUserId() == null)
            {
                throw new KSAException(KSAExceptionCode.General.UserNotFound);
            }
            await _benefitGameService.Add(details, GetCurrentUserId().Value);
            return Ok();
        }
        
        [HttpPut]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ModifyGaming)]
        public async Task<IActionResult> UpdateConfiguration([FromBody] BenefitGameDetailsView details)
        {
            // Same guard as in AddConfiguration, so the update never reaches the service without
            // an acting user id.
            if (GetCurrentUserId() == null)
            {
                throw new KSAException(KSAExceptionCode.General.UserNotFound);
            }
            await _benefitGameService.Update(details, GetCurrentUserId().Value);
            return Ok();
        }
        
        [HttpDelete("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ModifyGaming)]
        public async Task<IActionResult> Delete(int id)
        {
            // Unlike add and update, delete passes no user id and replies with an empty 200.
            await _benefitGameService.Delete(id);
            return Ok();
        }
        
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] BenefitGameParameters parameters)
        {
            // Totals come from GetGridTotals with the same BenefitGameParameters as the grid, so
            // one filter applies to both calls.
            var response = await _benefitGameService.GetGridTotals(parameters);
            return Ok(response);
        }
    }
}
