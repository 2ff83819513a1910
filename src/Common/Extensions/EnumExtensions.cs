using System;
using System.ComponentModel;
using System.Reflection;
using TorroRex.Entities.Enums;

namespace TorroRex.Common.Extensions
{
    /// <summary>The English and Arabic labels of an enum member.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDescriptionAttribute : Attribute
    {
        public string English { get; }
        public string Arabic { get; }

        public EnumDescriptionAttribute(string english, string arabic)
        {
            English = english;
            Arabic = arabic;
        }
    }

    public class DescriptionDTO
    {
        public string English { get; set; }
        public string Arabic { get; set; }
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// Parses an enum member by name or number, ignoring case; anything else gives the default value.
        /// </summary>
        public static T StringToEnum<T>(this string value) where T : struct, Enum
        {
            return Enum.TryParse(value, true, out T result) ? result : default;
        }

        /// <summary>The member's English and Arabic labels; both empty when it has none.</summary>
        public static DescriptionDTO GetDescriptionDTO(this Enum value)
        {
            var description = Field(value)?.GetCustomAttribute<EnumDescriptionAttribute>();
            return new DescriptionDTO { English = description?.English, Arabic = description?.Arabic };
        }

        /// <summary>The member's Description, else its name.</summary>
        public static string GetDescription(this Enum value)
        {
            return Field(value)?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }

        /// <summary>The text in the client's language: Arabic when asked for and written, else English.</summary>
        public static string Localize(this ServiceLanguage language, string english, string arabic)
        {
            return language == ServiceLanguage.Arabic && !string.IsNullOrEmpty(arabic) ? arabic : english;
        }

        private static FieldInfo Field(Enum value) => value.GetType().GetField(value.ToString());
    }
}
