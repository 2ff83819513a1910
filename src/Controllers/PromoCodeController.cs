/*
 * Exposes admin HTTP endpoints for promo code batches, their plan discounts, generated codes and
 * code pools, with two anonymous read endpoints for prefixes and code validation. Each action
 * hands its route and body values to the promo code service and wraps the service result in a 200
 * response. List endpoints fetch the whole collection from the service and page it in memory. Code
 * generation is the only multi-step flow: it generates the codes, reads the batch to build a file
 * name, exports the codes to an Excel workbook, saves the codes and then returns the workbook as a
 * download.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Extensions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.PromoCode;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Exporting.Contracts;
using TorroRex.Services.Services.Contracts;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    /// <summary>
    /// ApiController makes ASP.NET Core reject invalid bound models with an automatic 400 before
    /// the action runs. The class-level session attribute applies the admin session check to every
    /// action, and all routes hang off api/admin/PromoCode.
    /// </summary>
    [ApiController]
    [Route("api/admin/PromoCode")]
    [SessionTokenAuthorize(sessionType: SessionTokenType.Admin)]
    public class PromoCodeController : BaseApiController
    {
        /// <summary>
        /// Resolved from the service provider through an extension method in the constructor rather
        /// than injected directly, and shared by every action.
        /// </summary>
        private readonly IPromoCodeService _promoCodeService;
        /// <summary>
        /// Used only by GenerateCodes to turn the generated codes into workbook bytes.
        /// </summary>
        private readonly IExcelExportService _excelExportService;
        /// <summary>
        /// The Office Open XML spreadsheet MIME type, shared by the Produces attribute and the File
        /// result so the advertised and actual content types match.
        /// </summary>
        private const string XLSX_CONTENT_TYPE = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";

        public PromoCodeController(
            IServiceProvider services,
            IMemoryCache cache)
            : base(services, cache)
        {
            _promoCodeService = services.GetPromoCodeService();
            _excelExportService = services.GetExcelExportService();
        }

        [HttpPost("Batch")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(PromoCodeBatchDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateBatch([FromBody] CreateBatchRequest request)
        {
            // The admin who creates the batch is recorded as its creator.
            var result = await _promoCodeService.CreateBatch(request, HttpContext.GetUserName());
            return Ok(result);
        }

        [HttpGet("Batch/{batchId}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(PromoCodeBatchDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.NotFound, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetBatch(int batchId)
        {
            // The result goes to Ok without a null check, so any not-found outcome has to come
            // from the service call itself.
            var result = await _promoCodeService.GetBatch(batchId);
            return Ok(result);
        }

        [HttpGet("Batches")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(System.Collections.Generic.IEnumerable<PromoCodeBatchDTO>))]
        public async Task<IActionResult> GetAllBatches([FromQuery] int page = 1, [FromQuery] int pageSize = 50)
        {
            // Paging happens in memory after the service returns every batch. For page 3 and
            // pageSize 50, Skip(100) drops the first 100 items and Take(50) returns items 101 to
            // 150. With page 0 the skip count is -50, which LINQ treats as 0, so the first page is
            // returned, and pageSize 0 gives an empty list.
            var model = await _promoCodeService.GetAllBatches();
            return Ok(model.Skip((page - 1) * pageSize).Take(pageSize));
        }

        [HttpGet("Batches/Active")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(System.Collections.Generic.IEnumerable<PromoCodeBatchDTO>))]
        public async Task<IActionResult> GetActiveBatches([FromQuery] int page = 1, [FromQuery] int pageSize = 50)
        {
            // Uses the same in-memory paging as GetAllBatches, applied to the active batches only.
            var model = await _promoCodeService.GetActiveBatches();
            return Ok(model.Skip((page - 1) * pageSize).Take(pageSize));
        }

        [HttpPut("Batch/{batchId}/Status")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.NotFound, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateBatchStatus(int batchId, [FromQuery] bool isActive)
        {
            // isActive comes from the query string, as in PUT Batch/7/Status?isActive=false. If it
            // is left out it binds to false, so the batch is deactivated.
            await _promoCodeService.UpdateBatch(batchId, isActive);
            return Ok();
        }

        [HttpPost("Batch/PlanDiscount")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(PromoCodeBatchPlanDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> AddPlanDiscount([FromBody] AddPlanDiscountRequest request)
        {
            var result = await _promoCodeService.AddPlanDiscount(request);
            return Ok(result);
        }

        [HttpPost("Batch/PlanDiscounts")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(System.Collections.Generic.IEnumerable<PromoCodeBatchPlanDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> AddPlanDiscounts([FromBody] System.Collections.Generic.List<AddPlanDiscountRequest> requests)
        {
            // The whole list goes to the service in one call, and the response carries the
            // service's result for the batch.
            var result = await _promoCodeService.AddPlanDiscounts(requests);
            return Ok(result);
        }

        [HttpGet("Batch/{batchId}/PlanDiscounts")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(System.Collections.Generic.IEnumerable<PromoCodeBatchPlanDTO>))]
        public async Task<IActionResult> GetPlanDiscounts(int batchId)
        {
            var result = await _promoCodeService.GetPlanDiscounts(batchId);
            return Ok(result);
        }

        [HttpDelete("Batch/PlanDiscount/{batchPlanId}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        public async Task<IActionResult> RemovePlanDiscount(int batchPlanId)
        {
            // Shares the Batch/PlanDiscount/{batchPlanId} path with UpdatePlanDiscountStatus, and
            // only the HTTP verb tells the two apart.
            await _promoCodeService.RemovePlanDiscount(batchPlanId);
            return Ok();
        }

        [HttpPut("Batch/PlanDiscount/{batchPlanId}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        public async Task<IActionResult> UpdatePlanDiscountStatus(int batchPlanId, [FromQuery] bool isActive)
        {
            // As with the batch status, a missing isActive query value binds to false.
            await _promoCodeService.UpdatePlanDiscountStatus(batchPlanId, isActive);
            return Ok();
        }

        [HttpPost("Generate")]
        [Produces(XLSX_CONTENT_TYPE)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(FileContentResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GenerateCodes([FromBody] GenerateCodesRequest request)
        {
            // The service result holds both the export rows and the data that SaveGeneratedCodes
            // stores later.
            var result = await _promoCodeService.GenerateCodes(request);
            // The batch is read only for its Prefix and BatchName, which go into the download file
            // name.
            var batch = await _promoCodeService.GetBatch(request.BatchId);

            // The timestamp is UTC. A batch with prefix AB and name Spring gives
            // PromoCodes_AB_Spring_<yyyyMMdd_HHmmss>.xlsx, which keeps repeated exports of one
            // batch from sharing a name.
            string fileName = $"PromoCodes_{batch.Prefix}_{batch.BatchName}_{DateTime.UtcNow:yyyyMMdd_HHmmss}.xlsx";
            string sheetname = "PromoCodes";

            // The workbook is built before the codes are saved. If the export throws,
            // SaveGeneratedCodes is never reached, so no codes are stored unless the file was
            // produced.
            var excelBytes = _excelExportService.ExportV2(sheetname, result.ExportModels);

            // Saving comes after the export and before the response, so a failure here returns an
            // error and the caller never receives a file.
            await _promoCodeService.SaveGeneratedCodes(result);

            // The attachment disposition makes browsers download the workbook under the generated
            // name instead of displaying it.
            this.Response.Headers.Add("Content-Disposition", $"attachment; filename={fileName}");
            return File(excelBytes, XLSX_CONTENT_TYPE, fileName);
        }

        [HttpGet("Prefixes")]
        [AllowAnonymous]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(System.Collections.Generic.List<string>))]
        public IActionResult GetAvailablePrefixes()
        {
            // This is a synchronous call with no request input, and the service's prefix list is
            // returned as is.
            var prefixes = _promoCodeService.GetAvailablePrefixes();
            return Ok(prefixes);
        }

        [HttpGet("Validate")]
        [AllowAnonymous]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(bool))]
        public async Task<IActionResult> ValidateCode(
            [FromQuery] string code,
            [FromQuery] PromoCodeUsageContext context)
        {
            // The code and the usage context both come from the query string, and the bool is
            // wrapped in an object with an IsValid property rather than returned as a bare value.
            var isValid = await _promoCodeService.ValidateCode(code, context);
            return Ok(new { IsValid = isValid });
        }

        [HttpPost("Pool")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(PromoCodePoolDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreatePool([FromBody] CreatePoolRequest request)
        {
            // The creator is always recorded as "System".
            var result = await _promoCodeService.CreatePool(request, "System");
            // The pool returned by the service goes back unchanged.
            return Ok(result);
        }

        [HttpGet("Pool/{poolId}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(PromoCodePoolDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.NotFound, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetPool(int poolId)
        {
            var result = await _promoCodeService.GetPool(poolId);
            // Like GetBatch, the result is returned without a null check.
            return Ok(result);
        }

        [HttpGet("Pools")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(System.Collections.Generic.IEnumerable<PromoCodePoolDTO>))]
        public async Task<IActionResult> GetAllPools([FromQuery] int page = 1, [FromQuery] int pageSize = 50)
        {
            var model = await _promoCodeService.GetAllPools();
            // Uses the same in-memory Skip/Take paging as the batch lists, so with page 1 and
            // pageSize 50 the first 50 pools are returned.
            return Ok(model.Skip((page - 1) * pageSize).Take(pageSize));
        }

        [HttpGet("Pools/Active")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(System.Collections.Generic.IEnumerable<PromoCodePoolDTO>))]
        public async Task<IActionResult> GetActivePools([FromQuery] int page = 1, [FromQuery] int pageSize = 50)
        {
            var model = await _promoCodeService.GetActivePools();
            // Pages the active pools in memory with the same arithmetic.
            return Ok(model.Skip((page - 1) * pageSize).Take(pageSize));
        }

        [HttpPut("Pool/{poolId}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.NotFound, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdatePool(int poolId, [FromBody] UpdatePoolRequest request)
        {
            // The pool id comes from the route and the changes come from the body, so the id in
            // the URL decides which pool is updated.
            await _promoCodeService.UpdatePool(poolId, request);
            return Ok();
        }

        [HttpPost("Pool/Plan")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(PromoCodePoolPlanDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> AddPoolPlan([FromBody] AddPoolPlanRequest request)
        {
            var result = await _promoCodeService.AddPoolPlan(request);
            return Ok(result);
        }

        [HttpPost("Pool/Plans")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(System.Collections.Generic.IEnumerable<PromoCodePoolPlanDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> AddPoolPlans([FromBody] System.Collections.Generic.List<AddPoolPlanRequest> requests)
        {
            // All plan requests go to the service in a single call.
            var result = await _promoCodeService.AddPoolPlans(requests);
            return Ok(result);
        }

        [HttpGet("Pool/{poolId}/Plans")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(System.Collections.Generic.IEnumerable<PromoCodePoolPlanDTO>))]
        public async Task<IActionResult> GetPoolPlans(int poolId)
        {
            var result = await _promoCodeService.GetPoolPlans(poolId);
            return Ok(result);
        }

        [HttpDelete("Pool/Plan/{poolPlanId}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        public async Task<IActionResult> RemovePoolPlan(int poolPlanId)
        {
            // The response is an empty 200 once the service call completes.
            await _promoCodeService.RemovePoolPlan(poolPlanId);
            return Ok();
        }

        [HttpPut("Pool/Plan/{poolPlanId}/Status")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.NotFound, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdatePoolPlanStatus(int poolPlanId, [FromQuery] bool isActive)
        {
            // Unlike the plan discount status route, this one ends in /Status, and a missing
            // isActive again binds to false.
            await _promoCodeService.UpdatePoolPlanStatus(poolPlanId, isActive);
            return Ok();
        }
    }
}
