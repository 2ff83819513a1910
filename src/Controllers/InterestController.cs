/*
 * Exposes admin HTTP endpoints for interests under api/Interest and splits the work between two
 * collaborators resolved in the constructor. List, details, totals and both spreadsheet exports
 * read straight from the interest repository. Edit, add and delete go through the interest
 * service, and edit and add also pass the current user's id. Every action sits under the
 * class-level InterestsList authorization attribute, and the three writing actions also carry
 * InterestCreateEdit. No exceptions are caught in this class, so repository or service failures
 * propagate out of the actions unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;

using NSwag.Annotations;

using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.ClientModels;
using TorroRex.Entities.API.Models.InterestModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Repositories.Repositories.Contracts;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// Interest Controller.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.InterestsList)]
    public class InterestController : BaseWebController
    {
        /// <summary>
        /// Used only by the writing actions: EditDetails, AddInterest and DeleteInterest.
        /// </summary>
        private readonly IInterestService _interestService;
        /// <summary>
        /// Used only by the reading actions. The grid endpoint and the whole-list spreadsheet
        /// export both call GetGridView, so any change to its filtering affects both.
        /// </summary>
        private readonly IInterestRepository _interestRepository;

        /// <summary>
        /// <see cref="InterestController"/> ctor.
        /// </summary>
        /// <param name="services">The service provider.</param>
        public InterestController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // Both collaborators come from the service provider through extension methods rather
            // than constructor parameters. The cache is only handed on to the base controller.
            _interestService = services.GetInterestService();
            _interestRepository = services.GetInterestRepository();
        }

        /// <summary>
        /// Gets the grid view.
        /// </summary>
        /// <param name="parameters">parameters.</param>
        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(IEnumerable<InterestGridView>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetGridView([FromQuery] InterestParameters parameters)
        {
            // The bound query parameters are passed through unchanged. GetXls differs here because
            // it calls StripPaging on them first.
            var interests = await _interestRepository.GetGridView(parameters);
            return Ok(interests);
        }

        /// <summary>
        /// Gets a Interest by id.
        /// </summary>
        /// <param name="id">Interest id.</param>
        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(InterestDetailsView))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetDetails(int id)
        {
            var details = await _interestRepository.Get(id);
            // The repository entity is converted to InterestDetailsView here rather than in the
            // repository, so FromInterest decides the shape of the response.
            return Ok(InterestDetailsView.FromInterest(details));
        }

        /// <summary>
        /// Edit the details of a Interest.
        /// </summary>
        /// <param name="id">Interest id.</param>
        /// <param name="details">New details data.</param>
        [HttpPut("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.InterestCreateEdit)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(InterestDetailsView))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> EditDetails(int id, [FromBody] InterestDTO details)
        {
            // The service receives the route id, the body and the current user's id, and the view
            // it returns is sent back as-is.
            var interestView = await _interestService.EditDetails(id, details, GetCurrentUserId().Value);
            return Ok(interestView);
        }

        /// <summary>
        /// Add a Interest.
        /// </summary>
        /// <param name="details">New details data.</param>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.InterestCreateEdit)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(InterestDetailsView))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> AddInterest([FromBody] InterestDTO details)
        {
            // Follows the same pattern as EditDetails without a route id. The view of the created
            // interest, as returned by the service, is the response body.
            var interestView = await _interestService.AddInterest(details, GetCurrentUserId().Value);
            return Ok(interestView);
        }

        /// <summary>
        /// Delete an interest.
        /// </summary>
        /// <param name="id">Interest id.</param>
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.InterestCreateEdit)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> DeleteInterest(int id)
        {
            // Deletion answers with an empty 200 rather than the removed record. The id goes
            // straight to the service with no existence check here.
            await _interestService.Delete(id);
            return Ok();
        }

        /// <summary>
        /// Returns the interest totals.
        /// </summary>
        /// <param name="parameters"></param>
        [HttpGet("totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(InterestTotals))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetInterestTotals([FromQuery] InterestParameters parameters)
        {
            // Totals take the same parameter type as the grid, so a client can request figures for
            // exactly the filters it is displaying.
            var result = await _interestRepository.GetInterestTotals(parameters);
            return Ok(result);
        }

        /// <summary>
        /// Returns an <see cref="InterestXlsModel"/>
        /// </summary>
        /// <param name="parameters"></param>
        [HttpGet("xls")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.InterestsList)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Microsoft.AspNetCore.Mvc.FileContentResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetXls([FromQuery] InterestParameters parameters)
        {
            // StripPaging changes the bound parameters before the query runs, so the export uses
            // the same GetGridView query as the grid endpoint but with those changes applied.
            // Moving this call after the query would leave the exported rows unaffected.
            parameters.StripPaging();

            var interests = await _interestRepository.GetGridView(parameters);
            // Select is deferred, so each grid row is wrapped in InterestXlsModel only when ToXls
            // enumerates the sequence.
            return ToXls(interests.Select(i => new InterestXlsModel(i)), "interests");
        }

        /// <summary>
        /// Returns an <see cref="ClientXlsModel"/>
        /// </summary>
        /// <param name="id"></param>
        [HttpGet("xls/{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.InterestsList)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Microsoft.AspNetCore.Mvc.FileContentResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetXlsForInterest(int id)
        {
            // This export covers the clients of one interest, so rows are mapped with
            // ClientXlsModel rather than InterestXlsModel, and there are no query parameters to
            // strip.
            var interestClients = await _interestRepository.GetInterestClients(id);
            return ToXls(interestClients.Select(i => new ClientXlsModel(i)), "interest clients");
        }
    }
}
