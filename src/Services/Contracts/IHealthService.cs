using System.Threading.Tasks;
using TorroRex.Entities.API.Models.HealthCheck;

namespace TorroRex.Services.Services.Contracts
{
    public interface IHealthService
    {
        /// <summary>Runs every registered health check and reports each one.</summary>
        Task<HealthCheckResponse> CheckServiceHealth();

        /// <summary>Runs the checks and mails a report of each unhealthy one.</summary>
        Task CheckHealthAndReport();

        /// <summary>Checks and reports, then schedules itself again after PrometheusConfig.ScheduleInterval.</summary>
        Task CheckAndReschedule();

        void SendHealthReportMail(ServiceHealthCheckResult result);
    }
}
