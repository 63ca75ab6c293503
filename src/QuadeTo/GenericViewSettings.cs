/*
 * Holds on/off view options as public fields for monitor panels, the path estimate, sound, light,
 * heat and smoke ranges and walk-test mode; all start false except CanMoveDevice.
 */
namespace QuadeTo
{
    public class GenericViewSettings
    {
        public bool SystemConfigEnabled = false;
        public bool ShowSignalMonitor = false;
        public bool ShowStatusMonitor = false;
        public bool ShowPathEstimate = false;
        public bool ShowSoundRange = false;
        public bool ShowLightRange = false;
        public bool ShowHeatRange = false;
        public bool ShowSmokeRange = false;
        public bool WalkTestMode = false;
        public bool CanMoveDevice = true;
    }
}
