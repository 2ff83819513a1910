// Stand-in for prometheus-net.AspNetCore.HealthChecks, which no registry serves here: publishes
// each health check's status as a Prometheus gauge (1 healthy, 0.5 degraded, 0 unhealthy).
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace Prometheus
{
    public static class HealthCheckForwarder
    {
        public static IHealthChecksBuilder ForwardToPrometheus(this IHealthChecksBuilder builder)
        {
            builder.Services.AddSingleton<IHealthCheckPublisher, PrometheusHealthCheckPublisher>();
            return builder;
        }

        private class PrometheusHealthCheckPublisher : IHealthCheckPublisher
        {
            private static readonly Gauge Status = Metrics.CreateGauge("aspnetcore_healthcheck_status",
                "Health check status (1 healthy, 0.5 degraded, 0 unhealthy)", "name");

            public Task PublishAsync(HealthReport report, CancellationToken cancellationToken)
            {
                foreach (var entry in report.Entries)
                    Status.WithLabels(entry.Key).Set(entry.Value.Status == HealthStatus.Healthy ? 1 : entry.Value.Status == HealthStatus.Degraded ? 0.5 : 0);
                return Task.CompletedTask;
            }
        }
    }
}
