using TalvoMex;
using static TalvoMex.CIEComms;
using CaldaTia;
using BrabeTra;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SELTETIA;
using System.IO.Ports;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Security.Policy;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace QuadeTo
{
    public partial class Form1
    {
        /// <summary>
        /// Structure that describes the supported Vendor and Product ID's. Only valid if the ID's are in pairs.
        /// </summary>
        public class VIDPID
        {
            /// <summary>
            /// Parallel arrays: a VID and the PID at the same index form one supported pair, so
            /// both arrays need the same length.
            /// </summary>
            private readonly uint[] SMARTCELL_VID;
            private readonly uint[] SMARTCELL_PID;
            /// <summary>
            /// Simple Constructor
            /// </summary>
            /// <param name="vids">The possible VID's</param>
            /// <param name="pids">The possible PID's</param>
            public VIDPID(uint[] vids, uint[] pids)
            {
                // The arrays are kept as passed, so later changes the caller makes to them show up
                // here.
                SMARTCELL_VID = vids;
                SMARTCELL_PID = pids;
            }
            /// <summary>
            /// Return the VID's
            /// </summary>
            /// <returns>The list of VID's</returns>
            public uint[] GetVIDS()
            {
                // Clone gives callers a shallow copy, so they cannot alter the stored list. A null
                // array here throws NullReferenceException.
                return (uint[])SMARTCELL_VID.Clone();
            }
            /// <summary>
            /// Return the PID's
            /// </summary>
            /// <returns>The list of PID's</returns>
            public uint[] GetPIDS()
            {
                return (uint[])SMARTCELL_PID.Clone();
            }
        }
    }
}
