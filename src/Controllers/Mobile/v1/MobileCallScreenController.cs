/*
 * Serves mobile call-screening requests: reading a number's blocking status, blacklist and blocked
 * countries, listing countries, and changing screening, country blocks and blocked numbers. Each
 * action reads the caller's id or language through GetCurrentClientId and GetClientLanguage as
 * needed. It forwards them with body or query values to the call-screen service and returns the
 * service result as a 200 response. The service is resolved once in the constructor, and the
 * actions share no other state. The read actions carry AllowGuest and AllowReadOnly, while every
 * POST action carries neither.
 */
using System.Net;
using TorroRex.API.Attributes;
using NSwag.Annotations;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Base;
using TorroRex.Entities.API.Models.CountryModels;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using System;
using System.Threading.Tasks;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.API.Models.CallScreenOptionDto;
using TorroRex.Entities.API.Models.CallScreen;
using TorroRex.Entities.API.Models.HuaweiModels;
using TorroRex.Entities.Database.Models.CallScreenServices;

namespace TorroRex.API.Controllers.Mobile.v1
{
    /// <summary>
    /// Each action's route is appended to this prefix, and the class-level SessionTokenAuthorize
    /// applies to every action alongside its own attributes.
    /// </summary>
    [Route("api/mobile/v1/client/CallScreen")]
    [SessionTokenAuthorize]
    public class MobileCallScreenController : BaseAppController
    {
        #region Local Properties

        /// <summary>
        /// Assigned only in the constructor and used by every action.
        /// </summary>
        private readonly ICallScreenService _CallScreenService;
        #endregion

        #region Constructor

        /// <summary>
        /// Both arguments go unchanged to BaseAppController.
        /// </summary>
        public MobileCallScreenController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            // The service comes from an extension method on the provider rather than from a
            // constructor parameter of the interface type.
            _CallScreenService = services.GetCallScreenService();
        }
        #endregion

        #region Methods



