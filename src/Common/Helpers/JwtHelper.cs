using System;
using System.IdentityModel.Tokens.Jwt;
using Microsoft.IdentityModel.Tokens;
using TorroRex.Common.Exceptions;

namespace TorroRex.Common.Helpers
{
    public static class JwtHelper
    {
        /// <summary>The token, once its signature is found to be made with the key (hex) that the identity app shares; any other is refused (General.Unauthorized).</summary>
        public static JwtSecurityToken ReadSignedToken(this JwtSecurityTokenHandler handler, string token, string key)
        {
            try
            {
                handler.ValidateToken(token, new TokenValidationParameters
                {
                    IssuerSigningKey = new SymmetricSecurityKey(Convert.FromHexString(key)), ValidateIssuer = false, ValidateAudience = false, ValidateLifetime = false
                }, out var validated);
                return (JwtSecurityToken)validated;
            }
            catch (Exception e) when (e is SecurityTokenException || e is ArgumentException)
            {
                throw new KSAException(KSAExceptionCode.General.Unauthorized);
            }
        }
    }
}
