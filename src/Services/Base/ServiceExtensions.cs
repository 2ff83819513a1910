using System;
using AspNetCoreRateLimit;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.Common.Configuration;
using TorroRex.Common.Helpers.Microsoft.Extensions.Configuration;
using TorroRex.Entities.Database.TorroRexOperationsDB;
using TorroRex.Repositories.Repositories.Contracts;
using TorroRex.Repositories.Repositories.Implementation;
using TorroRex.Services.Services.Contracts;
using TorroRex.Services.Services.Contracts.Adjust;
using TorroRex.Services.Services.Implementations;

namespace TorroRex.Services.Base
{
    /// <summary>
    /// Registers the services and gives them out by name. A getter returns null for a service that
    /// is not registered.
    /// </summary>
    public static class ServiceExtensions
    {
        public static IServiceCollection ConfigureServices(this IServiceCollection services, IConfigurationRoot config)
        {
            services.AddDbContext<TorroRexOperationsDB>(o => o.UseNpgsql(config.GetDefaultConnection()));

            services.AddScoped<IHealthService, HealthService>();
            services.AddScoped<IAuthService, AuthService>();
            services.AddScoped<ISessionTokenService, SessionTokenService>();
            services.AddScoped<IUserRepository, UserRepository>();
            services.AddScoped<IUserService, UserService>();
            services.AddScoped<IGlobalSettingsService, GlobalSettingsService>();
            services.AddScoped<IAppVersionService, AppVersionService>();
            services.AddScoped<IArchivingLogsService, ArchivingLogsService>();
            services.AddScoped<IBillFilesSettingsService, BillFilesSettingsService>();

            services.Configure<IpRateLimitOptions>(config.GetSection("IpRateLimiting"));
            services.AddInMemoryRateLimiting();
            services.AddSingleton<IRateLimitConfiguration, RateLimitConfiguration>();
            return services;
        }

        /// <summary>One named client per outside system, its base address from the settings.</summary>
        public static IServiceCollection AddNamedHttpClients(this IServiceCollection services, IConfigurationRoot config)
        {
            services.AddHttpClient("Huawei", c => c.BaseAddress = new Uri(config["Huawei:URL"].TrimEnd('/') + "/"));
            services.AddHttpClient("Semati", c => c.BaseAddress = new Uri(config["Semati:BaseUrl"].TrimEnd('/') + "/"));
            services.AddHttpClient("EtisalTroubleTickets", c => c.BaseAddress = new Uri(config["EtisalTroubleTickets:URL"].TrimEnd('/') + "/"));
            return services;
        }

        /// <summary>Applies the SMPP client library's licence, read from the Smpp:License setting.</summary>
        public static IServiceCollection AddSmppLicense(this IServiceCollection services)
        {
            using var provider = services.BuildServiceProvider();
            Smpp.SmppLicense.SetLicense(provider.GetConfig().Smpp.License);
            return services;
        }

        public static ConfigurationSettings GetConfig(this IServiceProvider services) => services.GetRequiredService<ConfigurationSettings>();

        public static IHealthService GetHealthService(this IServiceProvider services) => services.GetService<IHealthService>();

        public static IAuthService GetAuthService(this IServiceProvider services) => services.GetService<IAuthService>();

        public static ISessionTokenService GetSessionTokenService(this IServiceProvider services) => services.GetService<ISessionTokenService>();

        public static IAdjustService GetAdjustService(this IServiceProvider services) => services.GetService<IAdjustService>();

        public static IUserRepository GetUserRepository(this IServiceProvider services) => services.GetService<IUserRepository>();

        public static IUserService GetUserService(this IServiceProvider services) => services.GetService<IUserService>();

        public static IGlobalSettingsService GetGlobalSettingsService(this IServiceProvider services) => services.GetService<IGlobalSettingsService>();

        public static IAppVersionService GetAppVersionService(this IServiceProvider services) => services.GetService<IAppVersionService>();

        public static IClientService GetClientService(this IServiceProvider services) => services.GetService<IClientService>();

        public static IOtoOrderService GetOtoOrderService(this IServiceProvider services) => services.GetService<IOtoOrderService>();

        public static IDeliveryOTOService GetDeliveryOTOService(this IServiceProvider services) => services.GetService<IDeliveryOTOService>();

        public static IClientActivationService GetClientActivationService(this IServiceProvider services) => services.GetService<IClientActivationService>();
    }
}
