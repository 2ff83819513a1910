/*
 * Configures the web API host: it registers services and settings, runs database migrations while
 * services are still being registered, builds the request pipeline and schedules background jobs.
 * ConfigureServices builds the configuration from JSON files and environment variables and reads
 * it through a temporary service provider. It then binds that configuration to
 * ConfigurationSettings and builds a second provider from everything registered so far so
 * UpdateDatabase can run FluentMigrator, so a failed migration stops the host from starting.
 * Configure resolves the bound settings again, orders the middleware, and registers Hangfire
 * recurring jobs whose presence and schedule depend on settings flags.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using AspNetCoreRateLimit;
using Hangfire;
using Hangfire.Dashboard;
using Hangfire.PostgreSql;
using Microsoft.ApplicationInsights.SnapshotCollector;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.HttpOverrides;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NSwag.AspNetCore;
using NSwag.Generation.Processors.Security;
using Prometheus;
using TorroRex.API.Extensions;
using TorroRex.API.Filters;
using TorroRex.API.Helpers;
using TorroRex.API.HealthCheck;
using TorroRex.API.Middleware;
using TorroRex.Common.Configuration;
using TorroRex.Common.Helpers.Microsoft.Extensions.Configuration;
using TorroRex.Data.Migrations;
using TorroRex.Entities.API.Base;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using FluentMigrator.Runner;
using Newtonsoft.Json.Serialization;
using ServiceHealthCheckResult = TorroRex.Entities.API.Models.HealthCheck.ServiceHealthCheckResult;

namespace TorroRex.API
{
    public class Startup
    {
        /// <summary>
        /// Kept so that ConfigureServices and UpdateDatabase can read the content root and
        /// environment name, which are not passed to them.
        /// </summary>
        private readonly IWebHostEnvironment _env;
        private IConfiguration Configuration { get; }

        public Startup(IWebHostEnvironment env)
        {
            _env = env;
        }

        public void ConfigureServices(IServiceCollection services)
        {

            // Both JSON files are optional and reload on change; environment variables are added
            // last, so they override file values with the same key. Build returns an
            // IConfigurationRoot, which is the type the temporary provider below resolves.
            services.AddScoped(v => new ConfigurationBuilder()
                .SetBasePath(_env.ContentRootPath)
                .AddJsonFile("appsettings.json", true, true)
                .AddJsonFile("appsettings." + _env.EnvironmentName + ".json", true, true)
                .AddEnvironmentVariables().Build());

            services.AddLogging(builder =>
            {
                 // An empty category prefix matches every category, so the Application Insights
                 // logger provider receives Information and above from all loggers.
                 builder.AddFilter<Microsoft.Azure.WebJobs.Logging.ApplicationInsights.ApplicationInsightsLoggerProvider>("", LogLevel.Information);
            });

#pragma warning disable ASP0000
            // ReSharper disable once InconsistentNaming
            var _config = services.BuildServiceProvider().CreateScope().ServiceProvider.GetService<IConfigurationRoot>();
#pragma warning restore ASP0000

            // _config comes from a provider built only to resolve the configuration registered
            // above; binding it here also lets ConfigurationSettings be injected directly, because
            // the transient factory unwraps IOptions on each request.
            services.Configure<ConfigurationSettings>(_config);
            services.AddTransient(s => s.GetService<Microsoft.Extensions.Options.IOptions<ConfigurationSettings>>().Value);

            services.AddMemoryCache();
            // Register app services
            services.ConfigureServices(_config);

            // Register Http Services
            services.AddNamedHttpClients(_config);

            //Register Application Insight
            services.AddApplicationInsightsTelemetry(_config);
            services.AddSnapshotCollector(sc =>
            {
                // Snapshots are also collected when running in developer mode, and at most 50 are
                // taken per day.
                sc.IsEnabledInDeveloperMode = true;
                sc.SnapshotsPerDayLimit = 50;
            });

            // Only the CORS services are registered here; the allowed origins are applied in
            // Configure.
            services.AddCors();

            // Add Hangfire services.
            services.AddHangfire(x => x
                .SetDataCompatibilityLevel(CompatibilityLevel.Version_170)
                .UseSimpleAssemblyNameTypeSerializer()
                .UseRecommendedSerializerSettings()
                .UsePostgreSqlStorage(o => o.UseNpgsqlConnection(_config.GetDefaultConnection())));

            // Add the processing server as IHostedService
            services.AddHangfireServer();

            services.AddMvc(v =>
            {
                // MVC runs global filters of the same kind that have equal Order values in the
                // order they were added, so basic auth is checked before the session-token
                // filters.
                v.Filters.Add<BasicAuthFilter>();
                v.Filters.Add<SessionTokenAuthenticateFilter>();
                v.Filters.Add<SessionTokenAuthorizeFilter>();
                // Must stay false while Configure uses UseMvc, which does not work with endpoint
                // routing enabled.
                v.EnableEndpointRouting = false;
                v.Conventions.Add(new FromUnixTimestampConvention());
            }).ConfigureApiBehaviorOptions(options =>
            {
                options.InvalidModelStateResponseFactory = actionContext =>
                {
                    // Any model validation failure becomes a 400 whose body is built from the
                    // model state and the language the request reports.
                    return new BadRequestObjectResult(new ErrorResponseModelDTO(actionContext.ModelState, actionContext.HttpContext.Request.GetClientLanguage()));
                };
            });

            services.AddControllers(opt =>
            {
                // Inserted at index 0 so it is consulted before the built-in binder providers can
                // claim the same parameters.
                opt.ModelBinderProviders.Insert(0, new UnixTimestampModelBinderProvider());
            }).AddNewtonsoftJson(opt =>
            {
                // Responses use camelCase names, ignore reference loops instead of throwing, leave
                // out null properties, and write enums as their names.
                opt.SerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();
                opt.SerializerSettings.ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore;
                opt.SerializerSettings.NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore;
                opt.SerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
            });

            // Service health checks get their targets from the same configuration.
            services.AddHealthChecks().AddServiceHealth(_config);

            // Add migration service
            services.AddFluentMigratorCore()
                .ConfigureRunner(rb => rb
                    .AddPostgres()
                    .WithGlobalConnectionString(_config.GetDefaultConnection())
                    .ScanIn(typeof(M201901231233_FirstMigration).Assembly).For.Migrations())
                .AddLogging(lb => lb.AddFluentMigratorConsole())
                .BuildServiceProvider(false);
#pragma warning disable ASP0000
            // Built from every registration so far, so the migration runner, logger, settings and
            // health service can all be resolved; the scope and provider are disposed when
            // ConfigureServices returns.
            using var migrationServices = services.BuildServiceProvider();
            using var migrationScope = migrationServices.CreateScope();
            var serviceProvider = migrationScope.ServiceProvider;
#pragma warning restore ASP0000

            // Runs synchronously before the remaining registrations, so any exception it rethrows
            // aborts startup.
            UpdateDatabase(serviceProvider);


            services.AddOpenApiDocument(options =>
             {
                 // Declares two security scopes, HEADER and GUEST, on operations and adds a
                 // required header parameter to the generated OpenAPI document.
                 options.OperationProcessors.Add(new OperationSecurityScopeProcessor("HEADER"));
                 options.OperationProcessors.Add(new OperationSecurityScopeProcessor("GUEST"));
                 options.OperationProcessors.Add(new AddRequiredHeaderParameter());
             });

            // GetValue returns false when the key is missing, so the license services are
            // registered only when the setting is explicitly true.
            if (_config.GetValue<bool>("General:UseSmppLicense"))
            {
                services.AddSmppLicense();
            }
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // Settings are read from a scope of the root provider, so the flags below reflect
            // configuration as it stood at startup.
            var config = app.ApplicationServices.CreateScope().ServiceProvider.GetConfig();

            // Placed first so that rate limiting, HTTPS redirection and logging see the client IP
            // and scheme from the forwarded headers rather than those of the proxy.
            app.UseForwardedHeaders(new ForwardedHeadersOptions
            {
                // This is in case your application is behind a load balancer (like nginx) so that it loads the X-Forwarded-For header
                ForwardedHeaders = ForwardedHeaders.XForwardedFor | ForwardedHeaders.XForwardedProto
            });
            // Register IpRateLimit middleware
            app.UseIpRateLimiting();
          
            if (env.IsDevelopment())
                app.UseDeveloperExceptionPage();

            app.UseStaticFiles();
            // Redirection runs after static files, so static files are served over whichever
            // scheme the request used.
            app.UseHttpsRedirection();
            if (config.General.EnableAPILogger)
            {
                app.UseMiddleware<ApiLoggerMiddleware>();
            }

            app.UseMiddleware<ApiEventMiddleware>();

            // Exception handling only covers components registered after it, such as CORS and MVC;
            // exceptions thrown in the logger or event middleware do not pass through it.
            app.UseMiddleware<ApiExceptionMiddleware>();

            // Must precede UseMvc so that controller responses carry the CORS headers for the
            // configured origins.
            app.UseCors(options => options
                    .WithOrigins(config.Cors.Origins)
                    .AllowAnyMethod()
                    .AllowAnyHeader()
            );
            app.UseMvc();
            app.UseRouting();

            app.UseEndpoints(endpoints =>
            {
                // Prometheus metrics are served through endpoint routing, separately from the
                // controllers that UseMvc serves.
                endpoints.MapMetrics("/metrics");
            });
            // The dashboard filter receives the root provider to decide access to /hangfire.
            app.UseHangfireDashboard("/hangfire", new DashboardOptions { Authorization = new[] { new HangfireDashboardFilter(app.ApplicationServices) } });
            // Registered globally, so it applies to every job this process creates or performs,
            // including the ones below.
            GlobalJobFilters.Filters.Add(new ProlongExpirationTimeAttribute());

            #region Recurring jobs

            // Check And Report Health
            if (config.General.IsProduction() && config.PrometheusConfig.EnableHealthCheck)
            {
                // AddOrUpdate runs on every startup and matches jobs by id, so renaming an id
                // creates a second job and leaves the old one in storage.
                RecurringJob.AddOrUpdate<IHealthService>("Check Health And Repoet",
                    s => s.CheckHealthAndReport(),
                    config.PrometheusConfig.HealthCheckReportInterval);
                // Besides the recurring report, a single one-off run is queued, delayed by
                // ScheduleInterval from startup.
                BackgroundJob.Schedule<IHealthService>(
                    s => s.CheckAndReschedule(),
                    config.PrometheusConfig.ScheduleInterval);
            }

            // Each job is registered only when this flag is on; turning it off does not remove
            // jobs already stored.
            if (config.General.EnableHangfireJobs)
            {
                // Update primary plans package IDs
                RecurringJob.AddOrUpdate<IPrimaryPlanService>("Update primary plans",
                    x => x.RefreshPrimaryPlans(),
                    Cron.Daily(1, 20));

                // Update addons and roaming plans package IDs and valid fees
                RecurringJob.AddOrUpdate<ISecondaryPlanService>("Update addons and roaming plans",
                    x => x.RefreshSecondaryPlans(),
                    Cron.Daily(1, 30));

                // Send sim order report
                RecurringJob.AddOrUpdate<IReportService>("Send sim order report email",
                    x => x.SendSimOrderReportEmail(),
                    env.IsProduction()
                        ? Cron.Weekly()
                        : Cron.Daily(1, 50));
                       // Runs daily at 01:00. The job above runs weekly in production and daily at
                       // 01:50 elsewhere.
                       RecurringJob.AddOrUpdate<IBenefitService>("Hard Delete Benefits",
                    x => x.DeleteBenefitsJob(),
                    Cron.Daily(1));

                //Logs rotation
                RecurringJob.AddOrUpdate<IArchivingLogsService>("Archiving Logs C",
                x => x.ArchiveLogs(config.LogsDirectory.AppLog, config.LogsDirectory.PeriodType, config.LogsDirectory.Period),
                 "0 */4 * * *");
                // Both archiving jobs run at minute 0 of every fourth hour with the same period
                // settings and differ only in the log directory.
                RecurringJob.AddOrUpdate<IArchivingLogsService>("Archiving Logs D",
                    x => x.ArchiveLogs(config.LogsDirectory.AllLog, config.LogsDirectory.PeriodType, config.LogsDirectory.Period),
                     "0 */4 * * *");

                RecurringJob.AddOrUpdate<IBillFilesSettingsService>("delete Bill Files",
                    x => x.DeleteAllBillFiles(config.BillDirectory.Path),
                 Cron.Daily((config.BillDirectory.Hour + (config.BillDirectory.Minute + 10) / 60) % 24, (config.BillDirectory.Minute + 10) % 60));

                // The three payment windows each fire at 21:00 on three consecutive days; in a
                // month without days 29 or 30, the Day 28 window fires only on the dates that
                // exist.
                RecurringJob.AddOrUpdate<IHyperPayService>("Auto Payment - Day 28",
                    x => x.MakeRecurringPayment(),
                    "0 21 28,29,30 * *");

                RecurringJob.AddOrUpdate<IHyperPayService>("Auto Payment - Day 15",
                    x => x.MakeRecurringPayment(),
                    "0 21 15,16,17 * *");

                RecurringJob.AddOrUpdate<IHyperPayService>("Auto Payment - Day 1",
                    x => x.MakeRecurringPayment(),
                    "0 21 1,2,3 * *");

                // Refund retries run daily at 01:00.
                RecurringJob.AddOrUpdate<IHyperPayService>("Retry Refund",
                    x => x.RetryRefund(),
                    Cron.Daily(1));

                if(config.HyperPayConfig.EnableRecurringJob)
                {
                    // The interval is passed straight through as a cron expression from
                    // configuration.
                    RecurringJob.AddOrUpdate<IHyperPayService>("Hyperpay Update Pending Payments",
                    x => x.UpdateStatusForAllPending(),
                    config.HyperPayConfig.RecurringJobInterval);
                }

                if(config.General.EnableActivation)
                {
                    // Runs at minute 0 of every third hour, and only while activation is enabled.
                    RecurringJob.AddOrUpdate<IOnboardingService>("Retry Extra-SIM Activation",
                        x => x.RetryExtraSimActivation(),
                        "0 */3 * * *");
                }

                // The subscribe and unsubscribe jobs share one configured cron interval, so they
                // are due at the same times.
                RecurringJob.AddOrUpdate<IBlueHuaweiService>("BlueService Process SubscribeToJunior Package BSS Calls",
                   x => x.SubscribeToJunior(),
                  config.BlueConfig.CronJobInterval);

                RecurringJob.AddOrUpdate<IBlueHuaweiService>("BlueService Process UnSubscribeFromJunior Package BSS Calls ",
                 x => x.UnSubscribeFromJunior(),
                config.BlueConfig.CronJobInterval);

                // Uses the same day-28 window as the first payment job, at 21:00 on days 28, 29
                // and 30.
                RecurringJob.AddOrUpdate<IOfferingHuaweiService>("Change CreditLimit - Day 28",
                    x => x.ChangeCreditLimit(),
                    "0 21 28,29,30 * *");
            }

            #endregion

            // The OpenAPI document, Swagger UI and ReDoc are all exposed only when this setting is
            // on.
            if (config.General.IsSwaggerEnabled)
            {
                app.UseOpenApi(OpenApiHelper.OpenApiConfigure());
                app.UseSwaggerUi(OpenApiHelper.SwaggerUi3Configure());
                app.UseReDoc(OpenApiHelper.ReDocConfigure());
            }
        }

        /// <summary>
        /// Every dependency is resolved from the migration scope built in ConfigureServices; a
        /// missing registration throws here, before any migration runs.
        /// </summary>
        private void UpdateDatabase(IServiceProvider serviceProvider)
        {
            var migrator = serviceProvider.GetRequiredService<IMigrationRunner>();
            var logger = serviceProvider.GetRequiredService<ILogger<Startup>>();
            var config = serviceProvider.GetRequiredService<ConfigurationSettings>();
            var healthService = serviceProvider.GetRequiredService<IHealthService>();

            // Migration names are checked only in Development, so a naming error elsewhere goes
            // unnoticed until it reaches a Development run.
            if (_env.IsDevelopment())
                ValidateMigrationsName();

            var host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
            logger.LogInformation("ENV: {ip}", config.General.Environment);
            // The host counts as the migration server only if one of its resolved addresses equals
            // this literal address.
            var isAppServer = host.AddressList.Contains(System.Net.IPAddress.Parse("10.217.47.10"));
            logger.LogInformation("Migration runner server: {yesorno}", isAppServer);
            try
            {
                // In production only the app server migrates; every other environment migrates at
                // startup.
                if (config.General.IsProduction() & isAppServer)
                {
                    // Production hosts without that address skip migrations entirely.
                    migrator.MigrateUp();
                }
                else if (!config.General.IsProduction())
                {
                    // Non-production environments migrate on every startup, on every host.
                    migrator.MigrateUp();
                }
            }
            catch (Exception ex)
            {
                // The message carries a fixed tag and importance marker, so the failure can be
                // found in the logs.
                logger.LogError(ex, "[ HealthCheck ] | Important | " + ex.Message);

                // A database health report is mailed before rethrowing, so the failure is reported
                // even though the host then stops.
                healthService.SendHealthReportMail(new ServiceHealthCheckResult("DataBase", "UnHealth", ex.Message, null ));
                // Rethrowing with the original as the inner exception aborts startup and keeps the
                // original stack trace.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Throws if any concrete migration class fails the naming rule or its first attribute
        /// argument does not match the timestamp in its name.
        /// </summary>
        private static void ValidateMigrationsName()
        {
            var allTypes = AppDomain.CurrentDomain.GetAssemblies().SelectMany(x => x.GetTypes()).ToList();
            // The rule is M, then a 12-digit timestamp made of year 20xx, month, day, hour and
            // minute, then an underscore and a name; M201901231233_FirstMigration passes with the
            // timestamp 201901231233.
            const string pattern = @"M20\d{2}(0[1-9]|1[0-2])(0[1-9]|[12]\d|3[01])\d{2}\d{2}_.+";

            var rgx = new Regex(pattern);
            // Only non-abstract classes that derive from Migration and sit in assemblies whose
            // full name contains Entities are checked.
            var violators = allTypes.Where(m => typeof(FluentMigrator.Migration).IsAssignableFrom(m)
                                            && m.Assembly.FullName.Contains("Entities")
                                            && !m.IsInterface
                                            && !m.IsAbstract)
                                      .ToList()
                                      .Where(m =>
                                      {
                                          // A matching name must also have a first custom
                                          // attribute whose first constructor argument, as text,
                                          // equals characters 1 to 12 of the name; a class with no
                                          // attributes compares null and is reported.
                                          if (rgx.Match(m.Name).Success)
                                              return m.CustomAttributes.FirstOrDefault()?.ConstructorArguments[0].Value.ToString() !=
                                                     m.Name.Substring(1, 12);
                                          // Names that fail the pattern are reported without
                                          // checking their attributes.
                                          return true;
                                      });
            if (violators != null && violators.Any())
            {
                // The query is evaluated here, and each violating type is listed by its full name.
                var invalidMigrationNames = string.Join(", ", violators);
                throw new Exception("Invalid migration name or migration attribute value: " + invalidMigrationNames);
            }
        }
    }
}