        /// <summary>
        /// Get All AutoBlockingDetails
        /// </summary>
        [HttpGet("GetBlockingStatus")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<CallScreenOptionDto>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [AllowGuest]
        [AllowReadOnly]
        public async Task<IActionResult> GetBlockingStatus(string msisdn)
        {
            // msisdn is bound from the query string and forwarded as given. The client id is
            // passed as a nullable value here, not coalesced to 0 as in BlockNumber. The argument
            // order is client id, language, msisdn.
            BaseListResponse<CallScreenOptionDto> result = await _CallScreenService.GetBlockingStatus(GetCurrentClientId(), GetClientLanguage(), msisdn);
            return Ok(result);
        }

        /// <summary>
        /// Get All blackLists
        /// </summary>
        [HttpGet("GetBlacklist")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<BlackListDto>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [AllowGuest]
        [AllowReadOnly]
        public async Task<IActionResult> GetBlacklist(string msisdn)
        {
            // Only the client id and msisdn are passed; no language is sent, unlike the other two
            // per-number reads.
            BaseListResponse<BlackListDto> result = await _CallScreenService.GetAllBlacklist(GetCurrentClientId(), msisdn);
            return Ok(result);
        }

        /// <summary>
        /// Get All Blocked Countries
        /// </summary>
        [HttpGet("GetBlockedCountries")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<ScreeningCountryDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [AllowGuest]
        [AllowReadOnly]
        public async Task<IActionResult> GetBlockedCountries(string msisdn)
        {
            // The argument order differs from GetBlockingStatus: msisdn comes before the language.
            BaseListResponse<ScreeningCountryDTO> result = await _CallScreenService.GetBlockedCountries(GetCurrentClientId(), msisdn, GetClientLanguage());
            return Ok(result);
        }

        /// <summary>
        /// Get All Countries
        /// </summary>
        [HttpGet("AllCountries")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(BaseListResponse<ScreeningCountryDTO>))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [AllowGuest]
        [AllowReadOnly]
        public async Task<IActionResult> GetCountries()
        {
            // No client id or msisdn is used, so the only input the service gets is the caller's
            // language.
            BaseListResponse<ScreeningCountryDTO> result = await _CallScreenService.GetCountries(GetClientLanguage());
            return Ok(result);
        }

        /// <summary>
        /// Subscribe Screening API
        /// </summary>
        [HttpPost("Subscribe")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ChangeSupplementaryOfferingResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> Subscribe([FromBody] SubscribeRequest request)
        {
            // Subscribe and UnSubscribe share SubscribeRequest; only its ScreeningType and Msisdn
            // are forwarded, with the nullable client id.
            var result = await _CallScreenService.SubscribeScreening(GetCurrentClientId(), request.ScreeningType, request.Msisdn);
            return Ok(result);
        }

        /// <summary>
        /// UnSubscribe Screening API
        /// </summary>
        [HttpPost("UnSubscribe")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ChangeSupplementaryOfferingResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UnSubscribe([FromBody] SubscribeRequest request)
        {
            // Same arguments in the same order as Subscribe; only the service method differs.
            var result = await _CallScreenService.UnSubscribeScreening(GetCurrentClientId(), request.ScreeningType,
                request.Msisdn);
            return Ok(result);
        }

        /// <summary>
        /// Block Country API
        /// </summary>
        [HttpPost("BlockCountry")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ChangeSupplementaryOfferingResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> BlockCountry([FromBody] BlockCountryRequest request)
        {
            // The country is sent as CountryOfferId in the body and passed with the body's Msisdn
            // and the nullable client id.
            var result = await _CallScreenService.BlockCountry(GetCurrentClientId(), request.CountryOfferId, request.Msisdn);
            return Ok(result);
        }

        /// <summary>
        /// UnBlock Country API
        /// </summary>
        [HttpPost("UnBlockCountry")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ChangeSupplementaryOfferingResponseDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UnBlockCountry([FromBody] BlockCountryRequest request)
        {
            // Mirrors BlockCountry with the same body type and argument order.
            var result = await _CallScreenService.UnBlockCountry(GetCurrentClientId(), request.CountryOfferId,
                request.Msisdn);
            return Ok(result);
        }

        /// <summary>
        /// Block Blacklisted Number.
        /// </summary> 
        [HttpPost("BlockNumber")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Microsoft.AspNetCore.Mvc.OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> BlockNumber([FromBody] BlackListDto blackList)
        {
            // msisdn is copied from the body's Msisdn, the whole body is attached as BlackList,
            // and a null client id becomes 0.
            var request = new CallScreenDetailsDto
            {
                clientId = GetCurrentClientId() ?? 0,
                msisdn = blackList.Msisdn,
                BlackList = blackList
            };

            // The permanent flag is forced on before the service call, overriding whatever value
            // the client sent; ManageBlockedNumber does not do this.
            blackList.IsBlockedPermanently = true;
            var result = await _CallScreenService.BlockNumber(request);
            return Ok(result);
        }

        /// <summary>
        /// UnBlock Blacklisted Number API
        /// </summary>
        [HttpPost("UnBlockNumber")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(Microsoft.AspNetCore.Mvc.OkResult))]
        [SwaggerResponse(System.Net.HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> UnBlockNumber([FromBody] BlockRequest request)
        {
            // The argument order is blocked number, then msisdn, then client id, which becomes 0
            // when absent.
            var result = await _CallScreenService.UnBlockNumber(request.BlockedNumber, request.Msisdn,
                GetCurrentClientId() ?? 0);
            return Ok(result);
        }


        /// <summary>
        /// managing blocked numbers 
        /// </summary>
        [HttpPost("ManageNumber")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> ManageBlockedNumber([FromBody] BlackListDto blackList)
        {
            // Built the same way as in BlockNumber, but IsBlockedPermanently keeps the value the
            // client sent.
            var request = new CallScreenDetailsDto
            {
                clientId = GetCurrentClientId() ?? 0,
                msisdn = blackList.Msisdn,
                BlackList = blackList
            };
            var result = await _CallScreenService.ManageBlockedNumber(request);
            return Ok(result);
        }

        #endregion
    }
}
