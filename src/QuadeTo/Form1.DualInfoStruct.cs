using TalvoMex;
using static TalvoMex.CIEComms;
using CaldaTia;
using System.IO.Ports;
using System.Timers;
using System.Windows;

namespace QuadeTo
{
    public partial class Form1
    {
        /// <summary>
        /// Holds the download and verify information
        /// </summary>
        public class DualInfoStruct
        {
            /// <summary>
            /// Readonly: both parts are fixed at construction and the class offers no way to
            /// replace them.
            /// </summary>
            private readonly InfoStruct _DownloadInfo;
            private readonly InfoStruct _VerifyInfo;

            /// <summary>
            /// Basic Constructor
            /// </summary>
            public DualInfoStruct()
            {
                // The parameterless form gives each property its own new InfoStruct.
                _DownloadInfo = new InfoStruct();
                _VerifyInfo = new InfoStruct();
            }
            /// <summary>
            /// Default Constructor
            /// </summary>
            /// <param name="DownloadInfo">The current download status</param>
            /// <param name="VerifyInfo">The current verify status</param>
            public DualInfoStruct(
                InfoStruct DownloadInfo,  // The current download status
                InfoStruct VerifyInfo     // The current verify status
                )
            {
                // Stored exactly as passed, with no null check, so a null argument comes back out
                // of the property.
                _DownloadInfo = DownloadInfo;
                _VerifyInfo = VerifyInfo;
            }
            /// <summary>
            /// The current download status
            /// </summary>
            public InfoStruct DownloadInfo
            {
                get { return _DownloadInfo; }
            }
            /// <summary>
            /// The current verify status
            /// </summary>
            public InfoStruct VerifyInfo
            {
                get { return _VerifyInfo; }
            }
        }
    }
}
