/*
 * Exposes admin endpoints over FAQ entries: create, update, filtered list and totals, fetch one,
 * and delete, each delegating to an FAQ service resolved once in the constructor. Unlike the
 * create and read actions, Update and Delete return a bare Task instead of an IActionResult, which
 * ASP.NET Core answers with an empty 200 when the task completes. Reads rely on the class-level
 * read claim, while actions that change data add an attribute naming the update claim.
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
using TorroRex.Entities.API.Models.FAQModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// The route resolves to api/FAQ; GET api/FAQ/totals reaches GetTotals rather than Get because
    /// the literal segment takes precedence over {id}.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ReadFAQ)]
    public class FAQController : BaseWebController
    {
        private readonly IFAQService _faqService;

        public FAQController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _faqService = services.GetFAQService();
        }

        /// <summary>
        /// Create FAQ
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.UpdateFAQ)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(FAQDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] CreateFAQRequest request)
        {
            // No current user id is taken here; the service receives only the request body.
            var result = await _faqService.Create(request);
            return Ok(result);
        }

        /// <summary>
        /// Update FAQ
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.UpdateFAQ)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task Update([FromBody] UpdateFAQRequest request)
        {
            // With no value to return, the awaited service call is the whole action; an exception
            // from it propagates instead of producing the 200.
            await _faqService.Update(request);
        }

        /// <summary>
        /// Get all FAQ
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<FAQView>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] FAQViewParameters parameters)
        {
            // List and totals bind the same FAQViewParameters type, so one filter set can be sent
            // to both.
            var result = await _faqService.GetAll(parameters);
            return Ok(result);
        }

        [HttpGet("totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] FAQViewParameters parameters)
        {
            var result = await _faqService.GetTotals(parameters);
            return Ok(result);
        }


        /// <summary>
        /// Get FAQ 
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(FAQDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            var result = await _faqService.Get(id);
            return Ok(result);
        }

        /// <summary>
        /// Delete FAQ
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.UpdateFAQ)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task Delete(int id)
        {
            // The id is bound from the route segment; any handling of an unknown id happens inside
            // the service.
            await _faqService.Delete(id);
        }
    }
}
