/*
 * Pairs fetched HTML with an error; a new instance starts with no error and empty HTML.
 */
using System;

namespace TelraNo
{
    public class URLResult
    {
        public Exception error;
        public string html;
        public URLResult()
        {
            error = null;
            html = string.Empty;
        }
    }
}
