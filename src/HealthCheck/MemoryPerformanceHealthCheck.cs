using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace TorroRex.API.HealthCheck
{
    public class MemoryPerformanceHealthCheck : IHealthCheck
    {
        #region Properties
        readonly Common.Configuration.ConfigurationSettings _config;
        readonly ILogger<MemoryPerformanceHealthCheck> _logger;
        #endregion

        #region Init
        public MemoryPerformanceHealthCheck(IServiceProvider services,
            Common.Configuration.ConfigurationSettings config)
        {
            _config = config;
            // Scoped services are unavailable in singletons, use the service provider to get what we need
            _logger = services.GetRequiredService<ILogger<MemoryPerformanceHealthCheck>>();
        }
        #endregion
        #region Implementation

        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {

            try
            {
                PerformanceCounter memory = new PerformanceCounter("Memory", "Available MBytes");
                var memory_available_at_begining = memory.NextValue() / 1024;
                var memory_Percentage = memory.NextValue();
                var ram_used = memory_available_at_begining / 64 * 100;
                var data = new Dictionary<string, object>();
                data.Add("data", memory_Percentage);
                if (memory_Percentage > _config.PrometheusConfig.MemoryCriticalPercentage)
                {
                    return HealthCheckResult.Healthy("Memory " + "Available MBytes " + memory_Percentage);
                }
                else
                {
                    return HealthCheckResult.Unhealthy("Memory " + "Available MBytes " + memory_Percentage);
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception during Memory Preformance health check");
                return HealthCheckResult.Unhealthy();
            }
        }
        #endregion
    }
}
