// Stand-in for the maker's Utilities library, which can't be had: the string conversions that
// LicenseUtilities calls.
using System;
using System.Globalization;

namespace Utilities
{
    public static class StringUtils
    {
        private static readonly CultureInfo English = CultureInfo.GetCultureInfo("en-US");

        /// <summary>
        /// The number the text holds, or 0 where the text is not one.
        /// </summary>
        public static int ToInt(string text)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        /// <summary>
        /// The text parsed as a date in the English (en-US) culture, whatever the current culture.
        /// Throws on text that is no date.
        /// </summary>
        public static DateTime ToDateTimeEnglish(this string text)
        {
            return DateTime.Parse(text, English);
        }
    }
}
