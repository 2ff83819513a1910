using System;

namespace TorroRex.Common.Helpers
{
    public static class General
    {
        /// <summary>Whether the program runs in the pre-production environment (ASPNETCORE_ENVIRONMENT).</summary>
        public static bool IsPreproduction() =>
            string.Equals(Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT"), "Preproduction", StringComparison.OrdinalIgnoreCase);
    }
}
