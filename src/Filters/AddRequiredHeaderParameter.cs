using Microsoft.AspNetCore.Authorization;
using NJsonSchema;
using NSwag;
using NSwag.Generation.Processors;
using NSwag.Generation.Processors.Contexts;
using TorroRex.API.Attributes;
using TorroRex.Entities.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TorroRex.API.Filters
{
    public class AddRequiredHeaderParameter : IOperationProcessor
    {
        public bool Process(OperationProcessorContext context)
        {
            bool isAnonymous = (context.ControllerType.GetCustomAttribute<AllowAnonymousAttribute>() != null || context.MethodInfo.GetCustomAttribute<AllowAnonymousAttribute>() != null);
            bool isGuest = (context.ControllerType.GetCustomAttribute<AllowGuestAttribute>() != null || context.MethodInfo.GetCustomAttribute<AllowGuestAttribute>() != null);
            if (isAnonymous)
                context.OperationDescription.Operation.Security = new List<OpenApiSecurityRequirement>();
            if (!isGuest)
            {
                var security = context.OperationDescription.Operation.Security.FirstOrDefault(x => x.ContainsKey("GUEST"));
                if (security != null)
                    context.OperationDescription.Operation.Security.Remove(security);
            }
            context.OperationDescription.Operation.Parameters.Add(new OpenApiParameter
            {
                Name = "X-DeviceType",
                Kind = OpenApiParameterKind.Header,
                IsRequired = true,
                Schema = new JsonSchema { Type = JsonObjectType.String },
                Description = "Possible values: " + String.Join(", ", Enum.GetNames(typeof(SessionTokenType))),
                Default = SessionTokenType.PublicWebPages.ToString()
            });
            context.OperationDescription.Operation.Parameters.Add(new OpenApiParameter
            {
                Name = "X-Language",
                Kind = OpenApiParameterKind.Header,
                IsRequired = true,
                Schema = new JsonSchema { Type = JsonObjectType.String },
                Description = "Possible values: " + String.Join(", ", Enum.GetNames(typeof(ServiceLanguage))),
                Default = ServiceLanguage.Arabic.ToString()
            });
            return true;
        }
    }
}
