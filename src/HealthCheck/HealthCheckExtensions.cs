using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Prometheus;
using System.Net.Sockets;

namespace TorroRex.API.HealthCheck
{
    public static class HealthCheckExtensions
    {
        public static IHealthChecksBuilder AddServiceHealth(this IHealthChecksBuilder builder, IConfigurationRoot
            config)
        {
            return builder
                .AddCheck<OtoServiceHealthCheck>("OTO service")
                .AddCheck<HuaweiServiceHealthCheck>("Huawei service")
                .AddCheck<SematiServiceHealthCheck>("Semati service")
                .AddCheck<SmtpHealthCheck>("SMTP")
                .AddCheck<SmppHealthCheck>("SMPP")
                .AddCheck<EtisalHealthCheck>("Etisal")
                .AddCheck<DiskSpaceHealthCheck>("DiskSpace")
                .AddCheck<OtpOrderHealthCheck>("Otp Orders")
                .AddCheck<OtoOrderHealthCheck>("Oto Orders")
                .AddCheck<RegistrationHealthCheck>("Registrations")
                .AddCheck<ActivationHealthCheck>("Activations")
                .AddCheck<OTODeliveryOrderHealthCheck>("Deliviry Orders")
                .AddCheck<OTOEsimOrderHealthCheck>("Esim Orders")
                .AddCheck<OTOPortInOrderHealthCheck>("PortIn Orders")
                .AddCheck<MemoryPerformanceHealthCheck>("Memory")
                .AddCheck<DatabaseSessionHealthCheck>("Database Sessions")
                .AddCheck<PaymentGetwayHealthCheck>("Payment Getway")
                .AddNpgSql(connectionString: config.GetConnectionString("DefaultConnection"))
                .ForwardToPrometheus();
        }


    }
}
