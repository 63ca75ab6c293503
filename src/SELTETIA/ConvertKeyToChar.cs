using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Input;

namespace SELTETIA
{
    /// <summary>
    /// The character a key gives with the current keyboard layout and shift state (Windows).
    /// </summary>
    public static class ConvertKeyToChar
    {
        [DllImport("user32.dll")]
        private static extern bool GetKeyboardState(byte[] lpKeyState);

        [DllImport("user32.dll")]
        private static extern uint MapVirtualKey(uint uCode, uint uMapType);

        [DllImport("user32.dll")]
        private static extern int ToUnicode(uint wVirtKey, uint wScanCode, byte[] lpKeyState, [Out, MarshalAs(UnmanagedType.LPWStr, SizeConst = 64)] StringBuilder pwszBuff, int cchBuff, uint wFlags);

        private const uint MAPVK_VK_TO_VSC = 0;

        /// <summary>
        /// '\0' when the key gives no character.
        /// </summary>
        public static char GetCharFromKey(Key key)
        {
            int virtualKey = KeyInterop.VirtualKeyFromKey(key);
            // Holds one entry per virtual key, filled with this thread's key states, so shift and
            // caps lock are taken into account.
            byte[] keyboardState = new byte[256];
            GetKeyboardState(keyboardState);
            uint scanCode = MapVirtualKey((uint)virtualKey, MAPVK_VK_TO_VSC);
            StringBuilder buffer = new StringBuilder(2);
            int result = ToUnicode((uint)virtualKey, scanCode, keyboardState, buffer, buffer.Capacity, 0);
            // ToUnicode returns the number of chars written, or a negative value for a dead key.
            // Only the first char is used, and a result of 0 or below gives '\0'.
            return result >= 1 ? buffer[0] : '\0';
        }
    }
}
