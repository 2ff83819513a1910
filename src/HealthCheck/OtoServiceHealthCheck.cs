using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TorroRex.API.HealthCheck
{
    public class OtoServiceHealthCheck:IHealthCheck
    {
        private const string OkResponse = "ok";
        private readonly IDeliveryOTOService _deliveryOTOService;
        private readonly ILogger<OtoServiceHealthCheck> _logger;
        public OtoServiceHealthCheck(IServiceProvider services)
        {
            _deliveryOTOService = services.GetDeliveryOTOService();
            _logger = services.GetRequiredService<ILogger<OtoServiceHealthCheck>>() ;
        }
        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            try
            {
                var response = await _deliveryOTOService.HealthCheck();
                var isOK = response.Status == OkResponse;
                return (isOK) ?
                    HealthCheckResult.Healthy($"OTO service status: {isOK}") :
                    HealthCheckResult.Unhealthy($"OTO service status: {isOK}");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Exception during OTO service health check");
                return HealthCheckResult.Unhealthy($"Exception during OTO service health check", ex);
            }
        }
    }
}
