namespace TorroRex.Common.Extensions
{
    public static class StringExtensions
    {
        /// <summary>A number without its country code: +966, 00966 or 966 taken off the front.</summary>
        public static string RemoveCountryCode(this string msisdn)
        {
            var number = msisdn.Trim().TrimStart('+');
            if (number.StartsWith("00966"))
                return number.Substring(5);
            return number.StartsWith("966") ? number.Substring(3) : number;
        }

        /// <summary>A Saudi number as the system keeps it: no country code and no leading 0 (5XXXXXXXX).</summary>
        public static string ToSaudiNationalNumber(this string msisdn) => msisdn.RemoveCountryCode().TrimStart('0');

        /// <summary>Free text as it may be kept and passed on: markup tags and control characters taken out.</summary>
        public static string SanitizeInput(this string input) =>
            System.Text.RegularExpressions.Regex.Replace(input, @"<[^>]*>|[\p{C}<>]", "").Trim();
    }
}
