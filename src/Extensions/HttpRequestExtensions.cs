/*
 * Reads client context from an ASP.NET Core request: the session token identity placed on
 * HttpContext.User, and custom X- headers for device type, language, version, operating system and
 * device ids. GetDeviceType combines three of these header readers into one DeviceType.
 * GetRequestParameters turns the query string or the buffered body into text, masking credential
 * fields through RemoveSensitiveParameters. It rewinds the body so later readers still see the
 * whole request.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TorroRex.Common.Extensions;
using TorroRex.Entities.Database.Models;
using TorroRex.Entities.Enums;
using TorroRex.Entities.Identity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace TorroRex.API.Extensions
{
    public static class HttpRequestExtensions
    {
        private const string DEF_DEVICE_HEADER_KEY = "X-DeviceType";

        private const string DEF_SEARCH_BODY_PARAMS_PATTERN = "(\"{0}\"): (\"\\S*\")";

        private const string DEF_SEARCH_QUERY_PARAMS_PATTERN = "(\"Key\":\"{0}\",\"Value\":\\[\"\\S*\"\\])";

        private const char DEF_REGEX_OR_CHARACTER = '|';

        /// <summary>
        /// Matched with List.Contains and the default comparer, so matching is case-sensitive:
        /// "Password" would not be masked, only "password".
        /// </summary>
        private static readonly List<string> SensitiveParameterKeys = new List<string> { "login", "password", "confirmPassword", "pin" };

        public static SessionToken GetCurrentUserSessionToken(this HttpRequest request)
        {
            return request.GetCurrentUserSessionTokenIdentity()?.SessionToken;
        }

        /// <summary>
        /// Returns null for an anonymous request or for any identity type other than
        /// SessionTokenIdentity, so every token-based getter below yields null rather than
        /// throwing.
        /// </summary>
        public static SessionTokenIdentity GetCurrentUserSessionTokenIdentity(this HttpRequest request)
        {
            var identity = request.HttpContext?.User?.Identity;
            if (identity == null)
                return null;
            if (identity is SessionTokenIdentity sti)
                return sti;
            return null;
        }

        /// <summary>
        /// Returns null when the header is absent; a present header is handed to StringToEnum
        /// as-is.
        /// </summary>
        public static SessionTokenType? GetClientDeviceType(this HttpRequest request)
        {
            if (!request.Headers.ContainsKey(DEF_DEVICE_HEADER_KEY))
                return null;

            var xDeviceValueText = request.Headers[DEF_DEVICE_HEADER_KEY].ToString();

            return xDeviceValueText.StringToEnum<SessionTokenType>();
        }

        public static int? GetCurrentClientId(this HttpRequest request)
        {
            return request.GetCurrentUserSessionToken()?.ClientId;
        }

        public static int? GetPrimaryClientId(this HttpRequest request)
        {
            return request.GetCurrentUserSessionToken()?.PrimaryClientId;
        }

        public static int? GetCurrentGameId(this HttpRequest request)
        {
            return request.GetCurrentUserSessionToken()?.GameConfigurationId;
        }

        public static string GetClientPhoneNumber(this HttpRequest request)
        {
            return request.GetCurrentUserSessionToken()?.PhoneNumber;
        }

        /// <summary>
        /// Falls back to an empty string rather than null when there is no user or identity.
        /// </summary>
        public static string GetUserName(this HttpContext context)
        {
            return context.User?.Identity?.Name ?? string.Empty;
        }

        /// <summary>
        /// Get url parameters for get/delete request or post/put body request.
        /// </summary>
        public static async Task<string> GetRequestParameters(this HttpContext context)
        {
            // A request with any query values is logged from the query alone, and the body is not
            // read. System.Text.Json writes the query collection as an array of
            // {"Key":...,"Value":[...]} objects, which is the shape the JArray branch of
            // RemoveSensitiveParameters expects.
            if (context.Request.Query.Count > 0)
            {
                var queryParams = System.Text.Json.JsonSerializer.Serialize(context.Request.Query);
                queryParams = RemoveSensitiveParameters(queryParams);
                return queryParams;
            }

            // Buffering makes the body seekable, so it can be read here and rewound for model
            // binding or later middleware.
            context.Request.EnableBuffering();

            using StreamReader reader = new StreamReader(context.Request.Body, encoding: null,
                detectEncodingFromByteOrderMarks: true, bufferSize: -1, leaveOpen: true);

            // Rewinds before reading in case something earlier left the stream part-way through,
            // and again afterwards so the next reader starts at the beginning. The reader is
            // created with leaveOpen, so disposing it does not close the request body.
            ResetRequestBodyPosition(context);

            var parameters = RemoveSensitiveParameters(await reader.ReadToEndAsync());

            ResetRequestBodyPosition(context);

            return parameters;
        }

        /// <summary>
        /// Get client language
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static ServiceLanguage GetClientLanguage(this HttpRequest request)
        {
            string language = request.Headers.ContainsKey("X-Language") ? request.Headers["X-Language"].ToString() : null;
            // The ?? only catches the null produced when the X-Language header is missing, giving
            // English in that case.
            return language?.StringToEnum<ServiceLanguage>() ?? ServiceLanguage.English;
        }

        /// <summary>
        /// Get IP address
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static string GetClientIPAddress(this HttpRequest request)
        {
            // Returns the raw header text, which may hold a comma-separated chain of addresses.
            // The HttpContext overload below instead returns the socket's remote address.
            if (request.Headers.ContainsKey("X-Forwarded-For"))
                return request.Headers["X-Forwarded-For"].ToString();

            return string.Empty;
        }

        /// <summary>
        /// Get client version
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static Version GetClientVersion(this HttpRequest request)
        {
            StringValues value = request.Headers["X-AppVersion"];
            if (string.IsNullOrEmpty(value))
                return null;

            // System.Version's constructor throws on text it cannot parse, such as "abc" or a
            // single number like "5", so a malformed X-AppVersion header surfaces as an exception.
            return new Version(value);
        }
        public static string GetClientIPAddress(this HttpContext context) => context?.Connection?.RemoteIpAddress?.ToString();

        /// <summary>
        /// Get client operating system
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public static ClientOperatingSystem GetClientOperatingSystem(this HttpRequest request)
        {
            return request.Headers["X-OperatingSystem"].ToString().StringToEnum<ClientOperatingSystem>();
        }

        public static string GetDeviceAdsId(this HttpRequest request)
        {
            // Treats a missing header and an empty header alike, returning null for both.
            if (!string.IsNullOrEmpty(request.Headers["X-DeviceAdsId"]))
            {
                return request.Headers["X-DeviceAdsId"].ToString();
            }

            return null;
        }

        public static string GetDeviceId(this HttpRequest request)
        {
            if (!string.IsNullOrEmpty(request.Headers["X-DeviceId"]))
            {
                return request.Headers["X-DeviceId"].ToString();
            }

            return null;
        }

        public static AndroidType GetAndroidType(this HttpRequest request)
        {
            if (!string.IsNullOrEmpty(request.Headers["X-AndroidType"]))
            {
                return request.Headers["X-AndroidType"].ToString().StringToEnum<AndroidType>();
            }

            // NotInitialized is the result when the header is missing or empty.
            return AndroidType.NotInitialized;
        }

        /// <summary>
        /// PublicWebPages maps to PublicWeb. MobileApp with Android maps to AndroidBattlefy or
        /// AndroidHuawei, and MobileApp with iOS maps to iPhone. Every other combination, including
        /// Android with any other type, gives Unknown.
        /// </summary>
        public static DeviceType GetDeviceType(this HttpRequest request)
        {
            // Each GetClientDeviceType, GetClientOperatingSystem and GetAndroidType call re-reads
            // and re-parses its header. For example, MobileApp, Android and Huawei headers give
            // AndroidHuawei.
            if (request.GetClientDeviceType() == SessionTokenType.PublicWebPages)
            {
                return DeviceType.PublicWeb;
            }
            else if (request.GetClientDeviceType() == SessionTokenType.MobileApp)
            {
                if (request.GetClientOperatingSystem() == ClientOperatingSystem.Android)
                {
                    if (request.GetAndroidType() == AndroidType.Battlefy)
                    {
                        return DeviceType.AndroidBattlefy;
                    }
                    else if (request.GetAndroidType() == AndroidType.Huawei)
                    {
                        return DeviceType.AndroidHuawei;
                    }
                }
                else if (request.GetClientOperatingSystem() == ClientOperatingSystem.iOS)
                {
                    return DeviceType.iPhone;
                }
            }

            return DeviceType.Unknown;
        }

        /// <summary>
        /// Will reset request body position to continue reading the hidden request body after it has been read
        /// in case of error occured or in a middleware.
        /// </summary>
        private static void ResetRequestBodyPosition(HttpContext context)
        {
            // Only assigns when needed. This relies on the stream being seekable, which
            // EnableBuffering provides in GetRequestParameters.
            if (context.Request.Body.Position != 0)
            {
                context.Request.Body.Position = 0;
            }
        }

        private static string RemoveSensitiveParameters(string parameters)
        {
            if (string.IsNullOrEmpty(parameters))
            {
                return parameters;
            }

            try
            {
                // Any text that is not valid JSON, such as a form-encoded body, makes Parse throw,
                // and the catch returns the input unchanged.
                var parsedParams = JToken.Parse(parameters);
                if (parsedParams is JObject body)
                {

                    // Iterates over a snapshot of the properties so that assigning through body
                    // inside the loop does not alter the collection being enumerated. Only
                    // top-level properties are checked, so a nested "password" is not masked.
                    foreach (var item in body.Children().ToList())
                    {

                        if (item is not JProperty property)
                            continue;

                        var paramKey = property.Name;
                        // For example, {"login":"a","x":1} becomes {"login":"******","x":1},
                        // returned in Json.NET's indented form.
                        if (SensitiveParameterKeys.Contains(paramKey))
                            body[paramKey] = "******";
                    }

                    return body.ToString();
                }

                if (parsedParams is JArray queryArray)
                {
                    foreach (var entry in queryArray.OfType<JObject>())
                    {
                        var queryKey = entry["Key"]?.ToString();
                        // For example, [{"Key":"pin","Value":["1234"]}] becomes
                        // [{"Key":"pin","Value":["******"]}], serialized without indentation.
                        if (queryKey != null && SensitiveParameterKeys.Contains(queryKey))
                            entry["Value"] = new JArray("******");
                    }

                    return queryArray.ToString(Formatting.None);
                }
            }
            catch (Exception)
            {
                return parameters;
            }

            // Reached for JSON that is neither an object nor an array, such as a bare string or
            // number, which is returned untouched.
            return parameters;
        }
    }
}
