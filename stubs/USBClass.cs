// Stand-in for the USB device-listing library: only the DeviceProperties type that Form1 keeps a list of.
namespace USBClassLibrary
{
    public class USBClass
    {
        public struct DeviceProperties
        {
        }
    }
}
