/*
 * Handles individual-person operations for the mobile app and callbacks from the Nafath identity
 * flow, under api/mobile/v1/individual. Mobile-number and SIM requests go to the individual
 * service with the caller's client id and language. Activation is started and polled through the
 * client activation service, which also receives the caller's remote IP address. The anonymous
 * callbackbackup endpoint reads the signed JWT in the body, logs its payload, and stores the raw
 * token with its transaction id. It then forwards the callback to the activation service even when
 * decoding or storing failed.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.API.Extensions;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.SematiJWTToken;
using TorroRex.Entities.API.Models.SematiModels;
using TorroRex.Entities.API.Models.SematiModels.IndividualService;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Database.Models.Semati.ActivationStatus;
using TorroRex.Entities.Enums;
using TorroRex.Repositories.Repositories.Contracts;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts.Semati;
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1.Semati
{
    [Route("api/mobile/v1/individual")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileIndividualController : BaseAppController
    {
        private readonly IIndividualService _individualService;
        private readonly IClientActivationService _clientActivationService;
        private readonly ISematiTokenRepository _sematiTokenRepository;
        private readonly ILogger<MobileIndividualController> _logger;

        public MobileIndividualController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _individualService = services.GetIndividualSematiService();
            _clientActivationService = services.GetClientActivationService();
            _sematiTokenRepository = services.GetSematiTokenRepository();
            _logger = services.GetRequiredService<ILogger<MobileIndividualController>>();
        }

        /// <summary>
        /// Query New Mobile Number
        /// </summary>
        /// <param name="request"></param>
        [HttpPost("mobileNumber")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PersonInfoDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryNewMobileNumber([FromBody] QueryNewMobileNumberModel request)
        {
            // Client id and language come from the base controller; the id is passed as is,
            // without a null check.
            var response = await _individualService.QueryNewMobileNumber(request, GetCurrentClientId(), GetClientLanguage());
            return Ok(response);
        }

        /// <summary>
        /// Marked AllowAnonymous, unlike the session-bound actions; the CallbackRespose body's
        /// Response field carries the signed token string.
        /// </summary>
        [HttpPost("callbackbackup")]
        [AllowAnonymous]
        public async Task<IActionResult> HandleIamToken([FromBody] CallbackRespose response)
        {
            // The try block covers only decoding, logging and storing. Any exception there is
            // logged and swallowed, so control still reaches HandleIamToken below.
            try
            {
                
                _logger.LogInformation("Nafath v2.0 Callback is triggered");
                _logger.LogInformation("Nafath v2.0 response recieved");
                var handler = new System.IdentityModel.Tokens.Jwt.JwtSecurityTokenHandler();
                // JwtSecurityTokenHandler itself has no ReadSignedToken method, so this resolves
                // to an extension that takes the configured Iam.CallbackKey. Any exception it
                // raises is caught below.
                var token = handler.ReadSignedToken(response.Response, _configurationSettings.Iam.CallbackKey);
                var payload = token.Payload;
                 _logger.LogInformation("JWT token after decode : "+Newtonsoft.Json.JsonConvert.SerializeObject(payload));

            // Convert JObject to JwtToken and Save

                JsonSerializer serializer = new JsonSerializer();
                // The payload is round-tripped through JSON text so its claims can be read as the
                // typed JwtToken; only transId is used from it.
                JwtToken jwtToken = serializer.Deserialize<JwtToken>(
                new JsonTextReader(new StringReader(JsonConvert.SerializeObject(payload))));

                // This stores the original signed string, not the decoded payload, paired with the
                // transaction id taken from the token's claims.
                await _sematiTokenRepository.Add(
                new SematiToken {
                Token = response.Response,
                TransactionId = jwtToken.transId
                }
                );
            }
            catch (Exception ex) {
            // The exception is serialized to JSON for the log entry, and nothing is rethrown.
            _logger.LogInformation("throw exception while deserialize token {ex}", JsonConvert.SerializeObject(ex)); 
            }
            
            // This runs whether or not the block above succeeded, so activation handling never
            // waits on the token being stored.
            await _clientActivationService.HandleIamToken(response);
            return Ok();
        }

        /// <summary>
        /// This anonymous endpoint only logs the serialized callback body and returns 200. It calls
        /// no service and stores nothing.
        /// </summary>
        [HttpPost("LogCallback")]
        [AllowAnonymous]
        public async Task<IActionResult> LogCallback([FromBody] CallbackRespose response)
        {
              _logger.LogInformation("(LogCallback) Nafath LogCallback is triggered");
                _logger.LogInformation("(LogCallback) Nafath LogCallbackresponse recieved: " + Newtonsoft.Json.JsonConvert.SerializeObject(response));
                return Ok();
        }

        /// <summary>
        /// Request new SIM
        /// </summary>
        /// <param name="request"></param>
        [HttpPost("sim")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PersonInfoDTO))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> QueryNewSIM([FromBody] QueryNewSimModel request)
        {
            // Same shape as QueryNewMobileNumber, but it calls RequestNewSIM with the SIM request
            // model.
            var response = await _individualService.RequestNewSIM(request, GetCurrentClientId(), GetClientLanguage());
            return Ok(response);
        }



        /// <summary>
        /// Initiate Activation Process
        /// </summary>
        /// <param name="request"></param>
        [HttpPost("InitiateActivationProcess")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(InitiateActivationResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> InitiateActivationProcess([FromBody] InitiateActivationRequestModel request)
        {
            // Initiation receives the request, whatever GetCurrentClientId returns (the action is
            // marked AllowGuest), and the caller's remote IP.
            var response = await _clientActivationService.InitiateActivationProcess(request,GetCurrentClientId(), await GetIPValues());
            return Ok(response);
        }

        /// <summary>
        /// Get Activation Status
        /// </summary>
        /// <param name="request"></param>
        [HttpPost("CheckActivationStatus")]
        [AllowGuest]
        [SwaggerResponse(HttpStatusCode.OK, typeof(ActivationStatusResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> CheckActivationStatus([FromBody] ActivationStatusRequest request)
        {
            // Unlike initiation, the status check gets no client id, only the request and the
            // caller's IP.
            var response = await _clientActivationService.CheckActivationStatus(request, await GetIPValues());
            return Ok(response);
        }
        
        /// <summary>
        /// Declared async but awaits nothing, so the task it returns is already complete when
        /// callers await it.
        /// </summary>
        public async Task<string> GetIPValues(){
           // The null-conditional operators yield null when the connection or its remote address
           // is unavailable. Behind a proxy this is the proxy's address unless forwarded-header
           // handling rewrites it.
           return this.HttpContext.Connection?.RemoteIpAddress?.ToString();
    }
    }
}
