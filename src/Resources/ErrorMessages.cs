using System.Collections.Generic;
using System.Text.Json;
using TorroRex.Entities.Enums;

namespace TorroRex.API.Resources
{
    /// <summary>The Arabic and English texts of the error codes, from ErrorMessages.json.</summary>
    public static class ErrorMessages
    {
        private static readonly Dictionary<string, Dictionary<string, string>> Texts = Load();

        public static string Get(string code, ServiceLanguage language)
        {
            if (code == null || !Texts.TryGetValue(code, out var texts))
                return code;
            return texts[language == ServiceLanguage.Arabic ? "ar" : "en"];
        }

        private static Dictionary<string, Dictionary<string, string>> Load()
        {
            using var stream = typeof(ErrorMessages).Assembly.GetManifestResourceStream("TorroRex.API.Resources.ErrorMessages.json");
            return JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(stream);
        }
    }
}
