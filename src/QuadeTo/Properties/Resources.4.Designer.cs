namespace QuadeTo.Properties {
    public partial class Resources {

        public static string SignalNear {
            get {
                return ResourceManager.GetString("SignalNear", resourceCulture);
            }
        }
        
        public static string SignalPath_Panel {
            get {
                return ResourceManager.GetString("SignalPath_Panel", resourceCulture);
            }
        }
        
        public static string SignalPath_RE {
            get {
                return ResourceManager.GetString("SignalPath_RE", resourceCulture);
            }
        }
        
        public static string SignalPrintHeader {
            get {
                return ResourceManager.GetString("SignalPrintHeader", resourceCulture);
            }
        }
        
        public static string SignalStatus {
            get {
                return ResourceManager.GetString("SignalStatus", resourceCulture);
            }
        }
        
        public static string SignalStrength_DailyMax {
            get {
                return ResourceManager.GetString("SignalStrength_DailyMax", resourceCulture);
            }
        }
        
        public static string SignalStrength_Date {
            get {
                return ResourceManager.GetString("SignalStrength_Date", resourceCulture);
            }
        }
        
        public static string SignalStrength_Good {
            get {
                return ResourceManager.GetString("SignalStrength_Good", resourceCulture);
            }
        }
        
        public static string SignalStrength_Level_Down_E {
            get {
                return ResourceManager.GetString("SignalStrength_Level_Down_E", resourceCulture);
            }
        }
        
        public static string SignalStrength_Level_Down_P {
            get {
                return ResourceManager.GetString("SignalStrength_Level_Down_P", resourceCulture);
            }
        }
        
        public static string SignalStrength_Level_Up_E {
            get {
                return ResourceManager.GetString("SignalStrength_Level_Up_E", resourceCulture);
            }
        }
        
        public static string SignalStrength_Level_Up_P {
            get {
                return ResourceManager.GetString("SignalStrength_Level_Up_P", resourceCulture);
            }
        }
        
        public static string SignalStrength_Low {
            get {
                return ResourceManager.GetString("SignalStrength_Low", resourceCulture);
            }
        }
        
        public static string SignalStrength_MaxDate {
            get {
                return ResourceManager.GetString("SignalStrength_MaxDate", resourceCulture);
            }
        }
        
        public static string SignalStrength_NoReading {
            get {
                return ResourceManager.GetString("SignalStrength_NoReading", resourceCulture);
            }
        }
        
        public static string SignalStrength_Offline {
            get {
                return ResourceManager.GetString("SignalStrength_Offline", resourceCulture);
            }
        }
        
        public static string SignalStrength_Signal {
            get {
                return ResourceManager.GetString("SignalStrength_Signal", resourceCulture);
            }
        }
        
        public static string SignalStrength_Unknown {
            get {
                return ResourceManager.GetString("SignalStrength_Unknown", resourceCulture);
            }
        }
        
        public static System.Drawing.Icon SmartCell {
            get {
                object obj = ResourceManager.GetObject("SmartCell", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        public static string SmartDoor_AllReleased {
            get {
                return ResourceManager.GetString("SmartDoor_AllReleased", resourceCulture);
            }
        }
        
        public static string SmartDoor_DaysOfWeek {
            get {
                return ResourceManager.GetString("SmartDoor_DaysOfWeek", resourceCulture);
            }
        }
        
        public static string SmartDoor_GroupBox {
            get {
                return ResourceManager.GetString("SmartDoor_GroupBox", resourceCulture);
            }
        }
        
        public static string SmartDoor_IndivTimed {
            get {
                return ResourceManager.GetString("SmartDoor_IndivTimed", resourceCulture);
            }
        }
        
        public static string SmartDoor_PlungerRelease {
            get {
                return ResourceManager.GetString("SmartDoor_PlungerRelease", resourceCulture);
            }
        }
        
        public static string SmartDoor_ReleaseRequired {
            get {
                return ResourceManager.GetString("SmartDoor_ReleaseRequired", resourceCulture);
            }
        }
        
        public static string SmartDoor_ReleaseTime {
            get {
                return ResourceManager.GetString("SmartDoor_ReleaseTime", resourceCulture);
            }
        }
        
        public static string SmokeSettings_1 {
            get {
                return ResourceManager.GetString("SmokeSettings_1", resourceCulture);
            }
        }
        
        public static string SmokeSettings_2 {
            get {
                return ResourceManager.GetString("SmokeSettings_2", resourceCulture);
            }
        }
        
        public static string SmokeSettings_3 {
            get {
                return ResourceManager.GetString("SmokeSettings_3", resourceCulture);
            }
        }
        
        public static string SmokeSettings_4 {
            get {
                return ResourceManager.GetString("SmokeSettings_4", resourceCulture);
            }
        }
        
        public static string SmokeSettings_5 {
            get {
                return ResourceManager.GetString("SmokeSettings_5", resourceCulture);
            }
        }
        
        public static string SmokeSettings_6 {
            get {
                return ResourceManager.GetString("SmokeSettings_6", resourceCulture);
            }
        }
        
        public static string SmokeSettings_7 {
            get {
                return ResourceManager.GetString("SmokeSettings_7", resourceCulture);
            }
        }
        
        public static string Splash_Copyright {
            get {
                return ResourceManager.GetString("Splash_Copyright", resourceCulture);
            }
        }
        
        public static System.Drawing.Bitmap splash_tellera {
            get {
                object obj = ResourceManager.GetObject("splash_tellera", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap splash_smartcell {
            get {
                object obj = ResourceManager.GetObject("splash_smartcell", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static string Splash_SoftwareTitle {
            get {
                return ResourceManager.GetString("Splash_SoftwareTitle", resourceCulture);
            }
        }
        
        public static string Splash_Version {
            get {
                return ResourceManager.GetString("Splash_Version", resourceCulture);
            }
        }
        
        public static string SplashScreen_Image {
            get {
                return ResourceManager.GetString("SplashScreen_Image", resourceCulture);
            }
        }
        
        public static string StatusPrintHeader {
            get {
                return ResourceManager.GetString("StatusPrintHeader", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_1_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_1_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_1_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_1_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_1_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_1_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_2_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_2_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_2_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_2_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_2_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_2_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_2_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_2_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_2_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_2_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_2_6 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_2_6", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_2_7 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_2_7", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_3_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_3_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_3_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_3_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_3_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_3_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_3_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_3_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_3_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_3_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_3_6 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_3_6", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_3_7 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_3_7", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_6_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_6_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_1_6_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_1_6_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_11_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_11_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_11_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_11_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_11_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_11_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_11_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_11_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_11_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_11_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_12_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_12_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_12_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_12_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_12_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_12_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_12_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_12_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_12_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_12_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_13_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_13_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_13_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_13_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_14_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_14_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_14_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_14_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_14_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_14_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_14_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_14_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_14_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_14_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_14_6 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_14_6", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_14_7 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_14_7", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_8_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_8_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_2_8_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_2_8_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_1_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_1_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_1_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_1_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_1_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_1_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_1_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_1_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_1_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_1_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_1_6 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_1_6", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_2_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_2_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_2_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_2_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_2_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_2_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_2_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_2_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_2_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_2_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_2_6 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_2_6", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_3_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_3_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_3_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_3_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_3_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_3_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_3_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_3_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_3_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_3_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_3_6 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_3_6", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_3_7 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_3_7", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_4_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_4_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_4_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_4_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_4_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_4_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_4_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_4_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_4_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_4_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_4_6 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_4_6", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_5_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_5_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_5_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_5_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_5_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_5_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_6_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_6_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_6_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_6_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_6_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_6_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_8_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_8_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_8_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_8_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_8_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_8_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_8_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_8_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_8_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_8_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_3_8_6 {
            get {
                return ResourceManager.GetString("SubMenu_1_3_8_6", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_1_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_1_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_1_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_1_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_1_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_1_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_1_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_1_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_1_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_1_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_1_6 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_1_6", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_1_7 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_1_7", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_2_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_2_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_2_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_2_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_2_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_2_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_2_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_2_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_2_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_2_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_2_6 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_2_6", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_2_7 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_2_7", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_3_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_3_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_3_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_3_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_3_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_3_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_3_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_3_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_4_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_4_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_4_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_4_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_4_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_4_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_4_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_4_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_4_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_4_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_5_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_5_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_5_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_5_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_5_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_5_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_5_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_5_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_5_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_5_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_5_6 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_5_6", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_6_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_6_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_6_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_6_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_6_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_6_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_6_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_6_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_8_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_8_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_8_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_8_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_8_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_8_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_4_8_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_4_8_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_5_2_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_5_2_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_5_2_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_5_2_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_5_2_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_5_2_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_5_2_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_5_2_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_5_2_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_5_2_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_1_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_1_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_1_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_1_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_1_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_1_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_1_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_1_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_2_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_2_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_2_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_2_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_2_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_2_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_2_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_2_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_3_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_3_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_3_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_3_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_3_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_3_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_4_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_4_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_4_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_4_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_4_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_4_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_6_4_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_6_4_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_1 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_1", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_10 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_10", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_11 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_11", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_12 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_12", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_13 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_13", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_14 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_14", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_2 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_2", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_3 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_3", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_4 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_4", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_5 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_5", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_6 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_6", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_7 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_7", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_8 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_8", resourceCulture);
            }
        }
        
        public static string SubMenu_1_7_1_9 {
            get {
                return ResourceManager.GetString("SubMenu_1_7_1_9", resourceCulture);
            }
        }
        
        public static string SubMenu_BeaconLuminosity {
            get {
                return ResourceManager.GetString("SubMenu_BeaconLuminosity", resourceCulture);
            }
        }
        
        public static string SubMenu_BOM_Software {
            get {
                return ResourceManager.GetString("SubMenu_BOM_Software", resourceCulture);
            }
        }
        
        public static string SubMenu_DetectionRange {
            get {
                return ResourceManager.GetString("SubMenu_DetectionRange", resourceCulture);
            }
        }
        
        public static string SubMenu_HeatRange {
            get {
                return ResourceManager.GetString("SubMenu_HeatRange", resourceCulture);
            }
        }
        
        public static string SubMenu_RangeEstimation {
            get {
                return ResourceManager.GetString("SubMenu_RangeEstimation", resourceCulture);
            }
        }
        
        public static string SubMenu_SmokeRange {
            get {
                return ResourceManager.GetString("SubMenu_SmokeRange", resourceCulture);
            }
        }
        
        public static string SubMenu_SoundPressure {
            get {
                return ResourceManager.GetString("SubMenu_SoundPressure", resourceCulture);
            }
        }
        
        public static string SubMenu1_5_1 {
            get {
                return ResourceManager.GetString("SubMenu1_5_1", resourceCulture);
            }
        }
        
        public static string SubMenu1_5_2 {
            get {
                return ResourceManager.GetString("SubMenu1_5_2", resourceCulture);
            }
        }
        
        public static string SubMenu1_5_3 {
            get {
                return ResourceManager.GetString("SubMenu1_5_3", resourceCulture);
            }
        }
        
        public static string SubMenu1_5_4 {
            get {
                return ResourceManager.GetString("SubMenu1_5_4", resourceCulture);
            }
        }
        
        public static string SubMenu1_5_5 {
            get {
                return ResourceManager.GetString("SubMenu1_5_5", resourceCulture);
            }
        }
        
        public static string SubMenu1_6_1 {
            get {
                return ResourceManager.GetString("SubMenu1_6_1", resourceCulture);
            }
        }
        
        public static string SubMenu1_6_10 {
            get {
                return ResourceManager.GetString("SubMenu1_6_10", resourceCulture);
            }
        }
        
        public static string SubMenu1_6_2 {
            get {
                return ResourceManager.GetString("SubMenu1_6_2", resourceCulture);
            }
        }
        
        public static string SubMenu1_6_3 {
            get {
                return ResourceManager.GetString("SubMenu1_6_3", resourceCulture);
            }
        }
        
        public static string SubMenu1_6_4 {
            get {
                return ResourceManager.GetString("SubMenu1_6_4", resourceCulture);
            }
        }
        
        public static string SubMenu1_6_5 {
            get {
                return ResourceManager.GetString("SubMenu1_6_5", resourceCulture);
            }
        }
    }
}
