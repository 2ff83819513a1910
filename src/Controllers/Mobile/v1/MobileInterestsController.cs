/*
 * Lets a mobile client read the interest catalogue with its own selections attached, and save a
 * new selection. Reading calls IInterestRepository twice, first for the interests matching
 * WebParameters and then for the client's chosen interests, and merges them through
 * ClientInterestsMobile.FromInterestList in the client's language. Saving hands the request to
 * IInterestService.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.ClientModels.Mobile;
using TorroRex.Entities.API.Models.InterestModels;
using TorroRex.Entities.API.WebParams.Base;
using TorroRex.Entities.Enums;
using TorroRex.Repositories.Repositories.Contracts;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Net;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Mobile.v1
{
    [Route("api/mobile/v1/interests")]
    [SessionTokenAuthorize(SessionTokenType.MobileApp)]
    public class MobileInterestsController : BaseAppController
    {
        private readonly IInterestRepository _interestRepository;
        private readonly IInterestService _interestService;


        public MobileInterestsController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _interestRepository = services.GetInterestRepository();
            _interestService = services.GetInterestService();

        }

        [HttpGet]
        [AllowReadOnly]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(ClientInterestsMobile))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> GetInterests([FromQuery] WebParameters parameters)
        {
            var interests = await _interestRepository.Get(parameters);
            // Both actions read GetCurrentClientId().Value with no HasValue check, so they require
            // a session that carries a client id; without one, Nullable.Value throws
            // InvalidOperationException.
            var clientInterests = await _interestRepository.GetClientInterests(GetCurrentClientId().Value);

            // The catalogue and the client's choices are fetched one after the other and joined
            // only here, so the mapping works on the interests returned for these parameters, not
            // necessarily every interest.
            return Ok(ClientInterestsMobile.FromInterestList(interests, clientInterests, GetClientLanguage()));
        }

        [HttpPost]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.OK, typeof(OkResult))]
        [NSwag.Annotations.SwaggerResponse(HttpStatusCode.BadRequest, typeof(ErrorResponseModelDTO))]
        public async Task<IActionResult> SaveSelected([FromBody] ClientInterestsRequest request)
        {
            // The selection is saved against the session's client id, never an id taken from the
            // request body.
            await _interestService.SaveSelected(request, GetCurrentClientId().Value);
            return Ok();
        }
    }
}
