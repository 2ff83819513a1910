using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.StoreModels;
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
    /// Every action requires the AccessToStores claim; actions that change stores also require
    /// ChangeAndAddStores.
    /// </summary>
    [Route("api/[controller]")]
    [SessionTokenAuthorize(Type = SessionTokenType.Admin, Claims = new[] { AdminClaimType.AccessToStores })]
    public class StoreController : BaseWebController
    {
        // Resolved from the service provider in the constructor.
        private readonly IStoreService _storeService;

        public StoreController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            _storeService = services.GetStoreService();
        }

        /// <summary>
        /// Get list of stores using parameters
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        [HttpGet]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<StoreGridView>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetGridView([FromQuery] StoreGridParameters parameters)
        {
            // Paging and filtering come from StoreGridParameters in the query string.
            var response = await _storeService.GetStores(parameters);
            return Ok(response);
        }

        /// <summary>
        /// Get list of all stores without parameters
        /// </summary>
        /// <returns></returns>
        [HttpGet("all")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<ExternalStoreModel>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAllStores()
        {
            // Returns every store without paging, typed as ExternalStoreModel rather than the grid
            // view.
            var response = await _storeService.GetAll();
            return Ok(response);
        }

        /// <summary>
        /// Get Store Cities
        /// </summary>
        /// <returns></returns>
        [HttpGet("cities")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<string>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetStoreCities()
        {
            // Returns city names only as strings, for use in filters.
            var response = await _storeService.GetCities();
            return Ok(response);
        }

        /// <summary>
        /// Get Store Regions
        /// </summary>
        /// <returns></returns>
        [HttpGet("regions")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<string>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetStoreRegions()
        {
            // Returns region names only as strings, for use in filters.
            var response = await _storeService.GetRegions();
            return Ok(response);
        }

        /// <summary>
        /// Get Totals of Stores using parameters
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        [HttpGet("totals")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(StoreTotals))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetStoreTotals([FromQuery] StoreGridParameters parameters)
        {
            // Takes the same parameters as the grid, so totals follow the same filters.
            var response = await _storeService.GetStoreTotals(parameters);
            return Ok(response);
        }

        /// <summary>
        /// Get Details of Stores BY Store Id From(param)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(StoreDetailView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetDetails(int id)
        {
            // The route template {id} is also matched by literal segments such as "all" or
            // "cities"; those have their own routes, which take precedence over the parameterised
            // one.
            var response = await _storeService.Get(id);
            return Ok(response);
        }

        /// <summary>
        /// Update Details of Stores such as (store images)
        /// Benefit Store Image
        /// Cover Store Image
        /// ICON Store Image
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPut]
        [SwaggerResponse(HttpStatusCode.OK, typeof(StoreDetailView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(Type = SessionTokenType.Admin, Claims = new[] { AdminClaimType.ChangeAndAddStores })]
        public async Task<IActionResult> EditDetails([FromBody] UpdateStoreRequest request)
        {
            // A session with no user id is refused with the AdminNotFound error used elsewhere.
            var response = await _storeService.EditStoreDetails(request, GetCurrentUserId() ?? throw new KSAException(KSAExceptionCode.General.AdminNotFound));
            return Ok(response);
        }

        /// <summary>
        /// Add new Store
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        [SwaggerResponse(HttpStatusCode.OK, typeof(StoreDetailView))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(Type = SessionTokenType.Admin, Claims = new[] { AdminClaimType.ChangeAndAddStores })]
        public async Task<IActionResult> AddStore([FromBody] AddStoreRequest request)
        {
            // The same user id check as EditDetails; the id is recorded as the creator of the
            // store.
            var response = await _storeService.AddStore(request, GetCurrentUserId() ?? throw new KSAException(KSAExceptionCode.General.AdminNotFound));
            return Ok(response);
        }

        /// <summary>
        /// Delete Store By Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete("{id}")]
        [SessionTokenAuthorize(Type = SessionTokenType.Admin, Claims = new[] { AdminClaimType.ChangeAndAddStores })]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Delete(int id)
        {
            // The service returns nothing, so the client receives an empty 200.
            await _storeService.Delete(id);
            return Ok();
        }

        /// <summary>
        /// Import Stores From Excel File
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        [HttpPost("import")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(Type = SessionTokenType.Admin, Claims = new[] { AdminClaimType.ChangeAndAddStores })]
        public async Task<IActionResult> ImportStore(IFormFile file, string sheetName = "Import file")
        {
            // The check is on the name only, in any case, so a renamed non-spreadsheet is accepted
            // here. A request with no file is refused like a wrong extension.
            if (file == null || !file.FileName.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
            {
                throw new KSAException(KSAExceptionCode.Upload.XlxsFileExtentionError);
            }
            // The nullable user id is passed as-is, so the import itself does not require one. The
            // sheet defaults to "Import file" when the client does not name one.
            await _storeService.ImportStores(file, sheetName, GetCurrentUserId());
            return Ok();
        }
    }
}
