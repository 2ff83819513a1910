using Microsoft.AspNetCore.Identity;

namespace TorroRex.Common.Helpers
{
    /// <summary>Salted PBKDF2 password hashes.</summary>
    public static class PasswordHelper
    {
        private static readonly PasswordHasher<object> Hasher = new PasswordHasher<object>();

        public static string Hash(string password) => Hasher.HashPassword(null, password);

        public static bool Verify(string hash, string password) =>
            !string.IsNullOrEmpty(hash) && password != null &&
            Hasher.VerifyHashedPassword(null, hash, password) != PasswordVerificationResult.Failed;
    }
}
