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
    public class OtoOrderHealthCheck : IHealthCheck
    {
        private readonly ConfigurationSettings _config;
        private readonly ILogger<OtoOrderHealthCheck> _logger;
        private readonly IOtoOrderService _otoOrderService;
        public OtoOrderHealthCheck(IServiceProvider services, ConfigurationSettings config)
        {
            _config = config;
            _logger = services.GetRequiredService<ILogger<OtoOrderHealthCheck>>();
            _otoOrderService = services.GetOtoOrderService();
        }
        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            try
            {
                var totals = await _otoOrderService.GetTotalsWithData(new OtoOrderParameters()
                {
                    BoughtItemName = "SIM",
                    Status = OrderOtoStatus.Finished,
                    AddedDate = DateTime.UtcNow.Date,
                    PerPage = int.MaxValue
                });

                var resultData = new Dictionary<string, object>()
                {
                    {"data",totals.Count.ToString()}
                };
                var recentOrders = totals.Data.Count(o => o.AddedDate >= DateTime.UtcNow.AddHours(-_config.PrometheusConfig.OrdersChackHours));
                return (recentOrders > _config.PrometheusConfig.OrdersChackNumbers) ?
                    HealthCheckResult.Healthy($"OTO Order Numbers: {recentOrders}", resultData) :
                    HealthCheckResult.Unhealthy($"OTO Order Numbers: {recentOrders}", null, resultData);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Exception during OTO Order Numbers health check");
                return HealthCheckResult.Unhealthy($"Exception during OTO Order Numbers health check", ex, null);
            }
        }
    }
}
