/*
 * Admin endpoints over client accounts under api/Client: a filtered grid view, matching totals, a
 * detail view and sending a change-password email, each a single awaited service call.
 * ChangeNationality stands apart: it is marked AllowAnonymous and runs through the
 * PortalEventKeyAttribute service filter.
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
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.ClientModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ClientsView)]
    public class ClientController : BaseWebController
    {
        private readonly IClientService _clientService;

        public ClientController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // Resolved once per controller instance from the provider passed to the constructor.
            _clientService = services.GetClientService();
        }

        /// <summary>
        /// With no template this answers GET api/Client itself; the grid and GetTotals bind the
        /// same ClientParameters from the query.
        /// </summary>
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<ClientGridView>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetGridView([FromQuery] ClientParameters parameters)
        {
            var result = await _clientService.GetGridView(parameters);
            return Ok(result);
        }

        /// <summary>
        /// Returns ClientTotals rather than the TotalsBase the other controllers use.
        /// </summary>
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ClientTotals))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] ClientParameters parameters)
        {
            var result = await _clientService.GetClientTotals(parameters);
            return Ok(result);
        }

        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ClientDetailView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetDetails(int id)
        {
            var result = await _clientService.GetDetails(id);
            return Ok(result);
        }

        /// <summary>
        /// Replies with an empty 200 once the service call completes; nothing about the email is
        /// returned.
        /// </summary>
        [HttpPost("sendChangePasswordEmail")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> SendChangePasswordEmail([FromBody] ChangePasswordRequest request)
        {
            await _clientService.SendChangePasswordEmail(request);
            return Ok();
        }

        /// <summary>
        /// ServiceFilter resolves PortalEventKeyAttribute from the DI container, so that type must
        /// be registered there for this endpoint to run.
        /// </summary>
        [HttpPost("changeNationality")]
        [AllowAnonymous]
        [ServiceFilter(typeof(PortalEventKeyAttribute))]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ChangeNationalityRequest))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ChangeNationality([FromBody] ChangeNationalityRequest request)
        {
            await _clientService.ChangeNationality(request);
            // The service call's outcome is not returned; success is an empty 200.
            return Ok();
        }
    }
}
