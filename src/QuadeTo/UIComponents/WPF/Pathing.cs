using System.Runtime.InteropServices;
using System.Text;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Network drive paths.
    /// </summary>
    public static class Pathing
    {
        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);

        /// <summary>
        /// The UNC path a mapped drive stands for, such as "\\server\share" for "Z:\". A drive
        /// that is not mapped, or a failed look-up, gives the drive as passed.
        /// </summary>
        public static string GetUNCPath(string drive)
        {
            string localName = drive.TrimEnd('\\');
            int length = 512;
            StringBuilder remoteName = new StringBuilder(length);
            if (WNetGetConnection(localName, remoteName, ref length) == 0)
                return remoteName.ToString();
            return drive;
        }
    }
}
