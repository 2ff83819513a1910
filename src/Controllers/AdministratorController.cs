/*
 * Exposes admin-side endpoints under api/Administrator for listing, totalling, exporting, reading,
 * creating and editing administrator accounts. Grid, totals and export queries go to the user
 * repository with the same AdministratorParameters filter. Detail, add and edit go through the
 * user service. Add and edit also pass the signed-in admin's id from the base controller, so they
 * rely on the session carrying a user id.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Models.UserModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Repositories.Repositories.Contracts;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// Every action needs an admin session with Users_ListAccess. Add and edit carry a second
    /// attribute requiring Users_AddNewAccess.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(sessionTokenType: SessionTokenType.Admin, AdminClaimType.Users_ListAccess)]
    public class AdministratorController : BaseWebController
    {
        private readonly IUserRepository _userRepository;
        private readonly IUserService _userService;
        /// <summary>
        /// Both dependencies are resolved from the service provider through extension methods. The
        /// provider and cache are also handed to BaseWebController, which supplies GetCurrentUserId
        /// and ToXls.
        /// </summary>
        public AdministratorController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _userRepository = services.GetUserRepository();
            _userService = services.GetUserService();
        }

        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(IEnumerable<AdministratorGridView>))]
        public async Task<IActionResult> GetGridView([FromQuery] AdministratorParameters parameters)
        {
            // The query-bound parameters go to the repository unchanged, so any filtering or
            // paging they carry is applied there.
            var result = await _userRepository.GetAdministratorGridView(parameters);

            return Ok(result);
        }

        [HttpGet("totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(AdministratorTotals))]
        public async Task<IActionResult> GetTotals([FromQuery] AdministratorParameters parameters)
        {
            // Uses the same parameter type as the grid, so a client can send one filter to both
            // endpoints and get totals for the rows it lists.
            var result = await _userRepository.GetAdministratorTotals(parameters);

            return Ok(result);
        }

        [HttpPost]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(AdministratorDetailView))]
        [SessionTokenAuthorize(sessionTokenType: SessionTokenType.Admin, AdminClaimType.Users_AddNewAccess)]
        public async Task<IActionResult> AddNew([FromBody] AdministratorDetailView details)
        {
            // .Value throws InvalidOperationException if GetCurrentUserId returns null, so this
            // call depends on the authorize attributes having established a session with a user.
            var result = await _userService.AddAdministrator(details, GetCurrentUserId().Value);

            return Ok(result);
        }

        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(AdministratorDetailView))]
        public async Task<IActionResult> GetDetails(int id)
        {
            // The id comes only from the route; no existence check is made here, so a missing id
            // is handled by whatever the service returns.
            var result = await _userService.GetAdministratorDetails(id);

            return Ok(result);
        }

        [HttpPut("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(AdministratorDetailView))]
        [SessionTokenAuthorize(sessionTokenType: SessionTokenType.Admin, AdminClaimType.Users_AddNewAccess)]
        public async Task<IActionResult> EditDetails(int id, [FromBody] AdministratorDetailView details)
        {
            // The route id and the body are passed separately, so the service receives both even
            // if the body carries its own id.
            var result = await _userService.EditAdministratorDetails(id, details, GetCurrentUserId().Value);

            return Ok(result);
        }

        [HttpGet("xls")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(FileContentResult))]
        public async Task<IActionResult> GetXls([FromQuery] AdministratorParameters parameters)
        {
            // StripPaging changes the bound parameters in place before they are reused for the
            // same grid query that GetGridView runs.
            parameters.StripPaging();

            var administrators = await _userRepository.GetAdministratorGridView(parameters);

            // Each grid row is wrapped in an AdministratorXlsModel, and the projection is handed
            // to the base ToXls helper with "administrators" as the file name.
            return ToXls(administrators.Select(a => new AdministratorXlsModel(a)), "administrators");
        }
    }
}
