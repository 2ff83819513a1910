/*
 * Guards controller actions marked with BasicAuthAttribute, on the action method or its
 * controller, by checking an HTTP Basic Authorization header against a credential string from
 * ConfigurationSettings. OnAuthorizationAsync checks for the attribute first, then the IsLocal
 * setting, then the header. Any failure sends a 401 with a Basic challenge.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.DependencyInjection;
using TorroRex.API.Attributes;
using TorroRex.Common.Configuration;
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace TorroRex.API.Filters
{
    public class BasicAuthFilter : IAsyncAuthorizationFilter
    {
        private readonly IServiceProvider _services;
        /// <summary>
        /// Resolved once in the constructor. GetRequiredService throws if ConfigurationSettings is
        /// not registered, so the filter cannot be built without it.
        /// </summary>
        private readonly ConfigurationSettings _config;

        public BasicAuthFilter(IServiceProvider services)
        {
            _services = services;
            _config = _services.GetRequiredService<ConfigurationSettings>();
        }

        public async Task OnAuthorizationAsync(AuthorizationFilterContext context)
        {
            if (!HasBasicAuthAttribute(context))
            {
                return;
            }

            // Requests skip the credential check entirely whenever General.IsLocal() returns true.
            if (_config.General.IsLocal())
            {
                return;
            }

            // A missing header gives an empty string here, which HasBasicAuthHeader rejects.
            var authHeader = context.HttpContext.Request.Headers["Authorization"].ToString();
            if (HasBasicAuthHeader(authHeader) && IsAuthenticated(authHeader))
            {
                return;
            }

            // The "Basic" challenge tells clients which scheme to retry with. Setting
            // context.Result short-circuits the pipeline, so the action does not run.
            context.HttpContext.Response.Headers["WWW-Authenticate"] = "Basic";
            context.HttpContext.Response.StatusCode = StatusCodes.Status401Unauthorized;
            context.Result = new UnauthorizedResult();
        }

        private bool HasBasicAuthHeader(string authHeader)
        {
            // The prefix match is case-sensitive and needs the trailing space, so "basic <token>"
            // is rejected.
            if (string.IsNullOrEmpty(authHeader) || !authHeader.StartsWith("Basic "))
            {
                return false;
            }
            return true;
        }

        private bool IsAuthenticated(string authHeader)
        {
            // Takes the second space-separated token, so "Basic <token>" yields "<token>".
            // Anything after a further space is ignored.
            var encodedCredentials = authHeader
                .Split(' ')[1]?.Trim();

            byte[] decodedCredentialBytes;
            try
            {
                decodedCredentialBytes = Convert.FromBase64String(encodedCredentials);
            }
            catch (FormatException)
            {
                // Malformed base64 counts as a failed login instead of letting the exception reach
                // the pipeline.
                return false;
            }
            var decodedCredentialString = Encoding.UTF8.GetString(decodedCredentialBytes);

            // The decoded text must equal General.BasicAuth exactly, using an ordinal,
            // case-sensitive comparison.
            if (_config.General.BasicAuth == decodedCredentialString)
            {
                return true;
            }
            return false;
        }

        private bool HasBasicAuthAttribute(FilterContext context)
        {
            // The action must be a controller action, because any other descriptor type makes this
            // cast throw.
            var actionDescriptor = (ControllerActionDescriptor)context.ActionDescriptor;
            var methodInfo = actionDescriptor.MethodInfo;

            // The method is checked before the controller. With inherit set to true, attributes
            // declared on base members are also found.
            var attributes = methodInfo.GetCustomAttributes(typeof(BasicAuthAttribute), inherit: true);
            if (attributes.Any())
            {
                return true;
            }

            var typeInfo = actionDescriptor.ControllerTypeInfo;

            attributes = typeInfo.GetCustomAttributes(typeof(BasicAuthAttribute), inherit: true);
            if (attributes.Any())
            {
                return true;
            }
            return false;
        }
    }
}
