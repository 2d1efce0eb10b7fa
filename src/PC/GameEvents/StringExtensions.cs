/*
 * Adds a string Contains overload taking a StringComparison; a null source gives false.
 */
using System;

namespace PC.GameEvents
{
    public static class StringExtensions {
        public static bool Contains(this string source, string toCheck, StringComparison comp) {
             return source?.IndexOf(toCheck, comp) >= 0;
         }
     }
}
