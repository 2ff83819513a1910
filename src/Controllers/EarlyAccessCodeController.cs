/*
 * Serves admin endpoints for early access codes: filtered listing and totals, reading one code,
 * creating one, changing an existing one, and bulk import from an uploaded spreadsheet. Every
 * action forwards its bound input to a code service resolved once in the constructor, and returns
 * either the service result or an empty 200. GetAll and GetTotals take the same query-bound
 * parameter type, so a client can list and count under one filter. Reads use the class-level read
 * claim, while writes and the import add an attribute naming the update claim.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.EarlyAccessCodeModels;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.ReadEarlyAccessCode)]
    public class EarlyAccessCodeController : BaseWebController
    {
        private readonly IEarlyAccessCodeService _codeService;

        public EarlyAccessCodeController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _codeService = services.GetEarlyAccessCodeService();
        }

        /// <summary>
        /// Binds filter fields from the query string into the parameter object and returns whatever
        /// list response the service builds.
        /// </summary>
        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(BaseListResponse<EarlyAccessCodeDTO>))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetAll([FromQuery] EarlyAccessCodeParameters parameters)
        {
            var result = await _codeService.GetAll(parameters);
            return Ok(result);
        }

        /// <summary>
        /// Get totals
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        [HttpGet("totals")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(TotalsBase))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetTotals([FromQuery] EarlyAccessCodeParameters parameters)
        {
            // GET api/EarlyAccessCode/totals lands here and not on Get, because routing gives a
            // literal segment precedence over the {id} parameter segment.
            var result = await _codeService.GetTotals(parameters);
            return Ok(result);
        }

        /// <summary>
        /// Update expiry date
        /// </summary>
        /// <param name="updateModel"></param>
        /// <returns></returns>
        [HttpPut]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.UpdateEarlyAccessCode)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UpdateExpiryDate([FromBody] UpdateEarlyAccessCodeModel updateModel)
        {
            // Only the service call's completion is awaited; no updated record is sent back, so a
            // client must call Get to see the stored values.
            await _codeService.Update(updateModel);
            return Ok();
        }

        /// <summary>
        /// Get one early access code
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("{id}")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(EarlyAccessCodeDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Get(int id)
        {
            var result = await _codeService.Get(id);
            return Ok(result);
        }

        /// <summary>
        /// Add access code
        /// </summary>
        /// <param name="accessCodeModel"></param>
        /// <returns></returns>
        [HttpPost]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.UpdateEarlyAccessCode)]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(EarlyAccessCodeDTO))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Post([FromBody] CreateAccessCodeModel accessCodeModel)
        {
            var result = await _codeService.Add(accessCodeModel);
            return Ok(result);
        }


        /// <summary>
        /// Imports early access codes from an excel sheet.
        /// </summary>
        /// <param name="file">Excel file content</param>
        /// <returns></returns>
        [HttpPost("import")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.Admin, AdminClaimType.UpdateEarlyAccessCode)]
        public async Task<IActionResult> ImportCodes(IFormFile file)
        {
            // The check only compares the end of the file name, case-sensitively under the current
            // culture, so "codes.XLSX" or "codes.xls" are rejected before the service sees the
            // file, while the content itself is left to the service.
            if (!file.FileName.EndsWith(".xlsx"))
            {
                throw new KSAException(KSAExceptionCode.Upload.ExcelFormatMismatch);
            }

            // The uploaded form file is handed over whole; reading its rows and saving the codes
            // happen inside the service.
            await _codeService.ImportCodes(file);
            return Ok();
        }

    }
}
