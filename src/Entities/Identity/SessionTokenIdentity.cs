using System.Security.Claims;
using TorroRex.Entities.Database.Models;

namespace TorroRex.Entities.Identity
{
    /// <summary>The signed-in identity of a request that carries a valid session token.</summary>
    public class SessionTokenIdentity : ClaimsIdentity
    {
        public SessionToken SessionToken { get; }

        public SessionTokenIdentity(SessionToken sessionToken)
            : base(new[] { new Claim(ClaimTypes.Name, (sessionToken.UserId ?? sessionToken.ClientId)?.ToString() ?? sessionToken.PhoneNumber ?? sessionToken.Type.ToString()) }, "SessionToken")
        {
            SessionToken = sessionToken;
        }
    }
}
