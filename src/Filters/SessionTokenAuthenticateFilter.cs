using System.Security.Claims;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.Filters;
using TorroRex.API.Helpers;
using TorroRex.Entities.Identity;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.API.Filters
{
    /// <summary>
    /// Signs the request in when its session token header names a valid session. A request without
    /// one goes on unsigned; SessionTokenAuthorizeFilter decides whether that is enough.
    /// </summary>
    public class SessionTokenAuthenticateFilter : IAsyncAuthorizationFilter
    {
        private readonly ISessionTokenService _sessionTokenService;

        public SessionTokenAuthenticateFilter(ISessionTokenService sessionTokenService)
        {
            _sessionTokenService = sessionTokenService;
        }

        public async Task OnAuthorizationAsync(AuthorizationFilterContext context)
        {
            string token = context.HttpContext.Request.Headers[OpenApiHelper.SessionTokenHeader];
            if (string.IsNullOrEmpty(token))
                return;

            var sessionToken = await _sessionTokenService.GetValid(token);
            if (sessionToken != null)
                context.HttpContext.User = new ClaimsPrincipal(new SessionTokenIdentity(sessionToken));
        }
    }
}
