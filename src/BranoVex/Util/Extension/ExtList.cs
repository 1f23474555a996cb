/*
 * Joins the list's strings into one string, comma-separated, with no spaces added.
 */
using System.Collections.Generic;

namespace BranoVex.Util.Extension
{
    public static class ExtList
    {
        public static string JoinStr(this List<string> strList)
        {
            string splitBy = ",";
            return string.Join(splitBy, strList.ToArray());
        }
    }
}
