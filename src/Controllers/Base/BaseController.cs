/*
 * Root controller base that resolves shared services once per instance and exposes helpers for
 * reading the caller's identity from the request. The constructor takes a logger, the hosting
 * environment and ConfigurationSettings from the service provider. The getters forward to
 * extension methods on Request, and GetDeviceType is a virtual hook that returns PublicWeb unless
 * a derived controller overrides it.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using TorroRex.API.Extensions;
using TorroRex.Common.Configuration;
using TorroRex.Entities.Enums;
using System;
using System.IO;
using System.Threading.Tasks;

namespace TorroRex.API.Controllers.Base
{
    public abstract class BaseController : Controller
    {
        protected readonly IServiceProvider _services;
        protected readonly ILogger _logger;
        protected readonly IWebHostEnvironment _env;
        protected readonly ConfigurationSettings _configurationSettings;
        protected readonly IMemoryCache _cache;

        public BaseController(IServiceProvider services, IMemoryCache cache)
        {
            _services = services;
            // Because the logger is created from GetType(), its category is the concrete derived
            // controller, not this base class.
            _logger = services.GetRequiredService<ILoggerFactory>().CreateLogger(GetType());
            _env = services.GetRequiredService<IWebHostEnvironment>();
            // Unlike the GetRequiredService calls above, GetService returns null when
            // ConfigurationSettings itself is not registered, so this field can be null.
            _configurationSettings = services.GetService<ConfigurationSettings>();
            _cache = cache;
        }

        [NonAction]
        public async Task<byte[]> StreamToArray(Stream body)
        {
            // This copies from the stream's current position to its end. Only the MemoryStream is
            // disposed; the caller's stream is left open.
            using var memoryStream = new MemoryStream();

            await body.CopyToAsync(memoryStream);
            return memoryStream.ToArray();
        }

        [NonAction]
        public int? GetCurrentClientId()
        {
            return Request.GetCurrentClientId();
        }

        [NonAction]
        public string GetClientPhoneNumber()
        {
            return Request.GetClientPhoneNumber();
        }

        [NonAction]
        public int? GetPrimaryClientId()
        {
            return Request.GetPrimaryClientId();
        }

        [NonAction]
        public int? GetCurrentGameId()
        {
            return Request.GetCurrentGameId();
        }

        [NonAction]
        public SessionTokenType GetClientDeviceType()
        {
            return Request.GetClientDeviceType().Value;
        }

        [NonAction]
        public string GetDeviceAdsId()
        {
            return Request.GetDeviceAdsId();
        }

        [NonAction]
        public string GetDeviceId()
        {
            return Request.GetDeviceId();
        }

        [NonAction]
        public virtual DeviceType GetDeviceType()
        {
            return DeviceType.PublicWeb;
        }

    }
}
