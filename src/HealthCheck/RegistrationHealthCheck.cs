using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using TorroRex.Common.Configuration;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace TorroRex.API.HealthCheck
{
    public class RegistrationHealthCheck : IHealthCheck
    {
        private readonly ConfigurationSettings _config;
        private readonly ILogger<RegistrationHealthCheck> _logger;
        private readonly IClientService _clientService;
        public RegistrationHealthCheck(IServiceProvider services, ConfigurationSettings config)
        {
            _config = config;
            _logger = services.GetRequiredService<ILogger<RegistrationHealthCheck>>();
            _clientService = services.GetClientService();
        }
        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            try
            {
                var totals = await _clientService.GetTotalsWithData(new ClientParameters()
                {
                    RegistrationDateFrom = DateTime.UtcNow.Date,
                    PhoneNumber = "966",
                    Sort = "PhoneNumber",
                    PerPage = int.MaxValue
                });

                var resultData = new Dictionary<string, object>()
                {
                    {"data",totals.Count.ToString()}
                };
                var recentRegistrations = totals.Data.Count(o => o.RegistrationDate >= DateTime.UtcNow.AddHours(-_config.PrometheusConfig.OrdersChackHours));
                return (recentRegistrations > _config.PrometheusConfig.OrdersChackNumbers) ?
                    HealthCheckResult.Healthy($"OTO Order Numbers: {recentRegistrations}", resultData) :
                    HealthCheckResult.Unhealthy($"OTO Order Numbers: {recentRegistrations}", null, resultData);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Exception during OTO Order Numbers health check");
                return HealthCheckResult.Unhealthy($"Exception during OTO Order Numbers health check", ex, null);
            }
        }
    }
}
