/*
 * Serves admin endpoints for a tag grid, single-tag details, creating and editing tags, bulk
 * reordering, totals and deletion. Every action awaits one ITagService call and returns the result
 * with 200 OK. Only GetDetails reshapes that result itself, through TagDetailsView.FromTag. The
 * class-level check requires the TagGetDetails claim, and each writing action also carries
 * ConfigurationsEditor. Writing actions pass the current user's id to the service as the nullable
 * that GetCurrentUserId returns, without unwrapping it.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Newtonsoft.Json;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Extensions;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.TagGroup;
using TorroRex.Entities.API.Models.TagModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// Routes resolve to api/Tag. PUT api/Tag reaches EditTagsPositions, while PUT api/Tag/7
    /// reaches EditDetails with id 7, so only the {id} segment tells the two PUT actions apart.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.TagGetDetails)]
    public class TagController : BaseWebController
    {
        #region Fields

        private readonly ITagService _tagService;

        #endregion

        #region Constructor
        public TagController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _tagService = services.GetTagService();
        }
        #endregion
        #region GetServices

        [HttpGet]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(System.Collections.Generic.IEnumerable<TagGridView>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetGridView([FromQuery] TagParameters parameters)
        {

            var res = await _tagService.GetGridView(parameters);
            return Ok(res);
        }
        [HttpGet("{id}")]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TagDetailsView))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetDetails(int id)
        {
            // The service returns a tag, which FromTag maps to the view model before
            // serialization. The create and edit actions return the service's result without such
            // a mapping.
            var tag = await _tagService.Get(id);
            return Ok(TagDetailsView.FromTag(tag));
        }
        #endregion

        #region Post Services


        [HttpPost]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TagDetailsView))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ConfigurationsEditor)]
        public async Task<IActionResult> AddTag([FromBody] TagDTO details)
        {
            // The nullable user id goes to the service as is, so a request with no resolved user
            // still reaches AddTag rather than failing here.
            var tag = await _tagService.AddTag(details, GetCurrentUserId());
            return Ok(tag);
        }


        [HttpPut("{id}")]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TagDetailsView))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ConfigurationsEditor)]
        public async Task<IActionResult> EditDetails(int id, [FromBody] TagDTO details)
        {
            var tag = await _tagService.EditDetails(id, details, GetCurrentUserId());

            return Ok(tag);
        }

        [HttpPut]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(System.Collections.Generic.IEnumerable<TagDetailsView>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ConfigurationsEditor)]
        public async Task<IActionResult> EditTagsPositions([FromBody] System.Collections.Generic.IEnumerable<TagOrderDTO> details)
        {
            // All submitted TagOrderDTO entries go to the service in a single UpdateOrder call,
            // and its result is returned as the list of tags.
            var tags = await _tagService.UpdateOrder(details, GetCurrentUserId());

            return Ok(tags);
        }


        /// <summary>
        /// This action is declared after the {id} GET, but the literal totals segment outranks that
        /// template, so GET api/Tag/totals still lands here.
        /// </summary>
        [HttpGet("totals")]

        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(System.Collections.Generic.IEnumerable<TagTotals>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTagTotals([FromQuery] TagParameters parameters)
        {
            var res = await _tagService.GetTagTotals(parameters);
            return Ok(res);
        }
        #endregion

        #region DELETE Services



        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ConfigurationsEditor)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Microsoft.AspNetCore.Mvc.OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            // The response is an empty 200 after the awaited delete. An exception thrown by the
            // service skips the Ok.
            await _tagService.Delete(id);
            return Ok();
        }

        #endregion
    }
}
