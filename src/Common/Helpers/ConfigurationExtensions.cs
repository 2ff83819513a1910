using global::Microsoft.Extensions.Configuration;

namespace TorroRex.Common.Helpers.Microsoft.Extensions.Configuration
{
    public static class ConfigurationExtensions
    {
        public static string GetDefaultConnection(this IConfigurationRoot configuration)
        {
            return configuration.GetConnectionString("DefaultConnection");
        }
    }
}
