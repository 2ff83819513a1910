/*
 * Exposes mobile endpoints under api/mobile/v1/absher that forward to IAbsherService. They cover
 * generating an access token, creating a verification request, initiating an activation request
 * and checking activation status. The constructor resolves all dependencies once from the service
 * provider through extension helpers. Creating and initiating requests pass the current client id.
 * The status check passes the client language instead, and token generation passes neither. All
 * four actions are POSTs marked [AllowReadOnly], and each returns the service result with a 200
 * response.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Absher;
using TorroRex.Entities.Enums;
using TorroRex.Repositories.Repositories.Contracts;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/absher")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]

    public class MobileAbsherController : BaseAppController
    {
        private readonly IClientService _clientService;
        private readonly IAbsherService _absherService;
        private readonly IAbsherTokenProcessRepository _absherTokenProcessRepository;
        private readonly IClientRepository clientRepository;
        private readonly IOtoOrderRepository otoOrderRepository;
        private readonly INationalityRepository nationalityRepository;
        private readonly IOnboardingService onboardingService;

        /// <summary>
        /// Each dependency is fetched through a typed extension on IServiceProvider, not by
        /// constructor injection of the interfaces themselves.
        /// </summary>
        public MobileAbsherController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _clientService = services.GetClientService();
            _absherService = services.GetAbsherService();
            _absherTokenProcessRepository = services.GetAbsherTokenProcessRepository();
            clientRepository = services.GetClientRepository();
            otoOrderRepository = services.GetOtoOrderRepository();
            nationalityRepository = services.GetNationalityRepository();
            onboardingService = services.GetOnboardingService();
        }


        [HttpPost]
        [Route("GenerateToken")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CreateAbsherTokenResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GenerateToken()
        {
            // The request object is built empty here, so nothing from the HTTP call reaches token
            // generation.
            var response = await _absherService.GenerateAccessToken(new CreateAbsherTokenRequest());
            return Ok(response);

        }

        [HttpPost]
        [Route("CreateVerficationRequest")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CreateAbsherVerificationResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CreateVerficationRequest(CreateAbsherVerificationRequest request)
        {
            // This call attaches the request to the current client by id, unlike
            // CheckActivationStatus.
            var response = await _absherService.CreateVerficationRequest(request, GetCurrentClientId().Value);
            return Ok(response);
        }

        [HttpPost]
        [Route("InitiateActivationRequest")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CreateAbsherVerificationResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> InitiateActivationRequest(InitiateAbsherVerificationRequest request)
        {
            // This follows the same pattern as CreateVerficationRequest: the posted request plus
            // the current client id go to the service, and its response is returned as is.
            var response = await _absherService.InitiateActivationRequest(request, GetCurrentClientId().Value);
            return Ok(response);
        }
        [HttpPost]
        [Route("CheckActivationStatus")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(CreateAbshserInfoResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckActivationStatus(CreateAbshserInfoRequest request)
        {
            // This is the only Absher action that sends the client language and no client id. The
            // status result is therefore determined by the posted request alone, apart from
            // language.
            var response = await _absherService.CheckActivationStatus(request, GetClientLanguage());
            return Ok(response);
        }

    }
}
