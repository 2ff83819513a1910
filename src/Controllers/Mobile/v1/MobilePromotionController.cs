/*
 * Provides one endpoint that enables ads for the signed-in client through IT2Service, but only
 * after confirming that the phone number in the request belongs to that client. The client's
 * stored phone number is compared with the requested one first, and the ownership check through
 * the client service runs only when they differ.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.T2Models;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;


namespace TorroRex.API.Controllers.Mobile.v1
{

    [Route("api/mobile/v1/T2")]
    [SessionTokenAuthorize()]
    public class MobilePromotionController : BaseAppController
    {
        private readonly IT2Service _enableAdsService;
        private readonly IClientService _clientService;

        public MobilePromotionController(IServiceProvider services, IMemoryCache cache)
            : base(services, cache)
        {
            _enableAdsService = services.GetT2Service();
            _clientService = services.GetClientService();
        }
        [HttpPost("Enable")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(EnableAdsResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> EnableAds([FromBody] EnableAdsRequest enableAdsRequest)
        {
            var clientId = GetCurrentClientId();
            // A zero or negative id is rejected as well as a missing one, and the failure is
            // thrown as KSAException rather than returned as 401.
            if (!clientId.HasValue || clientId.Value <= 0)
            {
                throw new KSAException(KSAExceptionCode.General.ClientNotLogIn);
            }
            var existingMsisdn = await _clientService.GetPhoneNumber(clientId.Value);
            // Both numbers have their country code removed before the comparison, so the same
            // number written with and without a country code counts as a match and skips the
            // second lookup.
            if (enableAdsRequest.PhoneNumber.RemoveCountryCode() != existingMsisdn.RemoveCountryCode())
            {
                var isValidMsisdn = await _clientService.ValidateMsisdnWithClientId(GetCurrentClientId(), enableAdsRequest.PhoneNumber);
                if (!isValidMsisdn)
                {
                    throw new KSAException(KSAExceptionCode.Client.Msisdn_doesnt_match_the_client_profile_owner);
                }
            }
            EnableAdsResponse response = await _enableAdsService.EnableAds(enableAdsRequest, clientId.Value);
            return Ok(response);

        }


    }

}
