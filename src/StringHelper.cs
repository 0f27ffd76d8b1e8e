/*
 * Caches each int's string form in a static dictionary so repeated numbers return the same string;
 * entries are never evicted.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DORLAVIA
{
    public static class StringHelper
    {
        static Dictionary<int, string> s_MapNumber = new Dictionary<int, string>();
        public static string GetNumber(this int number)
        {
            if (!s_MapNumber.ContainsKey(number))
            {
                s_MapNumber[number] = number.ToString();
            }
            
            return s_MapNumber[number];
        }
    }
}
