/*
 * Serves the mobile app's e-contract endpoints under api/mobile/v1/econtract, and the class-level
 * attribute requires a MobileApp session token. Every action reads the current client id and
 * language from the base controller and passes the work to IEContractService. A client first saves
 * a draft from form data, then generates the contract PDF for an order, reads the contract back,
 * and can download the stored bytes by contract id. Generating runs GeneratePdf and then
 * GetContract, so the response already reflects the newly generated document.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.EContractModels;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System.IO;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/econtract")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileEContractController : BaseAppController
    {
        /// <summary>
        /// Resolved once in the constructor and shared by all actions of this request's controller
        /// instance.
        /// </summary>
        private readonly IEContractService _eContractService;

        public MobileEContractController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _eContractService = services.GetEContractService();
        }


        /// <summary>
        /// To save data top up data in database as a draft.
        /// </summary>
        /// <param name="request">EContract data.</param>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpPost("draft")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EContractDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> FormDraft([FromBody] FormEContractRequest request)
        {
            int? clientId = GetCurrentClientId();
            ServiceLanguage language = GetClientLanguage();
            // Only this action checks for a missing client id; it throws before the service is
            // called, so no draft is ever saved without a client.
            if (clientId == null)
                throw new KSAException(KSAExceptionCode.Client.ThisAccountIsNotAuthorizedForActivation);

            EContractDTO response = await _eContractService.FormEContract(clientId.Value, language, request);
            return Ok(response);
        }


        /// <summary>
        /// Get ts and cs.
        /// </summary>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpGet("contract")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EContractDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetContract([FromQuery,BindRequired] int orderId)
        {
            // The client id is passed as a nullable value, and any ownership or null check is left
            // to the service.
            var response = await _eContractService.GetContract(orderId, GetCurrentClientId(), GetClientLanguage());
            return Ok(response);
        }

        /// <summary>
        /// Generate contract.
        /// </summary>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpPost("contract")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EContractDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GenerateContract([FromQuery, BindRequired] int orderId)
        {
            // GeneratePdf is awaited first so that the following GetContract reads the generated
            // contract; swapping the two calls would return the state from before generation.
            await _eContractService.GeneratePdf(orderId, GetCurrentClientId(), GetClientLanguage());
            var response = await _eContractService.GetContract(orderId, GetCurrentClientId(), GetClientLanguage());
            return Ok(response);
        }


        [HttpGet("downloadContract")]
        public async Task<IActionResult> DownloadContract([FromQuery, BindRequired] string contractId)
        {
            // The service returns the contract as a byte array, which is wrapped in a stream for
            // the file result.
            var contract = await _eContractService.DownloadContract(contractId, GetCurrentClientId(), GetClientLanguage());
            var stream = new MemoryStream(contract);
            var fileType = "APPLICATION/octet-stream";
            // The download name is the contract id plus a .pdf suffix, so id "42" becomes
            // "42.pdf"; the generic octet-stream type makes clients treat it as a download.
            var fileName = contractId + ".pdf";
            return File(stream, fileType, fileName);
        }
    }
}
