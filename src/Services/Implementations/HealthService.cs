using System;
using System.Linq;
using System.Threading.Tasks;
using Hangfire;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using TorroRex.Common.Configuration;
using TorroRex.Common.Helpers;
using TorroRex.Entities.API.Models.HealthCheck;
using TorroRex.Services.Services.Contracts;

namespace TorroRex.Services.Services.Implementations
{
    public class HealthService : IHealthService
    {
        private readonly IServiceProvider _services;
        private readonly ConfigurationSettings _config;
        private readonly ILogger<HealthService> _logger;

        public HealthService(IServiceProvider services, ConfigurationSettings config, ILogger<HealthService> logger)
        {
            _services = services;
            _config = config;
            _logger = logger;
        }

        public async Task<HealthCheckResponse> CheckServiceHealth()
        {
            var registrations = _services.GetRequiredService<IOptions<HealthCheckServiceOptions>>().Value.Registrations;
            var results = await Task.WhenAll(registrations.Select(Check));
            return new HealthCheckResponse
            {
                Status = results.All(r => r.Status == nameof(HealthStatus.Healthy)) ? nameof(HealthStatus.Healthy) : nameof(HealthStatus.Unhealthy),
                Results = results.ToList()
            };
        }

        public async Task CheckHealthAndReport()
        {
            var health = await CheckServiceHealth();
            foreach (var result in health.Results.Where(r => r.Status != nameof(HealthStatus.Healthy)))
                SendHealthReportMail(result);
        }

        public async Task CheckAndReschedule()
        {
            await CheckHealthAndReport();
            _services.GetRequiredService<IBackgroundJobClient>()
                .Schedule<IHealthService>(s => s.CheckAndReschedule(), _config.PrometheusConfig.ScheduleInterval);
        }

        public void SendHealthReportMail(ServiceHealthCheckResult result)
        {
            try
            {
                MailHelper.SendAsync(_config.Email, _config.Email.HealthReportTo,
                    $"[{_config.General.Environment}] Health report: {result.Name} is {result.Status}",
                    $"{result.Name}: {result.Status}\n{result.Description}").GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Health report mail for {name} was not sent", result.Name);
            }
        }

        /// <summary>Runs one check in a scope of its own; a check that cannot be made or that throws is unhealthy with the reason.</summary>
        private async Task<ServiceHealthCheckResult> Check(HealthCheckRegistration registration)
        {
            try
            {
                using var scope = _services.CreateScope();
                var check = registration.Factory(scope.ServiceProvider);
                var result = await check.CheckHealthAsync(new HealthCheckContext { Registration = registration });
                return new ServiceHealthCheckResult(registration.Name, result.Status.ToString(),
                    result.Exception == null ? result.Description : $"{result.Description}: {result.Exception.Message}", result.Data);
            }
            catch (Exception ex)
            {
                return new ServiceHealthCheckResult(registration.Name, nameof(HealthStatus.Unhealthy), ex.Message, null);
            }
        }
    }
}
