namespace QuadeTo.Properties {
    using System;
    
    
    public partial class Resources {

        /// <summary>
        ///   Looks up a localized string similar to The comms port(s) could not be opened. Please check the comm settings and connection cable between the PC and Panel and try again..
        /// </summary>
        public static string ErrorMessage_004 {
            get {
                return ResourceManager.GetString("ErrorMessage_004", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A problem has occurred with the selected comms port. Please use another port or close down any other program(s) that may be using the selected port..
        /// </summary>
        public static string ErrorMessage_005 {
            get {
                return ResourceManager.GetString("ErrorMessage_005", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is a problem with the modem - dial tone could not be detected..
        /// </summary>
        public static string ErrorMessage_006 {
            get {
                return ResourceManager.GetString("ErrorMessage_006", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error communicating with Control &amp; Indicating Equipment. Please check the connection and comm port settings..
        /// </summary>
        public static string ErrorMessage_007 {
            get {
                return ResourceManager.GetString("ErrorMessage_007", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The modem in the panel could not be configured. Communication will still be possible if the cable is directly connected between the PC and panel..
        /// </summary>
        public static string ErrorMessage_008 {
            get {
                return ResourceManager.GetString("ErrorMessage_008", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There was a problem sending some of the data to the panel. Check the cable connection and try again..
        /// </summary>
        public static string ErrorMessage_009 {
            get {
                return ResourceManager.GetString("ErrorMessage_009", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There was problem reading some of the data from the panel. Check the cable connection and try again..
        /// </summary>
        public static string ErrorMessage_010 {
            get {
                return ResourceManager.GetString("ErrorMessage_010", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The panel is busy doing other tasks. Close down any network windows for the panel and try again..
        /// </summary>
        public static string ErrorMessage_011 {
            get {
                return ResourceManager.GetString("ErrorMessage_011", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A general problem was encountered while talking to the panel. Check the cable connection and try again..
        /// </summary>
        public static string ErrorMessage_012 {
            get {
                return ResourceManager.GetString("ErrorMessage_012", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your PC is busy doing other tasks. Close some programs and try again..
        /// </summary>
        public static string ErrorMessage_013 {
            get {
                return ResourceManager.GetString("ErrorMessage_013", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The panel busy tone could not be detected..
        /// </summary>
        public static string ErrorMessage_014 {
            get {
                return ResourceManager.GetString("ErrorMessage_014", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There was a timeout while waiting for a successful connection. Please try again..
        /// </summary>
        public static string ErrorMessage_015 {
            get {
                return ResourceManager.GetString("ErrorMessage_015", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to read configuration file. Aborting connection..
        /// </summary>
        public static string ErrorMessage_016 {
            get {
                return ResourceManager.GetString("ErrorMessage_016", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There was a problem while reading a file..
        /// </summary>
        public static string ErrorMessage_017 {
            get {
                return ResourceManager.GetString("ErrorMessage_017", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There was a timeout while waiting for a response from the panel. Please check the cable connection and try again..
        /// </summary>
        public static string ErrorMessage_018 {
            get {
                return ResourceManager.GetString("ErrorMessage_018", resourceCulture);
            }
        }
        
        public static string ErrorMessage_019 {
            get {
                return ResourceManager.GetString("ErrorMessage_019", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There was a problem sending a file..
        /// </summary>
        public static string ErrorMessage_020 {
            get {
                return ResourceManager.GetString("ErrorMessage_020", resourceCulture);
            }
        }
        
        public static string ErrorMessage_021 {
            get {
                return ResourceManager.GetString("ErrorMessage_021", resourceCulture);
            }
        }
        
        public static string ErrorMessage_022 {
            get {
                return ResourceManager.GetString("ErrorMessage_022", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are using an older version of the firmware that may not be able to take advantage of all the features of the program. You may want to do a firmware upgrade.  Would you like to continue with the connection?.
        /// </summary>
        public static string ErrorMessage_023 {
            get {
                return ResourceManager.GetString("ErrorMessage_023", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are using an older version of some software and should install the latest issue, are you sure you want to continue?.
        /// </summary>
        public static string ErrorMessage_024 {
            get {
                return ResourceManager.GetString("ErrorMessage_024", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must remove the password that protects the downloading of firmware in the &apos;Real-Time Clock&apos; server task on the controller before proceeding..
        /// </summary>
        public static string ErrorMessage_025 {
            get {
                return ResourceManager.GetString("ErrorMessage_025", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The panel responded with an unexpected message..
        /// </summary>
        public static string ErrorMessage_026 {
            get {
                return ResourceManager.GetString("ErrorMessage_026", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A file you have chosen to download to the panel was too large..
        /// </summary>
        public static string ErrorMessage_027 {
            get {
                return ResourceManager.GetString("ErrorMessage_027", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A file you have chosen to download to the panel is invalid for this product..
        /// </summary>
        public static string ErrorMessage_028 {
            get {
                return ResourceManager.GetString("ErrorMessage_028", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The update was successfully completed. The panel will be rebooted..
        /// </summary>
        public static string ErrorMessage_029 {
            get {
                return ResourceManager.GetString("ErrorMessage_029", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There has been a problem with the firmware update. Please try again..
        /// </summary>
        public static string ErrorMessage_030 {
            get {
                return ResourceManager.GetString("ErrorMessage_030", resourceCulture);
            }
        }
        
        public static string ErrorMessage_031 {
            get {
                return ResourceManager.GetString("ErrorMessage_031", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You can only detect a maximum of 200 peripherals of any type. Please reduce the number of select peripheral types and try again.
        /// </summary>
        public static string ErrorMessage_032 {
            get {
                return ResourceManager.GetString("ErrorMessage_032", resourceCulture);
            }
        }
        
        public static string ErrorMessage_033 {
            get {
                return ResourceManager.GetString("ErrorMessage_033", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to During the firmware update the panel returned the following error message: {0}. Please try again..
        /// </summary>
        public static string ErrorMessage_034 {
            get {
                return ResourceManager.GetString("ErrorMessage_034", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have asked to save the connection settings but have not given the configuration a name. Enter a name to save with.
        /// </summary>
        public static string ErrorMessage_035 {
            get {
                return ResourceManager.GetString("ErrorMessage_035", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You have committed a change that could result in all the databases being incomplete. Are you sure you want to continue?.
        /// </summary>
        public static string ErrorMessage_036 {
            get {
                return ResourceManager.GetString("ErrorMessage_036", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please commit any outstanding changes before exiting the connection..
        /// </summary>
        public static string ErrorMessage_037 {
            get {
                return ResourceManager.GetString("ErrorMessage_037", resourceCulture);
            }
        }
        
        public static string ErrorMessage_038 {
            get {
                return ResourceManager.GetString("ErrorMessage_038", resourceCulture);
            }
        }
        
        public static string ErrorMessage_039 {
            get {
                return ResourceManager.GetString("ErrorMessage_039", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please wait while we fetch the data for the editor..
        /// </summary>
        public static string ErrorMessage_040 {
            get {
                return ResourceManager.GetString("ErrorMessage_040", resourceCulture);
            }
        }
        
        public static string ErrorMessage_041 {
            get {
                return ResourceManager.GetString("ErrorMessage_041", resourceCulture);
            }
        }
        
        public static string ErrorMessage_042 {
            get {
                return ResourceManager.GetString("ErrorMessage_042", resourceCulture);
            }
        }
        
        public static string ErrorMessage_043 {
            get {
                return ResourceManager.GetString("ErrorMessage_043", resourceCulture);
            }
        }
        
        public static string ErrorMessage_044 {
            get {
                return ResourceManager.GetString("ErrorMessage_044", resourceCulture);
            }
        }
        
        public static string ErrorMessage_045 {
            get {
                return ResourceManager.GetString("ErrorMessage_045", resourceCulture);
            }
        }
        
        public static string ErrorMessage_046 {
            get {
                return ResourceManager.GetString("ErrorMessage_046", resourceCulture);
            }
        }
        
        public static string ErrorMessage_047 {
            get {
                return ResourceManager.GetString("ErrorMessage_047", resourceCulture);
            }
        }
        
        public static string ErrorMessage_048 {
            get {
                return ResourceManager.GetString("ErrorMessage_048", resourceCulture);
            }
        }
        
        public static string ErrorMessage_049 {
            get {
                return ResourceManager.GetString("ErrorMessage_049", resourceCulture);
            }
        }
        
        public static string ErrorMessage_050 {
            get {
                return ResourceManager.GetString("ErrorMessage_050", resourceCulture);
            }
        }
        
        public static string ErrorMessage_051 {
            get {
                return ResourceManager.GetString("ErrorMessage_051", resourceCulture);
            }
        }
        
        public static string ErrorMessage_052 {
            get {
                return ResourceManager.GetString("ErrorMessage_052", resourceCulture);
            }
        }
        
        public static string ErrorMessage_053 {
            get {
                return ResourceManager.GetString("ErrorMessage_053", resourceCulture);
            }
        }
        
        public static string ErrorMessage_054 {
            get {
                return ResourceManager.GetString("ErrorMessage_054", resourceCulture);
            }
        }
        
        public static string ErrorMessage_055 {
            get {
                return ResourceManager.GetString("ErrorMessage_055", resourceCulture);
            }
        }
        
        public static string ErrorMessage_056 {
            get {
                return ResourceManager.GetString("ErrorMessage_056", resourceCulture);
            }
        }
        
        public static string ErrorMessage_057 {
            get {
                return ResourceManager.GetString("ErrorMessage_057", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This Panel is currently in a fire state, the program should be closed and not re-connected until the fire state has been cleared..
        /// </summary>
        public static string ErrorMessage_InFireState {
            get {
                return ResourceManager.GetString("ErrorMessage_InFireState", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This project is not valid. Please connect and download a new project..
        /// </summary>
        public static string ErrorMessage_InvalidProject {
            get {
                return ResourceManager.GetString("ErrorMessage_InvalidProject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The map is too large to upload to the panel. Please reduce the number of isolators shown.
        /// </summary>
        public static string ErrorMessage_MapTooLarge {
            get {
                return ResourceManager.GetString("ErrorMessage_MapTooLarge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Attachments:.
        /// </summary>
        public static string ErrorReport_Attachments {
            get {
                return ResourceManager.GetString("ErrorReport_Attachments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BCC:.
        /// </summary>
        public static string ErrorReport_BCC {
            get {
                return ResourceManager.GetString("ErrorReport_BCC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        public static string ErrorReport_Cancel {
            get {
                return ResourceManager.GetString("ErrorReport_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to CC:.
        /// </summary>
        public static string ErrorReport_CC {
            get {
                return ResourceManager.GetString("ErrorReport_CC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Comms Log.txt.
        /// </summary>
        public static string ErrorReport_CommsLog {
            get {
                return ResourceManager.GetString("ErrorReport_CommsLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Company.
        /// </summary>
        public static string ErrorReport_Company {
            get {
                return ResourceManager.GetString("ErrorReport_Company", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection Log.txt.
        /// </summary>
        public static string ErrorReport_ConnectionLog {
            get {
                return ResourceManager.GetString("ErrorReport_ConnectionLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dear Support,
        ///I was using TELLERA Configuration Tool program and found a problem that needs attention..
        /// </summary>
        public static string ErrorReport_Email {
            get {
                return ResourceManager.GetString("ErrorReport_Email", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error Log.txt.
        /// </summary>
        public static string ErrorReport_ErrorLog {
            get {
                return ResourceManager.GetString("ErrorReport_ErrorLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your Message:.
        /// </summary>
        public static string ErrorReport_Message {
            get {
                return ResourceManager.GetString("ErrorReport_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string ErrorReport_Name {
            get {
                return ResourceManager.GetString("ErrorReport_Name", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration.txt.
        /// </summary>
        public static string ErrorReport_Panel {
            get {
                return ResourceManager.GetString("ErrorReport_Panel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To:.
        /// </summary>
        public static string ErrorReport_Recipients {
            get {
                return ResourceManager.GetString("ErrorReport_Recipients", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send Now.
        /// </summary>
        public static string ErrorReport_SendNow {
            get {
                return ResourceManager.GetString("ErrorReport_SendNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Site.
        /// </summary>
        public static string ErrorReport_Site {
            get {
                return ResourceManager.GetString("ErrorReport_Site", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Subject:.
        /// </summary>
        public static string ErrorReport_Subject {
            get {
                return ResourceManager.GetString("ErrorReport_Subject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To.
        /// </summary>
        public static string ErrorReport_To {
            get {
                return ResourceManager.GetString("ErrorReport_To", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User Details.
        /// </summary>
        public static string ErrorReport_UserDetails {
            get {
                return ResourceManager.GetString("ErrorReport_UserDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to View Now.
        /// </summary>
        public static string ErrorReport_ViewNow {
            get {
                return ResourceManager.GetString("ErrorReport_ViewNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Addr.
        /// </summary>
        public static string EventLog_Addr {
            get {
                return ResourceManager.GetString("EventLog_Addr", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Addr Pt.
        /// </summary>
        public static string EventLog_AddrPt {
            get {
                return ResourceManager.GetString("EventLog_AddrPt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At .
        /// </summary>
        public static string EventLog_At {
            get {
                return ResourceManager.GetString("EventLog_At", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Filter.
        /// </summary>
        public static string EventLog_ClearFilter {
            get {
                return ResourceManager.GetString("EventLog_ClearFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date.
        /// </summary>
        public static string EventLog_Date {
            get {
                return ResourceManager.GetString("EventLog_Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device Ident.
        /// </summary>
        public static string EventLog_DeviceIdent {
            get {
                return ResourceManager.GetString("EventLog_DeviceIdent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to End.
        /// </summary>
        public static string EventLog_End {
            get {
                return ResourceManager.GetString("EventLog_End", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string EventLog_Error {
            get {
                return ResourceManager.GetString("EventLog_Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Data.
        /// </summary>
        public static string EventLog_EventData {
            get {
                return ResourceManager.GetString("EventLog_EventData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Filters.
        /// </summary>
        public static string EventLog_EventFilters {
            get {
                return ResourceManager.GetString("EventLog_EventFilters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Type.
        /// </summary>
        public static string EventLog_EventType {
            get {
                return ResourceManager.GetString("EventLog_EventType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exclude Dates.
        /// </summary>
        public static string EventLog_ExcludeDates {
            get {
                return ResourceManager.GetString("EventLog_ExcludeDates", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From.
        /// </summary>
        public static string EventLog_From {
            get {
                return ResourceManager.GetString("EventLog_From", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to From Date.
        /// </summary>
        public static string EventLog_FromDate {
            get {
                return ResourceManager.GetString("EventLog_FromDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date.
        /// </summary>
        public static string EventLog_GridHeader {
            get {
                return ResourceManager.GetString("EventLog_GridHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time.
        /// </summary>
        public static string EventLog_GridHeader1 {
            get {
                return ResourceManager.GetString("EventLog_GridHeader1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Addr.
        /// </summary>
        public static string EventLog_GridHeader2 {
            get {
                return ResourceManager.GetString("EventLog_GridHeader2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TELLERA - Control and Indicating Equipment.
        /// </summary>
        public static string EventLog_Header {
            get {
                return ResourceManager.GetString("EventLog_Header", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Log.
        /// </summary>
        public static string EventLog_Header1 {
            get {
                return ResourceManager.GetString("EventLog_Header1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid.
        /// </summary>
        public static string EventLog_Invalid {
            get {
                return ResourceManager.GetString("EventLog_Invalid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Back To.
        /// </summary>
        public static string EventLog_No {
            get {
                return ResourceManager.GetString("EventLog_No", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event Number.
        /// </summary>
        public static string EventLog_Number {
            get {
                return ResourceManager.GetString("EventLog_Number", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Page.
        /// </summary>
        public static string EventLog_Page {
            get {
                return ResourceManager.GetString("EventLog_Page", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Run Filter.
        /// </summary>
        public static string EventLog_RunFilter {
            get {
                return ResourceManager.GetString("EventLog_RunFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Time.
        /// </summary>
        public static string EventLog_Time {
            get {
                return ResourceManager.GetString("EventLog_Time", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Response Timeout.
        /// </summary>
        public static string EventLog_Timeout {
            get {
                return ResourceManager.GetString("EventLog_Timeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To.
        /// </summary>
        public static string EventLog_To {
            get {
                return ResourceManager.GetString("EventLog_To", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To Date.
        /// </summary>
        public static string EventLog_ToDate {
            get {
                return ResourceManager.GetString("EventLog_ToDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        public static string EventLog_UserMessage1 {
            get {
                return ResourceManager.GetString("EventLog_UserMessage1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Zone #.
        /// </summary>
        public static string EventLog_Zone {
            get {
                return ResourceManager.GetString("EventLog_Zone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sounder / Fire Alarm disabled.
        /// </summary>
        public static string FaulltStateSounderDis {
            get {
                return ResourceManager.GetString("FaulltStateSounderDis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Change.
        /// </summary>
        public static string FaultNotFound {
            get {
                return ResourceManager.GetString("FaultNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 24V1 equipment fault.
        /// </summary>
        public static string FaultState24Vin1Fault {
            get {
                return ResourceManager.GetString("FaultState24Vin1Fault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 24V2 equipment fault.
        /// </summary>
        public static string FaultState24Vin2Fault {
            get {
                return ResourceManager.GetString("FaultState24Vin2Fault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarm.
        /// </summary>
        public static string FaultStateAlarm {
            get {
                return ResourceManager.GetString("FaultStateAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alert.
        /// </summary>
        public static string FaultStateAlert {
            get {
                return ResourceManager.GetString("FaultStateAlert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Fault.
        /// </summary>
        public static string FaultStateAllNormal {
            get {
                return ResourceManager.GetString("FaultStateAllNormal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup Batt Low.
        /// </summary>
        public static string FaultStateBackupBattLow {
            get {
                return ResourceManager.GetString("FaultStateBackupBattLow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Backup Batt Missing.
        /// </summary>
        public static string FaultStateBackupBattMissing {
            get {
                return ResourceManager.GetString("FaultStateBackupBattMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Battery Fault.
        /// </summary>
        public static string FaultStateBattFault {
            get {
                return ResourceManager.GetString("FaultStateBattFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to High Resistance Fault.
        /// </summary>
        public static string FaultStateBattHighRes {
            get {
                return ResourceManager.GetString("FaultStateBattHighRes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batt Low.
        /// </summary>
        public static string FaultStateBattLow {
            get {
                return ResourceManager.GetString("FaultStateBattLow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Batt Missing.
        /// </summary>
        public static string FaultStateBattMissing {
            get {
                return ResourceManager.GetString("FaultStateBattMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blacklisted.
        /// </summary>
        public static string FaultStateBattWarning {
            get {
                return ResourceManager.GetString("FaultStateBattWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Beacon disabled.
        /// </summary>
        public static string FaultStateBeaconDis {
            get {
                return ResourceManager.GetString("FaultStateBeaconDis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Beacon fault.
        /// </summary>
        public static string FaultStateBeaconFault {
            get {
                return ResourceManager.GetString("FaultStateBeaconFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cal Fault.
        /// </summary>
        public static string FaultStateCalFault {
            get {
                return ResourceManager.GetString("FaultStateCalFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Call disabled.
        /// </summary>
        public static string FaultStateCallDis {
            get {
                return ResourceManager.GetString("FaultStateCallDis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed Commission.
        /// </summary>
        public static string FaultStateCKSumError {
            get {
                return ResourceManager.GetString("FaultStateCKSumError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ARC Comms fault.
        /// </summary>
        public static string FaultStateCommsFailARC {
            get {
                return ResourceManager.GetString("FaultStateCommsFailARC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Read time out.
        /// </summary>
        public static string FaultStateCommsFailSPT {
            get {
                return ResourceManager.GetString("FaultStateCommsFailSPT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contamination.
        /// </summary>
        public static string FaultStateContamination {
            get {
                return ResourceManager.GetString("FaultStateContamination", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disabled.
        /// </summary>
        public static string FaultStateDisabled {
            get {
                return ResourceManager.GetString("FaultStateDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door Closed.
        /// </summary>
        public static string FaultStateDoorClosed {
            get {
                return ResourceManager.GetString("FaultStateDoorClosed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Door Open.
        /// </summary>
        public static string FaultStateDoorOpen {
            get {
                return ResourceManager.GetString("FaultStateDoorOpen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fault.
        /// </summary>
        public static string FaultStateFault {
            get {
                return ResourceManager.GetString("FaultStateFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Heat disabled.
        /// </summary>
        public static string FaultStateHeatDis {
            get {
                return ResourceManager.GetString("FaultStateHeatDis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Heat fault.
        /// </summary>
        public static string FaultStateHeatFault {
            get {
                return ResourceManager.GetString("FaultStateHeatFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IN 1 triggered.
        /// </summary>
        public static string FaultStateIn1Active {
            get {
                return ResourceManager.GetString("FaultStateIn1Active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IN 1 disabled.
        /// </summary>
        public static string FaultStateIn1Dis {
            get {
                return ResourceManager.GetString("FaultStateIn1Dis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IN 1 Open Circuit fault.
        /// </summary>
        public static string FaultStateIn1OCFault {
            get {
                return ResourceManager.GetString("FaultStateIn1OCFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IN 1 Short Circuit fault.
        /// </summary>
        public static string FaultStateIn1SCFault {
            get {
                return ResourceManager.GetString("FaultStateIn1SCFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IN 1 timed disable.
        /// </summary>
        public static string FaultStateIn1TimeDis {
            get {
                return ResourceManager.GetString("FaultStateIn1TimeDis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IN 2 triggered.
        /// </summary>
        public static string FaultStateIn2Active {
            get {
                return ResourceManager.GetString("FaultStateIn2Active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IN 2 disabled.
        /// </summary>
        public static string FaultStateIn2Dis {
            get {
                return ResourceManager.GetString("FaultStateIn2Dis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IN 2 Open Circuit fault.
        /// </summary>
        public static string FaultStateIn2OCFault {
            get {
                return ResourceManager.GetString("FaultStateIn2OCFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IN 2 Short Circuit fault.
        /// </summary>
        public static string FaultStateIn2SCFault {
            get {
                return ResourceManager.GetString("FaultStateIn2SCFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IN 2 timed disable.
        /// </summary>
        public static string FaultStateIn2TimeDis {
            get {
                return ResourceManager.GetString("FaultStateIn2TimeDis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Sample.
        /// </summary>
        public static string FaultStateInTest {
            get {
                return ResourceManager.GetString("FaultStateInTest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Magnet disabled.
        /// </summary>
        public static string FaultStateMagnetDis {
            get {
                return ResourceManager.GetString("FaultStateMagnetDis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Mains Failure.
        /// </summary>
        public static string FaultStateMainsFail {
            get {
                return ResourceManager.GetString("FaultStateMainsFail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OUT 1 energised.
        /// </summary>
        public static string FaultStateOut1Active {
            get {
                return ResourceManager.GetString("FaultStateOut1Active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OUT 1 disabled.
        /// </summary>
        public static string FaultStateOut1Dis {
            get {
                return ResourceManager.GetString("FaultStateOut1Dis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OUT 1 Open Circuit fault.
        /// </summary>
        public static string FaultStateOut1OCFault {
            get {
                return ResourceManager.GetString("FaultStateOut1OCFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OUT 1 Short Circuit fault.
        /// </summary>
        public static string FaultStateOut1SCFault {
            get {
                return ResourceManager.GetString("FaultStateOut1SCFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OUT 2 energised.
        /// </summary>
        public static string FaultStateOut2Active {
            get {
                return ResourceManager.GetString("FaultStateOut2Active", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OUT 2 disabled.
        /// </summary>
        public static string FaultStateOut2Dis {
            get {
                return ResourceManager.GetString("FaultStateOut2Dis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OUT 2 Open Circuit fault.
        /// </summary>
        public static string FaultStateOut2OCFault {
            get {
                return ResourceManager.GetString("FaultStateOut2OCFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OUT 2 Short Circuit fault.
        /// </summary>
        public static string FaultStateOut2SCFault {
            get {
                return ResourceManager.GetString("FaultStateOut2SCFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pre-Alarm.
        /// </summary>
        public static string FaultStatePreAlarm {
            get {
                return ResourceManager.GetString("FaultStatePreAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Relay 1 triggered.
        /// </summary>
        public static string FaultStateRelay1 {
            get {
                return ResourceManager.GetString("FaultStateRelay1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Relay 2 triggered.
        /// </summary>
        public static string FaultStateRelay2 {
            get {
                return ResourceManager.GetString("FaultStateRelay2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signal Low.
        /// </summary>
        public static string FaultStateSignalLow {
            get {
                return ResourceManager.GetString("FaultStateSignalLow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signal Medium.
        /// </summary>
        public static string FaultStateSignalMedium {
            get {
                return ResourceManager.GetString("FaultStateSignalMedium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signal Missing.
        /// </summary>
        public static string FaultStateSignalMissing {
            get {
                return ResourceManager.GetString("FaultStateSignalMissing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smoke disabled.
        /// </summary>
        public static string FaultStateSmokeDis {
            get {
                return ResourceManager.GetString("FaultStateSmokeDis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smoke fault.
        /// </summary>
        public static string FaultStateSmokeFault {
            get {
                return ResourceManager.GetString("FaultStateSmokeFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sounder/Fire Alarm disabled.
        /// </summary>
        public static string FaultStateSounderDis {
            get {
                return ResourceManager.GetString("FaultStateSounderDis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sounder/Fire Alarm fault.
        /// </summary>
        public static string FaultStateSounderFault {
            get {
                return ResourceManager.GetString("FaultStateSounderFault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Beacon/Relay disabled.
        /// </summary>
        public static string FaultStateSwitchDis {
            get {
                return ResourceManager.GetString("FaultStateSwitchDis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tamper.
        /// </summary>
        public static string FaultStateTamper {
            get {
                return ResourceManager.GetString("FaultStateTamper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uncommissioned.
        /// </summary>
        public static string FaultStateUnCommissioned {
            get {
                return ResourceManager.GetString("FaultStateUnCommissioned", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        public static string FaultStateUnknown {
            get {
                return ResourceManager.GetString("FaultStateUnknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wrong Type.
        /// </summary>
        public static string FaultStateWrongType {
            get {
                return ResourceManager.GetString("FaultStateWrongType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fetching device disable status ....
        /// </summary>
        public static string Fetching_DeviceDisable_Message {
            get {
                return ResourceManager.GetString("Fetching_DeviceDisable_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fetching device signal levels ....
        /// </summary>
        public static string Fetching_DeviceSignals_Message {
            get {
                return ResourceManager.GetString("Fetching_DeviceSignals_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fetching device status data ....
        /// </summary>
        public static string Fetching_DeviceStatus_Message {
            get {
                return ResourceManager.GetString("Fetching_DeviceStatus_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fetching panel disable status data ....
        /// </summary>
        public static string Fetching_PanelDisable_Message {
            get {
                return ResourceManager.GetString("Fetching_PanelDisable_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fetching status data.
        /// </summary>
        public static string Fetching_Status_Caption {
            get {
                return ResourceManager.GetString("Fetching_Status_Caption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fetching status data ....
        /// </summary>
        public static string Fetching_Status_Message {
            get {
                return ResourceManager.GetString("Fetching_Status_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fetching zone disable status data ....
        /// </summary>
        public static string Fetching_ZoneDisable_Message {
            get {
                return ResourceManager.GetString("Fetching_ZoneDisable_Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File Error.
        /// </summary>
        public static string FileError {
            get {
                return ResourceManager.GetString("FileError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Configuration File.
        /// </summary>
        public static string FileMenuConfigurationFile {
            get {
                return ResourceManager.GetString("FileMenuConfigurationFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project File.
        /// </summary>
        public static string FileMenuProjectFile {
            get {
                return ResourceManager.GetString("FileMenuProjectFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Does not exist..
        /// </summary>
        public static string FileNotExist {
            get {
                return ResourceManager.GetString("FileNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Channel Scan Files (*.old).
        /// </summary>
        public static string FileType_Channel_Scans {
            get {
                return ResourceManager.GetString("FileType_Channel_Scans", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection Data Files (*.cmx).
        /// </summary>
        public static string FileType_Connection_Data {
            get {
                return ResourceManager.GetString("FileType_Connection_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connection Settings Files (*.conf).
        /// </summary>
        public static string FileType_Connection_Settings {
            get {
                return ResourceManager.GetString("FileType_Connection_Settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display Layout Data Files (*.dld).
        /// </summary>
        public static string FileType_Display_Layout_Data {
            get {
                return ResourceManager.GetString("FileType_Display_Layout_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware Files (*.dwn).
        /// </summary>
        public static string FileType_Firmware_Files {
            get {
                return ResourceManager.GetString("FileType_Firmware_Files", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Log Files (*.txt).
        /// </summary>
        public static string FileType_Log_Files {
            get {
                return ResourceManager.GetString("FileType_Log_Files", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Project Data Files (*.cdp).
        /// </summary>
        public static string FileType_ProjectData {
            get {
                return ResourceManager.GetString("FileType_ProjectData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status Files (*.csv, *.pdf).
        /// </summary>
        public static string FileType_Status_Files {
            get {
                return ResourceManager.GetString("FileType_Status_Files", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System Data Files (*.cdp).
        /// </summary>
        public static string FileType_System_Data {
            get {
                return ResourceManager.GetString("FileType_System_Data", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fire Devices.
        /// </summary>
        public static string Fire_Devices {
            get {
                return ResourceManager.GetString("Fire_Devices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There has been a problem with the firmware upgrade. Please try again..
        /// </summary>
        public static string Firmware_Failed {
            get {
                return ResourceManager.GetString("Firmware_Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rebooting in {0} Seconds.
        /// </summary>
        public static string Firmware_Reboot {
            get {
                return ResourceManager.GetString("Firmware_Reboot", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to connect to panel, please make sure system or authentication TASK is running on controller..
        /// </summary>
        public static string Firmware_Unable {
            get {
                return ResourceManager.GetString("Firmware_Unable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error upgrading the firmware has occurred so your currently installed software has been restored..
        /// </summary>
        public static string Firmware_UpgradeError {
            get {
                return ResourceManager.GetString("Firmware_UpgradeError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There is a firmware upgrade available for your connection. Would you like to install it now?.
        /// </summary>
        public static string Firmware_UpgradeRequired {
            get {
                return ResourceManager.GetString("Firmware_UpgradeRequired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Data upload in progress ....
        /// </summary>
        public static string Firmware_UploadInProgress {
            get {
                return ResourceManager.GetString("Firmware_UploadInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Download of firmware is in process, please wait ...
        /// </summary>
        public static string Firmware_UploadMessage {
            get {
                return ResourceManager.GetString("Firmware_UploadMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Don&apos;t show this item on the main displays.
        /// </summary>
        public static string FirmwareLevel_1 {
            get {
                return ResourceManager.GetString("FirmwareLevel_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show this item with graphical representation.
        /// </summary>
        public static string FirmwareLevel_2 {
            get {
                return ResourceManager.GetString("FirmwareLevel_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show this item with colour coding.
        /// </summary>
        public static string FirmwareLevel_3 {
            get {
                return ResourceManager.GetString("FirmwareLevel_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show this item with text message.
        /// </summary>
        public static string FirmwareLevel_4 {
            get {
                return ResourceManager.GetString("FirmwareLevel_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show this item with short text message.
        /// </summary>
        public static string FirmwareLevel_5 {
            get {
                return ResourceManager.GetString("FirmwareLevel_5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show this item with graphics &amp; indicator.
        /// </summary>
        public static string FirmwareLevel_6 {
            get {
                return ResourceManager.GetString("FirmwareLevel_6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show this item with text &amp; indicator.
        /// </summary>
        public static string FirmwareLevel_7 {
            get {
                return ResourceManager.GetString("FirmwareLevel_7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show this item with short text &amp; indicator.
        /// </summary>
        public static string FirmwareLevel_8 {
            get {
                return ResourceManager.GetString("FirmwareLevel_8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show this item in status data.
        /// </summary>
        public static string FirmwareLevel_9 {
            get {
                return ResourceManager.GetString("FirmwareLevel_9", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a file containing a graphic to use on the panel LCD.
        /// </summary>
        public static string FrontScreen_GraphicPath {
            get {
                return ResourceManager.GetString("FrontScreen_GraphicPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Delayed.
        /// </summary>
        public static string GroupEditor_Delayed {
            get {
                return ResourceManager.GetString("GroupEditor_Delayed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a Fire &amp; Info group to view and modify.
        /// </summary>
        public static string GroupEditor_EditHint {
            get {
                return ResourceManager.GetString("GroupEditor_EditHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable.
        /// </summary>
        public static string GroupEditor_Enable {
            get {
                return ResourceManager.GetString("GroupEditor_Enable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        public static string GroupEditor_Enabled {
            get {
                return ResourceManager.GetString("GroupEditor_Enabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group:.
        /// </summary>
        public static string GroupEditor_GroupText {
            get {
                return ResourceManager.GetString("GroupEditor_GroupText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select All Fire Groups.
        /// </summary>
        public static string GroupEditor_SelectAllFireGroups {
            get {
                return ResourceManager.GetString("GroupEditor_SelectAllFireGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select All Info Groups.
        /// </summary>
        public static string GroupEditor_SelectAllInfoGroups {
            get {
                return ResourceManager.GetString("GroupEditor_SelectAllInfoGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show All.
        /// </summary>
        public static string GroupEditor_ShowAll {
            get {
                return ResourceManager.GetString("GroupEditor_ShowAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group name must be eight characters or less.
        /// </summary>
        public static string GroupName_Length {
            get {
                return ResourceManager.GetString("GroupName_Length", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Group.
        /// </summary>
        public static string GroupSetting_Group {
            get {
                return ResourceManager.GetString("GroupSetting_Group", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not Grouped.
        /// </summary>
        public static string GroupSetting_Not_Grouped {
            get {
                return ResourceManager.GetString("GroupSetting_Not_Grouped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fixed:.
        /// </summary>
        public static string HeatSettings_1 {
            get {
                return ResourceManager.GetString("HeatSettings_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rate Of Rise:.
        /// </summary>
        public static string HeatSettings_2 {
            get {
                return ResourceManager.GetString("HeatSettings_2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Verification:.
        /// </summary>
        public static string HeatSettings_3 {
            get {
                return ResourceManager.GetString("HeatSettings_3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Dual Fire Alarm:.
        /// </summary>
        public static string HeatSettings_4 {
            get {
                return ResourceManager.GetString("HeatSettings_4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        public static string IdentHelpText_Close {
            get {
                return ResourceManager.GetString("IdentHelpText_Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Plans{0}Image Scale Factor:.
        /// </summary>
        public static string ImportPlanImages_DoneScaleFactor {
            get {
                return ResourceManager.GetString("ImportPlanImages_DoneScaleFactor", resourceCulture);
            }
        }
    }
}
