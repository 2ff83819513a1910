using System.Collections.Generic;
using System.Linq;

using Microsoft.AspNetCore.Authorization;

using TorroRex.Entities.Enums;

namespace TorroRex.API.Attributes
{
    /// <summary>
    /// Named without a kind, any session may call. The kind may also be named sessionType or Type,
    /// and the claims Claims, as the callers write them.
    /// </summary>
    public class SessionTokenAuthorizeAttribute : AuthorizeAttribute
    {
        /// <summary>
        /// A set, so a duplicate claim passed to the constructor or to Claims is kept once.
        /// </summary>
        public HashSet<AdminClaimType> RequiredClaims;

        /// <summary>
        /// Token kinds combine as flags, as in MobileApp | PublicWebPages on the controllers below.
        /// </summary>
        public SessionTokenType TokenType;

        public SessionTokenAuthorizeAttribute(SessionTokenType sessionTokenType = SessionTokenType.All, params AdminClaimType[] adminClaims)
        {
            RequiredClaims = adminClaims.ToHashSet();
            TokenType = sessionTokenType;
        }

        /// <summary>
        /// One-argument form so an attribute can name just the kind; it passes an empty claim list.
        /// </summary>
        public SessionTokenAuthorizeAttribute(SessionTokenType sessionType) : this(sessionType, new AdminClaimType[0])
        {
        }

        public SessionTokenType Type { get => TokenType; set => TokenType = value; }

        /// <summary>
        /// The getter builds a new array on each read, so editing that array leaves RequiredClaims
        /// unchanged. The setter replaces the whole set, and a null value makes ToHashSet throw.
        /// </summary>
        public AdminClaimType[] Claims { get => RequiredClaims.ToArray(); set => RequiredClaims = value.ToHashSet(); }
    }
}
