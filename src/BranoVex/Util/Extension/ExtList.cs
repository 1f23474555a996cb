using System.Collections.Generic;

namespace BranoVex.Util.Extension
{
    public static class ExtList
    {
        public static string JoinStr(this List<string> strList)
        {
            string splitBy = ",";
            string[] strArr = strList.ToArray();
            return string.Join(splitBy, strArr);
        }
    }
}
