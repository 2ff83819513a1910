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
    #region Delivery Oders

    /// <summary>
    /// Delivery healthcheck
    /// </summary>
    public class OTODeliveryOrderHealthCheck : IHealthCheck
    {
        #region Properties
        readonly ConfigurationSettings _config;
        readonly ILogger<OTODeliveryOrderHealthCheck> _logger;
        readonly IOtoOrderService _otoOrderService;
        #endregion

        #region Init
        public OTODeliveryOrderHealthCheck(IServiceProvider services, ConfigurationSettings config)
        {
            _config = config;
            // Scoped services are unavailable in singletons, use the service provider to get what we need
            _logger = services.GetRequiredService<ILogger<OTODeliveryOrderHealthCheck>>();
            _otoOrderService = services.GetOtoOrderService();
        }
        #endregion
        #region Implementation

        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            try
            {
                var orders = await _otoOrderService.GetTotalsWithData(new
                        OtoOrderParameters()
                { BoughtItemName = "SIM", AddedDate = System.DateTime.UtcNow.Date, DeliveryType = PickupType.Delivery, PerPage = int.MaxValue });
                
                var data = new Dictionary<string, object>();
                data.Add("data", orders.Count.ToString());
                var recentOrders = orders.Data.Count(o => o.AddedDate >= DateTime.UtcNow.AddHours(-_config.PrometheusConfig.OrdersChackHours));
                if (recentOrders > _config.PrometheusConfig.OrdersChackNumbers)
                {
                    return HealthCheckResult.Healthy("OTO Order Numbers: " + recentOrders, data);
                }
                else
                {
                    return HealthCheckResult.Unhealthy("OTO Order Numbers: " + recentOrders, data: data);
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception during OTO Order Numbers health check");
                return HealthCheckResult.Unhealthy("Exception during OTO Order Numbers health check", ex);
            }
        }
        #endregion
    }
    #endregion
}
