/*
 * Manages carousel entries for the admin API under api/Carousel: filtered listing and totals,
 * detail lookup, add, edit and delete. Two lookup endpoints return the carousel types and the
 * objects an entry of a given type can reference. Each action awaits one carousel-service call,
 * except the types list, which the service returns synchronously. Update and add return the
 * resulting details rather than an empty body. Detail lookup by id carries the edit-claim
 * attribute although it only reads.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CarouselModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CarouselView)]
    public class CarouselController : BaseWebController
    {
        /// <summary>
        /// The service is set once in the constructor and used by every action.
        /// </summary>
        private readonly ICarouselEntityService _carouselEntityService;

        public CarouselController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _carouselEntityService = services.GetCarouselEntityService();
        }

        /// <summary>
        /// The literal all segment outranks {id}, so GET api/Carousel/all lands here.
        /// </summary>
        [HttpGet("all")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CarouselListViewEntity>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetCarouselEntities([FromQuery] CarouselParameters parameters)
        {
            var result = await _carouselEntityService.GetAll(parameters);
            return Ok(result);
        }

        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CarouselEdit)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CarouselEntityDetailsView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> EditCarouselEntity([FromBody] CarouselEntityEdit details)
        {
            // Unlike the other controllers' updates, this returns the updated details view instead
            // of an empty 200.
            var result = await _carouselEntityService.Update(details,GetCurrentUserId());
            return Ok(result);
        }

        /// <summary>
        /// Though a read, this carries the edit-claim attribute like the write endpoints, not only
        /// the class-level view claim.
        /// </summary>
        [HttpGet("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CarouselEdit)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CarouselEntityDetailsView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetEntityDetails(int id)
        {
            var result = await _carouselEntityService.Get(id);
            return Ok(result);
        }

        [HttpDelete("{id}")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CarouselEdit)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> DeleteCarouselEntity(int id)
        {
            // Delete passes no user id, while Update and AddCarousel do.
            await _carouselEntityService.Delete(id);
            return Ok();
        }

        /// <summary>
        /// Restates the class-level view claim on the action itself.
        /// </summary>
        [HttpGet("totals")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CarouselView)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] CarouselParameters parameters)
        {
            var result = await _carouselEntityService.GetCarouselTotals(parameters);
            return Ok(result);
        }

        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CarouselEdit)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CarouselEntityDetailsView>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> AddEntity([FromBody] AddCarouselRequestDTO details)
        {
            // The documented success type is a list of details views rather than a single entry.
            var result = await _carouselEntityService.AddCarousel(details,GetCurrentUserId());
            return Ok(result);
        }

        [HttpGet("referencedObjects")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CarouselView)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<ReferencedObjectDto>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetReferencedObjects([FromQuery] CarouselType type)
        {
            // CarouselType binds from the query string by enum name or numeric value, and the
            // service is asked for objects matching that type.
            var result = await _carouselEntityService.GetReferencedObjects(type);
            return Ok(result);
        }

        [HttpGet("types")]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.CarouselView)]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CarouselTypeDto>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public IActionResult GetCarouselTypes()
        {
            // GetTypes is called synchronously, so this action returns IActionResult directly with
            // no await.
            return Ok(_carouselEntityService.GetTypes());
        }
    }
}
