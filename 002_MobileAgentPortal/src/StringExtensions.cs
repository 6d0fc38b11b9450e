/*
 * Turns typographic single and double quotes and backticks into plain ASCII quotes, and inserts an
 * HTML line break after the first slash in a string.
 */
namespace MobileAgentPortal
{
    public static class StringExtensions
    {
        public static string StripIncompatableQuotes(this string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;

            //‘ ASCII NO 145
            //’ ASCII NO 146
            //“ ASCII NO 147
            //” ASCII NO 148
            //` ASCII NO 96

            return s.Replace('‘', '\'')
                    .Replace('’', '\'')
                    .Replace('“', '"')
                    .Replace('”', '"')
                    .Replace('`', '\'');
        }

        public static string BreakString(this string s)
        {
            if (s.Contains("/"))
                return s.Substring(0, s.IndexOf('/') + 1) + "<br>" + s.Substring(s.IndexOf('/') + 1);

            return s;
        }
    }
}
