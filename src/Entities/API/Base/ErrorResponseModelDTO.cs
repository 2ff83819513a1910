using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using TorroRex.API.Resources;
using TorroRex.Common.Exceptions;
using TorroRex.Entities.Enums;

namespace TorroRex.Entities.API.Base
{
    /// <summary>
    /// The body of every refusal: the error code, its text in the client's language and, for an
    /// invalid request, what was wrong with each field.
    /// </summary>
    public class ErrorResponseModelDTO
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public Dictionary<string, string[]> Errors { get; set; }

        public ErrorResponseModelDTO()
        {
        }

        public ErrorResponseModelDTO(string code, ServiceLanguage language)
        {
            Code = code;
            Message = ErrorMessages.Get(code, language);
        }

        public ErrorResponseModelDTO(ModelStateDictionary modelState, ServiceLanguage language)
            : this(KSAExceptionCode.General.InvalidRequest, language)
        {
            Errors = modelState.Where(e => e.Value.Errors.Count > 0)
                .ToDictionary(e => e.Key, e => e.Value.Errors.Select(x => x.ErrorMessage).ToArray());
        }
    }
}

namespace TorroRex.Entities.API.Base
{
    /// <summary>A single value wrapped as the partner systems read it.</summary>
    public class ResponseModelDTO<T>
    {
        public T Data { get; set; }

        public ResponseModelDTO(T data)
        {
            Data = data;
        }
    }
}
