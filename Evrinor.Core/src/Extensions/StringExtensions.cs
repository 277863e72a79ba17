/*
 * Capitalises each space-separated word of a name. All-caps words are kept, and common Dutch
 * surname prefixes are lower-cased when the country code is "NL", which is the default.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Evrinor.Core.Extensions
{
    public static class StringExtensions
    {
        private const string singleSpace = " ";
        private const string dutchCountryCode = "NL";

        private static readonly List<string> CommonDutchSurnamePrefixes = new List<string>
        {
            "aan", "bij", "de", "den", "der", "d'", "het", "'t", "in", "onder", "op", "over", "'s", "te", "ten", "ter", "tot", "uit", "uijt", "van",
            "voor", 
        };

        private static bool ContainsOnlyCapitalLetters(string input)
        {
            var chars = input.ToCharArray();
            return chars.All(char.IsUpper);
        }

        private static bool IsAKnownPrefix(string input)
        {
            // The comparison ignores case, so "Van" and "VAN" both match.
            return CommonDutchSurnamePrefixes.Contains(input.ToLower(), StringComparer.OrdinalIgnoreCase);
        }

        public static string Titelize(this string originalString, string countryCode = dutchCountryCode)
        {
            // Splits on single spaces only, so double spaces give empty parts, which are kept and
            // rejoined unchanged.
            var parts = originalString.Split(singleSpace.ToCharArray());
            var tempList = new List<string>();

            foreach (var part in parts)
            {
                // The all-caps check comes first, so "jan VAN der berg" gives "Jan VAN der Berg":
                // VAN is kept, der is lowered and the other words are capitalised.
                if (part.Length == 0 || ContainsOnlyCapitalLetters(part))
                    tempList.Add(part);
                else if (part.Length == 1)
                    tempList.Add(part.ToUpper());
                else if (countryCode == dutchCountryCode && IsAKnownPrefix(part))
                    tempList.Add(part.ToLower());
                else
                    tempList.Add(char.ToUpper(part[0]) + part.Remove(0, 1).ToLower());
            }
            return string.Join(singleSpace, tempList);
        }
    }
}
