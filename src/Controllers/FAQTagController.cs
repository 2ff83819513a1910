/*
 * Exposes HTTP endpoints at api/FAQTag to create, read, update, delete, list and total FAQ tags.
 * Each action passes its bound input straight to the FAQ tag service and wraps the service's
 * result in a 200 response. The service is resolved once in the constructor and shared by every
 * action of the controller instance. Reads need the claim named on the class. Create, Update and
 * Delete also carry their own attribute naming ModifyFAQTags.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.FAQTagModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// The [controller] token makes the base route api/FAQTag. The SessionTokenAuthorize here
    /// covers every action, including the read-only ones.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ViewFAQTags)]
    public class FAQTagController : BaseWebController
    {
        /// <summary>
        /// Assigned once in the constructor and read by every action; nothing reassigns it.
        /// </summary>
        private readonly IFAQTagService _faqTagService;

        public FAQTagController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _faqTagService = services.GetFAQTagService();
        }

        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<FAQTagDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] FAQTagParameters parameters)
        {
            // Filtering and paging values arrive in FAQTagParameters, bound from the query string.
            // The service's list response is returned unchanged.
            var response = await _faqTagService.GetAll(parameters);
            return Ok(response);
        }

        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(FAQTagDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            var response = await _faqTagService.Get(id);
            return Ok(response);
        }

        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ModifyFAQTags)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(FAQTagDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] CreateFAQTagRequest req)
        {
            // The response body is the FAQTagDTO the service returns for the new tag, so the
            // caller gets it without a second request.
            var response = await _faqTagService.Create(req);
            return Ok(response);
        }

        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ModifyFAQTags)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            await _faqTagService.Delete(id);

            // Delete, like Update below, returns an empty 200 rather than the affected record.
            return Ok();
        }

        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ModifyFAQTags)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Update([FromBody] UpdateFAQTagRequest req)
        {
            await _faqTagService.Update(req);

            return Ok();
        }

        /// <summary>
        /// The literal totals segment outranks the {id} parameter in attribute routing, so GET
        /// api/FAQTag/totals reaches GetTotals and not Get.
        /// </summary>
        [HttpGet("totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] FAQTagParameters parameters)
        {
            // Uses the same FAQTagParameters as GetAll, so one query string narrows both the list
            // and its totals.
            var response = await _faqTagService.GetTotals(parameters);

            return Ok(response);
        }
    }
}
