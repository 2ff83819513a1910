using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using TorroRex.Common.Configuration;
using TorroRex.Entities.API.WebParams;
using TorroRex.Entities.Enums;
using TorroRex.Services.Services.Contracts;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TorroRex.API.HealthCheck
{
    public class OtpOrderHealthCheck : IHealthCheck
    {
        private readonly ConfigurationSettings _config;
        private readonly ILogger<OtpOrderHealthCheck> _logger;
        private readonly IOTPCodeService _otpCodeService;
        
        public OtpOrderHealthCheck(IServiceProvider services, ConfigurationSettings config)
        {
            _config = config;
            _logger = services.GetRequiredService<ILogger<OtpOrderHealthCheck>>();
            _otpCodeService = services.GetRequiredService<IOTPCodeService>();
        }
        public async Task<HealthCheckResult> CheckHealthAsync(HealthCheckContext context, CancellationToken cancellationToken = default)
        {
            try
            {
                var totals = await  _otpCodeService.GetTotals(new OtpCodeParameters()
                {
                    AddedDate = DateTime.UtcNow.AddHours(-_config.PrometheusConfig.OrdersChackHours)
                });

                var resultData = new Dictionary<string, object>()
                {
                    {"data",totals.Count.ToString()}
                };
                return (totals.Count > _config.PrometheusConfig.OtpChackNumbers) ?
                    HealthCheckResult.Healthy($"OTP Requests Numbers: {totals.Count}", resultData) :
                    HealthCheckResult.Unhealthy($"OTP Requests Numbers: {totals.Count}", null, resultData);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, $"Exception during OTP Requests Numbers health check");
                return HealthCheckResult.Unhealthy($"Exception during OTP Requests Numbers health check", ex, null);
            }
        }
    }
}
