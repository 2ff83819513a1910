using System;

namespace TorroRex.Common.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Parses an enum member by name or number, ignoring case; anything else gives the default value.
        /// </summary>
        public static T StringToEnum<T>(this string value) where T : struct, Enum
        {
            return Enum.TryParse(value, true, out T result) ? result : default;
        }
    }
}
