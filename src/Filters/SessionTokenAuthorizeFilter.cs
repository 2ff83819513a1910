using System.Linq;
using System.Reflection;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Controllers;
using Microsoft.AspNetCore.Mvc.Filters;
using TorroRex.API.Attributes;
using TorroRex.API.Extensions;
using TorroRex.API.Helpers;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.API.Base;

namespace TorroRex.API.Filters
{
    /// <summary>
    /// Applies every SessionTokenAuthorize on the controller and on the action: the session must be
    /// of a kind the action's own ones admit (the controller's, when the action names none) and hold
    /// the claims of each. AllowAnonymous (on either) lets any
    /// request through; a guest session needs AllowGuest and a read-only one AllowReadOnly. A refusal
    /// answers 401 with the reason in the client's language.
    /// </summary>
    public class SessionTokenAuthorizeFilter : IAuthorizationFilter
    {
        public void OnAuthorization(AuthorizationFilterContext context)
        {
            if (context.ActionDescriptor is not ControllerActionDescriptor action)
                return;

            var own = action.MethodInfo.GetCustomAttributes<SessionTokenAuthorizeAttribute>(true).ToList();
            var authorizations = action.ControllerTypeInfo.GetCustomAttributes<SessionTokenAuthorizeAttribute>(true).Concat(own).ToList();
            if (authorizations.Count == 0 || Has<AllowAnonymousAttribute>(action))
                return;

            var request = context.HttpContext.Request;
            var session = request.GetCurrentUserSessionToken();
            string refusal = null;
            if (session == null)
                refusal = request.Headers.ContainsKey(OpenApiHelper.SessionTokenHeader)
                    ? KSAExceptionCode.General.SessionExpired
                    : KSAExceptionCode.General.Unauthorized;
            else if (session.IsGuest && !Has<AllowGuestAttribute>(action))
                refusal = KSAExceptionCode.General.Auth_GuestUserNotAllowedException;
            else if ((session.IsReadOnly && !Has<AllowReadOnlyAttribute>(action))
                || (own.Count > 0 ? own : authorizations).Any(a => (a.TokenType & session.Type) == 0) || !authorizations.All(a => a.RequiredClaims.All(session.Claims.Contains)))
                refusal = KSAExceptionCode.General.Unauthorized;

            if (refusal != null)
                context.Result = new UnauthorizedObjectResult(new ErrorResponseModelDTO(refusal, request.GetClientLanguage()));
        }

        private static bool Has<T>(ControllerActionDescriptor action) where T : System.Attribute =>
            action.ControllerTypeInfo.IsDefined(typeof(T), true) || action.MethodInfo.IsDefined(typeof(T), true);
    }
}
