/*
 * Provides the hero package admin endpoints at api/HeroPackage: create, update, list, totals,
 * fetch by id and delete. Each action delegates to the hero package service resolved in the
 * constructor. Its SessionTokenAuthorize attributes name only the Admin token type and no claim,
 * both on the class and again on each writing action. Update and Delete return a bare Task instead
 * of IActionResult. ASP.NET Core then sends an empty 200 once the service call finishes without
 * throwing.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.HeroPackageModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin)]
    public class HeroPackageController : BaseWebController
    {
        /// <summary>
        /// Assigned once in the constructor and shared by every action.
        /// </summary>
        private readonly IHeroPackageService _heroPackageService;

        public HeroPackageController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _heroPackageService = services.GetHeroPackageService();
        }

        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(HeroPackageDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Create([FromBody] CreateHeroPackageRequest request)
        {
            var heroPackage = await _heroPackageService.Create(request);
            // The created package is returned as the body, so the caller can read it without a
            // second request.
            return Ok(heroPackage);
        }

        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task Update([FromBody] UpdateHeroPackageRequest request)
        {
            // No body is written. The completed task yields the default empty 200, which is
            // documented with typeof(void).
            await _heroPackageService.Update(request);
        }
        
        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<HeroPackageDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] HeroPackageViewParameters parameters)
        {
            // List and totals share HeroPackageViewParameters bound from the query string, so one
            // filter drives both.
            var result = await _heroPackageService.GetAll(parameters);
            return Ok(result);
        }
        
        /// <summary>
        /// The literal totals route is chosen over the {id} template, so GET api/HeroPackage/totals
        /// never reaches Get.
        /// </summary>
        [HttpGet("totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] HeroPackageViewParameters parameters)
        {
            var result = await _heroPackageService.GetTotals(parameters);
            return Ok(result);
        }

        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(HeroPackageDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            var heroPackage = await _heroPackageService.Get(id);
            return Ok(heroPackage);
        }

        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(void))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task Delete(int id)
        {
            // Like Update, this returns nothing explicitly; a completed call ends in an empty 200.
            await _heroPackageService.Delete(id);
        }
    }
}
