/*
 * Connects the mobile app to an external game app through session tokens, benefit payments and
 * prize tickets. The mobile app first calls gameToken to obtain a game token, and the game then
 * uses pay, player and winning with it before removing it through DELETE gameToken. GameWinning
 * waits one second, then looks in the player's transactions for the configured Blue benefit. If it
 * finds one, it either books free tickets through the WBK service or, when tickets are disabled in
 * configuration, stores a BlueIDsTickets record. All actions resolve the client id, and where
 * needed the game id, from the base controller.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Common.Configuration;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Auth.Mobile;
using TorroRex.Entities.API.Models.GamingModels;
using TorroRex.Entities.API.Models.WBK;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;
using TorroRex.Repositories.Repositories.Contracts;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System.Linq;
using Newtonsoft.Json;

namespace TorroRex.API.Controllers.Mobile.v1
{
    /// <summary>
    /// The class-level token type is Game, and several actions add their own SessionTokenAuthorize
    /// attribute with a different token type.
    /// </summary>
    [Route("api/mobile/v1/gaming")]
    [SessionTokenAuthorize(SessionTokenType.Game)]
    public class MobileGamingController : BaseAppController
    {
        private readonly IAuthService _authService;
        private readonly ISessionTokenService _sessionTokenService;
        private readonly IBenefitGameService _benefitGameService;
        private readonly IWBKService _wbkService;
        private readonly IClientService _clientService;
        private readonly IBlueIDsTicketsRepository _blueTicketsRepository;
        /// <summary>
        /// Used for the Blue benefit settings and the ticket-disable switch; GetService returns
        /// null when ConfigurationSettings is not registered.
        /// </summary>
        private readonly ConfigurationSettings _config;
        public MobileGamingController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _authService = services.GetAuthService();
            _sessionTokenService = services.GetSessionTokenService();
            _benefitGameService = services.GetBenefitGameService();
            _wbkService = services.GetWBKService();
            _clientService = services.GetClientService();
            _blueTicketsRepository = services.GetBlueIDsTicketsRepository();
            _config = services.GetService<ConfigurationSettings>();
        }

        /// <summary>
        /// Initiate game session token here.
        /// </summary>
        /// <param name="request">game params.</param>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpPost("gameToken")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(TokenMobile))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.MobileApp)]
        public async Task<IActionResult> GenerateGameSessionToken([FromBody] GenerateGameSessionTokenRequest request)
        {
            // Value throws InvalidOperationException if no client id is available, because this
            // action does not check for null.
            var accessToken = await _authService.GenerateGameSessionToken(request, GetCurrentClientId().Value);
            // The raw access token returned by the auth service is wrapped in the TokenMobile
            // shape sent to the app.
            var response = new TokenMobile(accessToken);
            return Ok(response);
        }
        
        /// <summary>
        /// Used By Game App To Pay For Game.
        /// </summary>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpPost("pay")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PlayGameResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.All)]
        public async Task<IActionResult> PayForGame([FromBody] PlayGameRequest request)
        {
            var clientId = GetCurrentClientId();
            var gameId = GetCurrentGameId();

            // Payment needs both ids, and this exception is thrown before the benefit service runs
            // if either is missing.
            if (clientId == null || gameId ==null)
                throw new KSAException(KSAExceptionCode.General.TbiIntgFailedCheckHomeAddressCoverage);
            var result =  await _benefitGameService.PayForGame(request,gameId.Value ,clientId.Value);
            return Ok(result);
        }
      
        /// <summary>
        /// Used By Game App To Get Player Info.
        /// </summary>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpGet("player")]
        [AllowReadOnly]
        [SwaggerResponse(HttpStatusCode.OK, typeof(PlayerInformationResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.All)]
        public async Task<IActionResult> GetPlayerInformation()
        {
            // No null check here, so a missing client id ends in InvalidOperationException from
            // Value.
            PlayerInformationResponse result = await _benefitGameService.GetPlayerInformation(GetCurrentClientId().Value);

            return Ok(result);
        }
        /// <summary>
        /// Remove Active Game Token.
        /// </summary>
        /// <response code="200">if the REQUEST is Success.</response>
        /// <response code="400">if the REQUEST is not Success.</response>
        [HttpDelete("gameToken")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.All)]
        public async Task<IActionResult> DeleteGameToken()
        {
            // Both the client id and the game id are unwrapped, so the token removal targets the
            // client's session for the current game.
            await _authService.DeleteGameToken(GetCurrentClientId().Value, GetCurrentGameId().Value);
            return Ok();
        }
        

        [HttpGet("GetBlueGameID")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        [SessionTokenAuthorize(SessionTokenType.MobileApp)]
        public IActionResult GetBlueGameBenifitID()
        {
            // Builds an absolute image URL from the incoming request's scheme and host followed by
            // the configured relative path, so the link follows whichever host the app called.
            var image = $"{this.Request.Scheme}://{Request.Host}/{_config.BlueConfig.BenifitBackgroundImage}";
            // Anonymous object: English callers get BenifitText, and every other language gets
            // BenifitText_Ar.
            var result = new
            {
                BenefitId = _config.BlueConfig.BenifitId,
                BenefitText = GetClientLanguage() == ServiceLanguage.English ? _config.BlueConfig.BenifitText : _config.BlueConfig.BenifitText_Ar,
                BenefitImage = image
            };

            return Ok(result);
        }
        
        
        /// <summary>
        /// No action-level token attribute, so only the class-level Game token rule applies here.
        /// </summary>
        [HttpPost("winning")]
        [SwaggerResponse(HttpStatusCode.OK, typeof(GameWinResponse))]
        [SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GameWinning([FromBody] GameWinRequest request)
        {
            var clientId = GetCurrentClientId();
            var gameId = GetCurrentGameId();
            _logger.LogInformation("***Game Winning***");
            // Logs the whole serialized request, including the email and nationality the game
            // sent.
            _logger.LogInformation($"GameInfo :  clientId : {clientId}  , gameId : ${gameId} *** : request : ${JsonConvert.SerializeObject(request)} ");

            // Holds the request for one second before reading the player's transactions.
            await Task.Delay(1000);

            // clientId.Value throws if there is no client id; the game id is unwrapped only inside
            // the ticket-booking branch.
            var currentGameData =  await _benefitGameService.GetPlayerInformation(clientId.Value);
            // BenefitId is compared as a string with the configured id; the query is lazy and runs
            // again on each Any() call below.
            var blueGame = currentGameData.Transactions.Where(a => a.BenefitId.ToString() == _config.BlueConfig.BenifitId);
            // The basic profile is fetched even when no Blue transaction exists, but it is checked
            // for null only inside the two ticket branches.
            var clientData = await _clientService.GetBasicProfileInfo(clientId.Value);
            // Only the exact strings "M" and "Male" map to Male, so "male", "F", an empty string
            // or null all become Female.
            var gender = request.Gender == "M" || request.Gender == "Male" ? Gender.Male : Gender.Female;
            // With tickets enabled and at least one Blue benefit transaction, free tickets are
            // booked through the WBK service using the name and phone from the profile.
            if (!_config.DisabledServices.IsWebookTicketsDisabled &&  blueGame.Any())
            {
                if (clientData == null)
                    throw new KSAException(KSAExceptionCode.Client.CompleteBasicProfileDataFirst);


                var freeTicketData = new BookingTicketRequest
                {
                    Email = request.Email,
                    Gender = gender,
                    NationalityId = request.Nationality,
                    Name = clientData.FirstName + " " + clientData.LastName,
                    Msisdn = clientData.PhoneNumber
                };
                
                await _wbkService.FreeTickets(freeTicketData, clientId.Value, gameId.Value);
            }
            else if (_config.DisabledServices.IsWebookTicketsDisabled && blueGame.Any())
            {
                // The same profile requirement applies when tickets are disabled, because the
                // stored record also uses the profile's name and phone.
                if (clientData == null)
                    throw new KSAException(KSAExceptionCode.Client.CompleteBasicProfileDataFirst);

                // Stores the win as an unconfirmed record and appends " |tickets_disabled" to the
                // name to mark how it was recorded.
                await _blueTicketsRepository.Add(new BlueIDsTickets
                {
                    ClientId = clientId.Value,
                    CreationDate = DateTime.UtcNow,
                    Email = request.Email,
                    Msisdn = clientData.PhoneNumber,
                    gameId = gameId.Value,
                    Gender = gender,
                    IsConfirmed = false,
                    NationalityId = request.Nationality,
                    Name = clientData.FirstName + " " + clientData.LastName + " |tickets_disabled"
                });
            }

            // The response always reports "Recieved" with the request email, including when no
            // Blue transaction was found and nothing was booked or stored.
            var response = new GameWinResponse
            {
                Email = request.Email,
                Status = "Recieved",
            };

            return Ok(response);
        }
    }
}
