using System.Collections.Generic;
using System.Linq;

using Microsoft.AspNetCore.Authorization;

using TorroRex.Entities.Enums;

namespace TorroRex.API.Attributes
{
    public class SessionTokenAuthorizeAttribute : AuthorizeAttribute
    {
        public readonly HashSet<AdminClaimType> RequiredClaims;

        public readonly SessionTokenType TokenType;

        public SessionTokenAuthorizeAttribute(SessionTokenType tokenType, params AdminClaimType[] requiredPermissions)
        {
            RequiredClaims = requiredPermissions.ToHashSet();
            TokenType = tokenType;
        }
    }
}
