/*
 * Base for app-facing controllers that turns the current request into client details. Most helpers
 * delegate to extension methods on Request. GetDeviceType combines the session token type,
 * operating system and Android type into one DeviceType, replacing BaseController's PublicWeb
 * default. SetAdjustEventsTrackingData then copies that device type, along with the ads id and
 * device id, onto an IAdjustEventsTrack object.
 */
using System;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using TorroRex.API.Extensions;
using TorroRex.Entities.Enums;
using TorroRex.Services.Base;
using TorroRex.Services.Services.Contracts;
using TorroRex.Services.Services.Contracts.Adjust;

namespace TorroRex.API.Controllers.Base
{
    [ApiController]
    public abstract class BaseAppController : BaseController
    {
        protected readonly IAdjustService _adjustService;
        /// <summary>
        /// The service behind _adjustService is resolved once per controller instance, so derived
        /// controllers can use the field directly.
        /// </summary>
        public BaseAppController(IServiceProvider services, IMemoryCache cache) : base(services, cache)
        {
            _adjustService = services.GetAdjustService();
        }

        [NonAction]
        public ServiceLanguage GetClientLanguage()
        {
            return Request.GetClientLanguage();
        }

        [NonAction]
        public string GetClientIPAddress()
        {
            return Request.GetClientIPAddress();
        }

        [NonAction]
        public Version GetClientVersion()
        {
            return Request.GetClientVersion();
        }

        [NonAction]
        public ClientOperatingSystem GetClientOperatingSystem()
        {
            return Request.GetClientOperatingSystem();
        }

        [NonAction]
        public AndroidType GetAndroidType()
        {
            return Request.GetAndroidType();
        }

        /// <summary>
        /// The checks use ==, so only an exact MobileApp or PublicWebPages value matches. For
        /// example, a MobileApp request on Android whose AndroidType is neither Battlefy nor Huawei
        /// falls through to Unknown, as does any operating system other than Android or iOS.
        /// </summary>
        [NonAction]
        public override DeviceType GetDeviceType()
        {
            // Check if the request is public web pages
            if (GetClientDeviceType() == SessionTokenType.PublicWebPages)
                return DeviceType.PublicWeb;

            if (GetClientDeviceType() == SessionTokenType.MobileApp)
            {
                // Android
                if (GetClientOperatingSystem() == ClientOperatingSystem.Android)
                {
                    if (GetAndroidType() == AndroidType.Battlefy)
                        return DeviceType.AndroidBattlefy;
                    else if (GetAndroidType() == AndroidType.Huawei)
                        return DeviceType.AndroidHuawei;
                }

                // iOS
                else if (GetClientOperatingSystem() == ClientOperatingSystem.iOS)
                    return DeviceType.iPhone;
            }

            return DeviceType.Unknown;
        }

        [NonAction]
        public string GetHyperPayNotifIV()
        {
            // Both GetHyperPayNotifIV and GetHyperPayNotifAuthTag return null rather than an empty
            // string when their header is absent.
            if (!Request.Headers.ContainsKey("X-Initialization-Vector"))
                return null;

            return Request.Headers["X-Initialization-Vector"].ToString();
        }

        [NonAction]
        public string GetHyperPayNotifAuthTag()
        {
            if (!Request.Headers.ContainsKey("X-Authentication-Tag"))
                return null;

            return Request.Headers["X-Authentication-Tag"].ToString();
        }

        /// <summary>
        /// This overwrites all three tracking fields from the current request. The device type
        /// comes from the override above, not from BaseController's PublicWeb default.
        /// </summary>
        protected void SetAdjustEventsTrackingData(IAdjustEventsTrack adjustEventsTrack)
        {
            adjustEventsTrack.DeviceType = GetDeviceType();
            adjustEventsTrack.DeviceAdsId = GetDeviceAdsId();
            adjustEventsTrack.DeviceId = GetDeviceId();
        }

    }
}
