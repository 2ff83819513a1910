using System;
using NSwag;
using NSwag.AspNetCore;

namespace TorroRex.API.Helpers
{
    /// <summary>
    /// The OpenAPI document (/swagger/v1/swagger.json), Swagger UI (/swagger) and ReDoc (/redoc). The
    /// document declares the session token schemes the operations refer to: HEADER for any session
    /// and GUEST for a guest session, both sent in the X-SessionToken header.
    /// </summary>
    public static class OpenApiHelper
    {
        public const string SessionTokenHeader = "X-SessionToken";

        public static Action<OpenApiDocumentMiddlewareSettings> OpenApiConfigure()
        {
            return settings => settings.PostProcess = (document, request) =>
            {
                document.Info.Title = "TorroRex API";
                document.SecurityDefinitions["HEADER"] = SessionTokenScheme("The session token.");
                document.SecurityDefinitions["GUEST"] = SessionTokenScheme("A guest session token.");
            };
        }

        public static Action<SwaggerUiSettings> SwaggerUi3Configure()
        {
            return settings => settings.Path = "/swagger";
        }

        public static Action<ReDocSettings> ReDocConfigure()
        {
            return settings => settings.Path = "/redoc";
        }

        private static OpenApiSecurityScheme SessionTokenScheme(string description) => new OpenApiSecurityScheme
        {
            Type = OpenApiSecuritySchemeType.ApiKey,
            In = OpenApiSecurityApiKeyLocation.Header,
            Name = SessionTokenHeader,
            Description = description
        };
    }
}
