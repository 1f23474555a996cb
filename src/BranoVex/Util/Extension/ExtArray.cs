/*
 * Joins a string array with commas and no spaces; for example, {"a","b"} gives "a,b".
 */
namespace BranoVex.Util.Extension
{
    public static class ExtArray
    {
        public static string JoinStr(this string[] strArr)
        {
            string splitBy = ",";
            return string.Join(splitBy, strArr);
        }
    }
}
