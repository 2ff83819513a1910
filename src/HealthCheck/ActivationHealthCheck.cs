using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using TorroRex.Common.Configuration;
using TorroRex.Entities.API.WebParams;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using TorroRex.Services.Services.Contracts.Semati;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TorroRex.API.HealthCheck
{
    public class ActivationHealthCheck : IHealthCheck
    {
        private readonly ConfigurationSettings _config;
        private readonly ILogger<ActivationHealthCheck> _logger;
        private readonly IClientActivationService _clientActivationService;
        public ActivationHealthCheck(IServiceProvider services, ConfigurationSettings config)
        {
            _config = config;
            _logger = services.GetRequiredService<ILogger<ActivationHealthCheck>>();
            _clientActivationService = services.GetClientActivationService();
        }
        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            try
            {
                var totals = await _clientActivationService.GetTotals(new ClientActivationParameters()
                {
                    AddedDate = DateTime.UtcNow.AddHours(-_config.PrometheusConfig.OrdersChackHours)
                });

                var resultData = new Dictionary<string, object>()
                {
                    {"data",totals.Count.ToString()}
                };
                return (totals.Count > _config.PrometheusConfig.OrdersChackNumbers) ?
                    HealthCheckResult.Healthy($"Activation Numbers: {totals.Count}", resultData) :
                    HealthCheckResult.Unhealthy($"Activation Numbers: {totals.Count}", null, resultData);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Exception during Activation Numbers health check");
                return HealthCheckResult.Unhealthy($"Exception during Activation Numbers health check", ex, null);
            }
        }
    }
}
