using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Prometheus;
using TorroRex.API.Extensions;
using TorroRex.Common.Exceptions;
using TorroRex.Common.Extensions;
using TorroRex.Entities.API.Base;
using TorroRex.Entities.Database.TorroRexOperationsDB;

namespace TorroRex.API.Middleware
{
    /// <summary>Logs each call: who made it, its parameters with the sensitive ones masked, its status and time.</summary>
    public class ApiLoggerMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly ILogger<ApiLoggerMiddleware> _logger;

        public ApiLoggerMiddleware(RequestDelegate next, ILogger<ApiLoggerMiddleware> logger)
        {
            _next = next;
            _logger = logger;
        }

        public async Task Invoke(HttpContext context)
        {
            var parameters = await context.GetRequestParameters();
            var watch = Stopwatch.StartNew();
            await _next(context);
            _logger.LogInformation("API {method} {path} by {user} from {ip}: {status} in {elapsed} ms; parameters {parameters}",
                context.Request.Method, context.Request.Path, context.GetUserName(), context.GetClientIPAddress(),
                context.Response.StatusCode, watch.ElapsedMilliseconds, parameters);
        }
    }

    /// <summary>Counts each call by method and status in the api_requests_total metric (/metrics).</summary>
    public class ApiEventMiddleware
    {
        private static readonly Counter Requests = Metrics.CreateCounter("api_requests_total", "API calls by method and status", "method", "status");
        private readonly RequestDelegate _next;

        public ApiEventMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            await _next(context);
            Requests.WithLabels(context.Request.Method, context.Response.StatusCode.ToString()).Inc();
        }
    }

    /// <summary>
    /// Answers a KSAException with 400 and anything else with 500, with an ErrorResponseModelDTO in
    /// the client's language. An outside system's code ("Source.Code") without a text of its own
    /// takes the text of its third-party error.
    /// </summary>
    public class ApiExceptionMiddleware
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
            NullValueHandling = NullValueHandling.Ignore
        };
        private readonly RequestDelegate _next;
        private readonly ILogger<ApiExceptionMiddleware> _logger;

        public ApiExceptionMiddleware(RequestDelegate next, ILogger<ApiExceptionMiddleware> logger)
        {
            _next = next;
            _logger = logger;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                await _next(context);
            }
            catch (Exception ex) when (!context.Response.HasStarted)
            {
                var refused = ex as KSAException;
                if (refused == null)
                    _logger.LogError(ex, "Unhandled exception on {method} {path}", context.Request.Method, context.Request.Path);
                context.Response.Clear();
                context.Response.StatusCode = refused != null ? StatusCodes.Status400BadRequest : StatusCodes.Status500InternalServerError;
                context.Response.ContentType = "application/json";
                var language = context.Request.GetClientLanguage();
                var error = new ErrorResponseModelDTO(refused?.Code ?? KSAExceptionCode.General.ERR, language);
                if (error.Message == error.Code && error.Code.Contains('.'))
                {
                    var (source, code) = (error.Code.Split('.')[0], error.Code.Substring(error.Code.IndexOf('.') + 1));
                    var text = await context.RequestServices.GetRequiredService<TorroRexOperationsDB>().ThirdPartyErrors.AsNoTracking()
                        .FirstOrDefaultAsync(e => e.Source == source && e.Code == code);
                    error.Message = text == null ? error.Message : language.Localize(text.MessageEn, text.MessageAr);
                }
                await context.Response.WriteAsync(JsonConvert.SerializeObject(error, JsonSettings));
            }
        }
    }
}
