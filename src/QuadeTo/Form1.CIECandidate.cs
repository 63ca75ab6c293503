using TalvoMex;
using System.Text.RegularExpressions;

namespace QuadeTo
{
    public partial class Form1
    {
        /// <summary>
        /// Structure describing a CIE candidate
        /// </summary>
        public class CIECandidate
        {
            /// <summary>
            /// The icon for the menu
            /// </summary>
            public string Icon { get; set; }
            /// <summary>
            /// The title of the device
            /// </summary>
            public string Title { get; set; }
            /// <summary>
            /// Details of the connection
            /// </summary>
            public string Details { get; set; }
            /// <summary>
            /// The fully qualified name of the port
            /// </summary>
            public string FullName { get; set; }
            /// <summary>
            /// The name of the port
            /// </summary>
            public string PortName { get; set; }
            /// <summary>
            /// The ID of the device (in the case of LTE, the IMEI)
            /// </summary>
            public string Ident { get; set; }
            /// <summary>
            /// The CIE stream
            /// </summary>
            public ICommsStream Stream { get; set; }
            /// <summary>
            /// Searches the string for possible Candidate matches
            /// </summary>
            /// <param name="searchstring">The string to search with</param>
            /// <returns>The Candidate that matches or null if not found</returns>
            public CIECandidate Search(
                string searchstring // The string to search with
                )
            {
                // Fields are tried in the order FullName, Title, Details, and the candidate
                // returns itself on the first match. Null means none matched.
                if (IsContainedInRegx(FullName, searchstring, true)) return this;
                if (IsContainedInRegx(Title, searchstring, true)) return this;
                if (IsContainedInRegx(Details, searchstring, true)) return this;
                return null;
            }
            /// <summary>
            /// Test to see if a string is contained
            /// </summary>
            /// <param name="strA">The string containing the text</param>
            /// <param name="strB">the string to be found</param>
            /// <param name="ignoreCase">Should we ignore the case</param>
            /// <returns>Returns true if found otherwise false</returns>
            private bool IsContainedInRegx(
                string strA,  // The string containing the text
                string strB,  // the string to be found
                bool ignoreCase // Should we ignore the case
                )
            {
                // Search always passes true, so matching from Search ignores case.
                RegexOptions regxCase = ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;

                // The search text is a regular expression, not literal text, so characters such as
                // '.' or '(' keep their pattern meaning. A malformed pattern makes Regex.IsMatch
                // throw ArgumentException, and a null field or pattern throws
                // ArgumentNullException. An empty pattern matches every candidate.
                if (Regex.IsMatch(strA, strB, regxCase))
                    return true;

                return false;
            }
        }
    }
}
