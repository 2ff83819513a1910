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
                memory.NextValue();
                var availableMBytes = memory.NextValue();
                if (availableMBytes > _config.PrometheusConfig.MemoryCriticalPercentage)
                {
                    return HealthCheckResult.Healthy("Memory " + "Available MBytes " + availableMBytes);
                }
                else
                {
                    return HealthCheckResult.Unhealthy("Memory " + "Available MBytes " + availableMBytes);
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
