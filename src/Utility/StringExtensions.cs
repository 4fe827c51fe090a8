/*
 * Null-tolerant string helpers: a Substring that clamps its range, and number parsers that return
 * null instead of throwing on invalid text.
 */
using System;
using System.Linq;

namespace SymeNia.Utility
{
    public static class StringExtensions
    {
        public static string SubstringSafe(this string input, int startIndex, int length)
        {
            if (string.IsNullOrEmpty(input) || startIndex >= input.Length)
                return "";

            // The length is clamped to what remains: for "abcdef", start 4 and length 10, Min(10,
            // 2) = 2 characters are taken, giving "ef".
            return input.Substring(startIndex, Math.Min(length, input.Length - startIndex));
        }

        public static long? ToLong(this string input)
        {
            return long.TryParse(input, out long result) ? result : (long?)null;
        }

        public static int? ToInt(this string input)
        {
            return int.TryParse(input, out int result) ? result : (int?)null;
        }
    }

}
