/*
 * Serves eSIM lookups for the logged-in mobile client, and the class-level attribute requires a
 * MobileApp session token. Both actions take an msisdn from the query string, refuse to run when
 * no current client id is available, and pass the number and client id to IEsimInformationService.
 * One returns details for a single eSIM and the other returns the list of SIM numbers as SimDTO
 * items.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.EsimInformation;
using TorroRex.Entities.API.Models.OTOModels.DTO;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Controllers.Mobile.v1
{
    /// <summary>
    /// All routes in this controller sit under this prefix, for example
    /// api/mobile/v1/esimInformation/getEsimInfo.
    /// </summary>
    [Route("api/mobile/v1/esimInformation")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileEsimInformationController : BaseAppController
    {
        private readonly IEsimInformationService _esimInformationService;
        public MobileEsimInformationController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _esimInformationService = services.GetEsimInformationService();
        }

        /// <summary>
        /// Get for Esim Information
        /// <param name="Msisdn"> msisdn (Telephone number)</param>
        /// </summary>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpGet("getEsimInfo")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EsimInformationResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetEsimInformation([FromQuery] string msisdn)
        {
            // The msisdn has no BindRequired, so it arrives as null when the query parameter is
            // omitted, and handling that is left to the service.
            var clientId = GetCurrentClientId();
            if (clientId == null)
                throw new KSAException(KSAExceptionCode.General.TbiIntgFailedCheckHomeAddressCoverage);
            
            // Value is safe here because the null case has already thrown above.
            EsimInformationResponse result = await _esimInformationService.GetEsimInformation(msisdn, clientId.Value);
            return Ok(result);
        }

        /// <summary>
        /// Get All Esim Numbers 
        /// <param name="Msisdn"> msisdn (Telephone number)</param>
        /// </summary>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpGet("getEsimNumbers")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(List<SimDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> EsimManagment([FromQuery] string msisdn)
        {
            var clientId = GetCurrentClientId();
            if (clientId == null)
                throw new KSAException(KSAExceptionCode.General.TbiIntgFailedCheckHomeAddressCoverage);
            // The nullable clientId is passed as it is, although the check above already ensures
            // it has a value.
            List<SimDTO> result = await _esimInformationService.GetAllEsimNumbers(msisdn, clientId);
            return Ok(result);
        }
    }
}
