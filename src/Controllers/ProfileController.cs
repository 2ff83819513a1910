/*
 * Serves the signed-in user's own profile under api/Profile. Both actions take the user id from
 * GetCurrentUserId on the base controller instead of from the request, so a caller only reaches
 * their own account.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using NSwag.Annotations;
using TorroRex.API.Attributes;
using TorroRex.API.Controllers.Base;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.API.Models.Auth;
using TorroRex.Entities.API.Models.UserModels;
using TorroRex.Repositories.Repositories.Contracts;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers
{
    [Route("api/[controller]")]
    [SessionTokenAuthorizeAttribute()]
    public class ProfileController : BaseWebController
    {

        private readonly IUserRepository _userRepository;
        private readonly IUserService _userService;
        public ProfileController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _userRepository = services.GetUserRepository();
            _userService = services.GetUserService();
        }

        [HttpPost("changePassword")]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(OkResult), Description = null)]
        public async Task<IActionResult> ChangePassword([FromBody] ChangePasswordDTO changePasswordDto)
        {
            // GetCurrentUserId returns a nullable value, and .Value throws
            // InvalidOperationException when it is empty.
            await _userService.ChangePassword(changePasswordDto, GetCurrentUserId().Value);
            return Ok();
        }

        [HttpGet]
        [SwaggerResponse(System.Net.HttpStatusCode.OK, typeof(UserProfileDetailsView), Description = null)]
        public async Task<IActionResult> GetProfile()
        {
            // Reads the user straight from the repository instead of the user service, then wraps
            // it in UserProfileDetailsView for the response.
            var user = await _userRepository.Get(GetCurrentUserId().Value);
            return Ok(new UserProfileDetailsView(user));
        }
    }
}
