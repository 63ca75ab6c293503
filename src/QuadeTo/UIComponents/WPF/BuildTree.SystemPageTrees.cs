/*
 * Builds WPF trees that show the CIE object's current communications, zone monitor, system option,
 * radio channel and group settings as header rows that hold property/value rows. Each builder
 * fetches the CIE object from _TheConfig and creates a top header. For each section it then raises
 * indent_level, recomputes the shared indent field, creates rows whose width is _TheWidth minus
 * indent and whose Tag is the level, adds the rows, and lowers the level again before the next
 * sibling header. Row values come from a setting's Description text, formatted dates, or resource
 * strings chosen by switch statements. Three builders store their root in the shared
 * HeaderTreeItem field before returning it, so each call replaces that field, while a reference
 * returned earlier still points to its own tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using QuadeTo.Properties;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
  /// <summary>
  /// Class to build the Tree view for the System page
  /// </summary>
  public partial class BuildTree
  {
    /*============================================================================*/
    /// <summary>
    /// Build the Communications options page tree.
    /// Subtree elements are in SetAddressablePage command.
    /// </summary>
    /// <param name="indent_level">Level of indent</param>
    /// <returns>Top element of tree</returns>
    public HeaderTreeViewItem BuildCommunicationsTree(int indent_level)
    {
      // Every row below copies its text from this one CIE object while the tree is built, so the
      // tree does not change when a setting changes later; the tree has to be built again to show
      // new values.
      CIE TheCIE;
      TheCIE = _TheConfig.GetCIEDevice();

      // indent is a class field, not a local, and is recomputed from the level before each group
      // of rows. For example, with indent_level 1, an indent_size of 20 and a _TheWidth of 400,
      // indent is 20 and the root is 380 wide.
      indent = indent_level * indent_size;
      // Assigns the class field HeaderTreeItem, so this call replaces whatever root an earlier
      // builder left there. Tag carries the level as an int, matching the value used for the
      // width.
      HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent)
      { Tag = indent_level, Text = Properties.Resources.MainMenuItem_ConnectionSetup, Name = "MainMenuItem_ConnectionSetup" };

      //------------------------------------------------
      //-----------------General Communications---------
      //------------------------------------------------

      indent_level++;
      // Section headers sit one level below the root. The level is raised again before the rows,
      // so each row is narrower than its header by one more indent_size.
      indent = indent_level * indent_size;
      var HeaderViewItem1 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Communications_Settings, Name = "Communications_Settings" };

      //Communications Service Item
      indent_level++;
      indent = indent_level * indent_size;
      // All rows in this section reuse this indent, because the level is not changed again until
      // after the last row has been added.
      var InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.Communications_Services;
      InfoViewItem.Value.Text = TheCIE.CommsSettings.Services.Description;
      InfoViewItem.Name = "Communications_Services";
      HeaderViewItem1.Items.Add(InfoViewItem);

      //Communications Statistics
      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.Communications_Statistics;
      InfoViewItem.Value.Text = TheCIE.CommsSettings.Statistics.Description;
      InfoViewItem.Name = "Communications_Statistics";
      HeaderViewItem1.Items.Add(InfoViewItem);

      //RemoteConfig Item
      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.Communications_Remote;
      InfoViewItem.Value.Text = TheCIE.CommsSettings.RemoteConfig.Description;
      InfoViewItem.Name = "Communications_Remote";
      HeaderViewItem1.Items.Add(InfoViewItem);

      // The ARC connection row is always added, even when the connection value leaves out the rows
      // that follow.
      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.Communications_ARC;
      InfoViewItem.Value.Text = TheCIE.CommsSettings.ARCConnection.Description;
      InfoViewItem.Name = "Communications_ARC";
      HeaderViewItem1.Items.Add(InfoViewItem);

      // The ARC name and reporting rows appear only for the Internal or ExternalSerial connection
      // values. Any other value leaves this section with just the four rows above.
      if ((TheCIE.CommsSettings.ARCConnection.Value == CommsSettings.Internal) ||
          (TheCIE.CommsSettings.ARCConnection.Value == CommsSettings.ExternalSerial))
      {
        InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
        InfoViewItem.Property.Text = Properties.Resources.Communications_ARCName;
        InfoViewItem.Value.Text = TheCIE.CommsSettings.ARCSelection.Name;
        InfoViewItem.Name = "Communications_ARCName";
        HeaderViewItem1.Items.Add(InfoViewItem);


        //ARC Reporting
        InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
        InfoViewItem.Property.Text = Properties.Resources.Communications_FireFault;
        InfoViewItem.Value.Text = TheCIE.CommsSettings.ReportingType.Description;
        InfoViewItem.Name = "Communications_FireFault";
        HeaderViewItem1.Items.Add(InfoViewItem);

        // The reporting type decides how many report-string rows are added. FireFaultReporting
        // adds one, ExtendedReporting adds the alarm row and the fault row, and any other value
        // adds none. Together with the check above, this section ends with four, six, seven or
        // eight rows.
        switch (TheCIE.CommsSettings.ReportingType.Value)
        {
          case ARCSettings.FireFaultReporting:
            InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            InfoViewItem.Property.Text = Properties.Resources.Communications_DefaultReporting;
            // This value is a string property read directly, not the Description of a setting.
            InfoViewItem.Value.Text = TheCIE.CommsSettings.ARCReportString;
            InfoViewItem.Name = "Communications_DefaultReporting";
            HeaderViewItem1.Items.Add(InfoViewItem);
            break;
          case ARCSettings.ExtendedReporting:
            InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            InfoViewItem.Property.Text = Properties.Resources.Communications_IntoAlarm;
            InfoViewItem.Value.Text = TheCIE.CommsSettings.ARCInAlarmString;
            InfoViewItem.Name = "Communications_IntoAlarm";
            HeaderViewItem1.Items.Add(InfoViewItem);

            InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            InfoViewItem.Property.Text = Properties.Resources.Communications_IntoFault;
            InfoViewItem.Value.Text = TheCIE.CommsSettings.ARCInFaultString;
            InfoViewItem.Name = "Communications_IntoFault";
            HeaderViewItem1.Items.Add(InfoViewItem);
            break;
        }
      }
      // Drops back to the section level so the External header below gets the same width and Tag
      // as the General header. The General header is attached to the root only after all of its
      // rows are in place.
      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem1);

      //------------------------------------------------
      //-----------------External Communications--------
      //------------------------------------------------
      HeaderViewItem1 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Communications_External, Name = "Communications_External" };
      // The External header was created at section level before this raise. Its rows use the
      // deeper indent from here on.
      indent_level++;
      indent = indent_level * indent_size;
      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      // Each external input is shown as a pair of rows, first the input channel it uses and then
      // its invert setting. The pair repeats for the fire-fault, acknowledge and fault-fault
      // settings.
      InfoViewItem.Property.Text = Properties.Resources.Communications_FaultInput;
      // Maps the channel value to a resource string. A value that matches none of NotUsed, Input1
      // or Input2 gets no Value.Text from this code.
      switch (TheCIE.CommsSettings.HwCommsSettings.IsFireFaultInput.Value)
      {
        case CommsChannelSettings.NotUsed:
          InfoViewItem.Value.Text = Properties.Resources.Communications_NotUsed;
          break;
        case CommsChannelSettings.Input1:
          InfoViewItem.Value.Text = Properties.Resources.PanelOptions_Input1Default;
          break;
        case CommsChannelSettings.Input2:
          InfoViewItem.Value.Text = Properties.Resources.PanelOptions_Input2Default;
          break;
      }
      // The trees built here reuse Property labels (this label appears again for the fault-fault
      // input), but every Name is different. Code that looks rows up by Name depends on that.
      InfoViewItem.Name = "Communications_FireFault_Ext";
      HeaderViewItem1.Items.Add(InfoViewItem);
      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.Communications_InvertInput;
      // Only OnClose and OnOpen are mapped. Any other invert value is left without text here.
      switch (TheCIE.CommsSettings.HwCommsSettings.IsFireFaultInvert.Value)
      {
        case CommsInputInvertSettings.OnClose:
          InfoViewItem.Value.Text = Properties.Resources.CommsInputInvert_OnClose;
          break;
        case CommsInputInvertSettings.OnOpen:
          InfoViewItem.Value.Text = Properties.Resources.CommsInputInvert_OnOpen;
          break;
      }
      InfoViewItem.Name = "Communications_FireFaultInvert_Ext";
      HeaderViewItem1.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.Communications_FireAck;
      // Same channel mapping as the fire-fault input, read from the acknowledge setting.
      switch (TheCIE.CommsSettings.HwCommsSettings.IsAckInput.Value)
      {
        case CommsChannelSettings.NotUsed:
          InfoViewItem.Value.Text = Properties.Resources.Communications_NotUsed;
          break;
        case CommsChannelSettings.Input1:
          InfoViewItem.Value.Text = Properties.Resources.PanelOptions_Input1Default;
          break;
        case CommsChannelSettings.Input2:
          InfoViewItem.Value.Text = Properties.Resources.PanelOptions_Input2Default;
          break;
      }
      InfoViewItem.Name = "Communications_Ack_Ext";
      HeaderViewItem1.Items.Add(InfoViewItem);
      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.Communications_InvertInput;
      // Invert setting for the acknowledge input, mapped the same way as the one above.
      switch (TheCIE.CommsSettings.HwCommsSettings.IsAckInvert.Value)
      {
        case CommsInputInvertSettings.OnClose:
          InfoViewItem.Value.Text = Properties.Resources.CommsInputInvert_OnClose;
          break;
        case CommsInputInvertSettings.OnOpen:
          InfoViewItem.Value.Text = Properties.Resources.CommsInputInvert_OnOpen;
          break;
      }
      InfoViewItem.Name = "Communications_AckInvert_Ext";
      HeaderViewItem1.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      // Same Property label as the first external row. Only the source setting and the Name
      // differ.
      InfoViewItem.Property.Text = Properties.Resources.Communications_FaultInput;
      switch (TheCIE.CommsSettings.HwCommsSettings.IsFaultFaultInput.Value)
      {
        case CommsChannelSettings.NotUsed:
          InfoViewItem.Value.Text = Properties.Resources.Communications_NotUsed;
          break;
        case CommsChannelSettings.Input1:
          InfoViewItem.Value.Text = Properties.Resources.PanelOptions_Input1Default;
          break;
        case CommsChannelSettings.Input2:
          InfoViewItem.Value.Text = Properties.Resources.PanelOptions_Input2Default;
          break;
      }
      InfoViewItem.Name = "Communications_FaultFault_Ext";
      HeaderViewItem1.Items.Add(InfoViewItem);
      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.Communications_InvertInput;
      // Invert setting for the fault-fault input, which completes the third pair.
      switch (TheCIE.CommsSettings.HwCommsSettings.IsFaultFaultInvert.Value)
      {
        case CommsInputInvertSettings.OnClose:
          InfoViewItem.Value.Text = Properties.Resources.CommsInputInvert_OnClose;
          break;
        case CommsInputInvertSettings.OnOpen:
          InfoViewItem.Value.Text = Properties.Resources.CommsInputInvert_OnOpen;
          break;
      }
      InfoViewItem.Name = "Communications_FaultFaultInvert_Ext";
      HeaderViewItem1.Items.Add(InfoViewItem);

      // After this decrement the indent field holds the section-level indent when the method
      // returns, not the root-level one.
      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem1);

      // The returned root is the same object now held in HeaderTreeItem.
      return HeaderTreeItem;
    }
    // ********************************************************************
    /// <summary>
    /// Build the Zone Monitor options page tree.
    /// Subtree elements are in SetAddressablePage command.
    /// </summary>
    /// <param name="indent_level">Level of indent</param>
    /// <returns>Top element of tree</returns>
    public HeaderTreeViewItem BuildZoneMonitorOptionsTree(int indent_level)
    {
      // These two locals are reused for every header and row in this method. Each reassignment
      // starts a new row after the previous one has been added to its header.
      HeaderTreeViewItem HeaderViewItem = null;
      InfoTreeViewItem InfoViewItem = null;
      CIE TheCIE = _TheConfig.GetCIEDevice();

      // The same root pattern as the communications tree, and it again overwrites the
      // HeaderTreeItem field.
      indent = indent_level * indent_size;
      HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent)
      { Tag = indent_level, Text = Properties.Resources.CIE_ZoneMonitor_Tab, Name = "CIE_ZoneMonitor_Tab" };

      //------------------------------------------------
      //-----------------System Time/Date---------------
      //------------------------------------------------
      indent_level++;
      indent = indent_level * indent_size;
      HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelOptions_SystemTime, Name = "PanelOptions_SystemTime" };
      // The time and date rows sit one level below the System Time header.
      indent_level++;
      indent = indent_level * indent_size;

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.PanelOptions_Time;
			// Value is the row's TextBox. tb is only a shorter reference to it, and setting
			// tb.Text sets the row's value.
			TextBox tb = InfoViewItem.Value;
			DateTime date;
			// Shows the local clock shifted by _TheConfig.SystemTimeOffset, which DateTime.Add
			// takes as a TimeSpan. For example, an offset of minus one hour at 10:30 shows 09:30
			// with a 24-hour culture. The text is fixed when the row is built and does not tick.
			date = DateTime.Now;
			date = date.Add(_TheConfig.SystemTimeOffset);
			// ToShortTimeString uses the current culture's short time pattern.
			tb.Text = date.ToShortTimeString();
			InfoViewItem.Name = "PanelOptions_Time";
      HeaderViewItem.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.PanelOptions_Date;
			tb = InfoViewItem.Value;
			// The clock is read again here instead of reusing the value above. The same offset is
			// then added.
			date = DateTime.Now;
			date = date.Add(_TheConfig.SystemTimeOffset);
			// The date text uses the current culture's short date pattern.
			tb.Text = date.ToShortDateString();
			InfoViewItem.Name = "PanelOptions_Date";
      HeaderViewItem.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.PanelOptions_DateFormat;
      // This row shows only the description of the stored format setting. The date row above does
      // not use it.
      InfoViewItem.Value.Text = TheCIE.SysTimeDateFormat.Description;
      InfoViewItem.Name = "PanelOptions_DateFormat";
      HeaderViewItem.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.PanelOptions_TimeZone;
      // The time zone name comes from _TheConfig, not from the CIE object.
      InfoViewItem.Value.Text = _TheConfig.TimeZoneDisplayName;
      InfoViewItem.Name = "PanelOptions_TimeZone1";
      HeaderViewItem.Items.Add(InfoViewItem);

      // Returns to section level so the Maintenance header lines up with the System Time header.
      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem);

      //------------------------------------------------
      //-----------------Panel Maintenance--------------
      //------------------------------------------------
      HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelOptions_Maintenance, Name = "PanelOptions_Maintenance1" };
      // Every later section in this method follows the same steps: create the header at section
      // level, raise the level, add rows, lower the level, and attach the header to the root.
      indent_level++;
      indent = indent_level * indent_size;

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.PanelOptions_MaintReminder;
      InfoViewItem.Value.Text = TheCIE.MaintenanceReminder.Description;
      InfoViewItem.Name = "PanelOptions_MaintReminder1";
      HeaderViewItem.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.PanelOptions_MaintDate;
      // The maintenance date is formatted with the current culture's short date pattern.
      InfoViewItem.Value.Text = TheCIE.MaintenanceDate.ToShortDateString();
      InfoViewItem.Name = "PanelOptions_MaintDate1";
      HeaderViewItem.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.PanelOptions_MaintMsg;
      // Uses ToString rather than Description, so the shown text is whatever the message value's
      // ToString returns.
      InfoViewItem.Value.Text = TheCIE.MaintenanceMessage.ToString();
      InfoViewItem.Name = "PanelOptions_MaintMsg1";
      HeaderViewItem.Items.Add(InfoViewItem);

      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem);

      //------------------------------------------------
      //-----------------Control Panel------------------
      //------------------------------------------------
      HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelOptions_ControlPanel, Name = "PanelOptions_ControlPanel1" };
      indent_level++;
      indent = indent_level * indent_size;

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.PanelOptions_Func1;
      // FunctionButtons is indexed at 0 and 1, so it must hold at least two entries, or the
      // indexing throws while the tree is built.
      InfoViewItem.Value.Text = TheCIE.FunctionButtons[0].Description;
      InfoViewItem.Name = "PanelOptions_Func1_1";
      HeaderViewItem.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.PanelOptions_Func2;
      InfoViewItem.Value.Text = TheCIE.FunctionButtons[1].Description;
      InfoViewItem.Name = "PanelOptions_Func2_1";
      HeaderViewItem.Items.Add(InfoViewItem);
      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem);

      //------------------------------------------------
      //-----------------Control by Buzzer--------------
      //------------------------------------------------
      HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelOptions_ControlBuzzer, Name = "PanelOptions_ControlBuzzer1" };
      indent_level++;
      indent = indent_level * indent_size;

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.PanelOptions_BuzzFire;
      // The three buzzer rows each show a setting's Description, all at the same row level.
      InfoViewItem.Value.Text = TheCIE.Buzzer_Alarm.Description;
      InfoViewItem.Name = "PanelOptions_BuzzFire1";
      HeaderViewItem.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.PanelOptions_BuzzFault;
      InfoViewItem.Value.Text = TheCIE.Buzzer_Fault.Description;
      InfoViewItem.Name = "PanelOptions_BuzzFault1";
      HeaderViewItem.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.PanelOptions_KeyVol;
      InfoViewItem.Value.Text = TheCIE.Buzzer_Keypad.Description;
      InfoViewItem.Name = "PanelOptions_KeyVol1";
      HeaderViewItem.Items.Add(InfoViewItem);
      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem);

      //------------------------------------------------
      //-----------------Zone Monitor Host--------------
      //------------------------------------------------
      HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelOptions_HostPanel, Name = "PanelOptions_HostPanel" };
      indent_level++;
      indent = indent_level * indent_size;

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      // The header and its single row use the same resource text. Only their Names differ.
      InfoViewItem.Property.Text = Properties.Resources.PanelOptions_HostPanel;
      InfoViewItem.Value.Text = TheCIE.ZoneMonitorHostPanel.Description;
      InfoViewItem.Name = "PanelOptions_HostPanel1";
      HeaderViewItem.Items.Add(InfoViewItem);
      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem);

      //------------------------------------------------
      //-----------------System Options-----------------
      //------------------------------------------------
      HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Device_Edit_009, Name = "Device_Edit_009_1" };
      indent_level++;
      indent = indent_level * indent_size;

      BasicDescriptionLookup<ToneSettings>.ValueClass cho = BasicDescriptionLookup<ToneSettings>.Choices.Where(choice => choice.Value == (int)TheCIE.FireTone.Value).ToArray()[0];
      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.ZoneMonitor_DefaultTone;
      // FireTone is also shown in the System Options tree. Here the row is named
      // SystemOptions_FireToneZM so the two Names stay different.
      InfoViewItem.Value.Text = TheCIE.FireTone.Description;
      InfoViewItem.Name = "SystemOptions_FireToneZM";
      HeaderViewItem.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_SounderDur;
      // ResoundSounderDuration is also shown in the System Options tree, under the Name
      // SystemOptions_SounderDur1.
      InfoViewItem.Value.Text = TheCIE.ResoundSounderDuration.Description;
      InfoViewItem.Name = "SystemOptions_SounderDurZM";
      HeaderViewItem.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.ZoneMonitor_SounderActivation;
      // The automatic sounder activation and sounder-off settings shown here come from
      // zone-monitor-specific properties of the CIE object.
      InfoViewItem.Value.Text = TheCIE.ZoneMonitorAutoSoundActivate.Description;
      InfoViewItem.Name = "ZoneMonitor_SounderActivation";
      HeaderViewItem.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.ZoneMonitor_SounderOff;
      InfoViewItem.Value.Text = TheCIE.ZoneMonitorAutoSoundOff.Description;
      InfoViewItem.Name = "ZoneMonitor_SounderOff";
      HeaderViewItem.Items.Add(InfoViewItem);

      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem);

      //------------------------------------------------
      //-----------------Changeover Relay---------------
      //------------------------------------------------
      HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.ZoneMonitor_PulsedOutput, Name = "ZoneMonitor_PulsedOutput" };
      indent_level++;
      indent = indent_level * indent_size;

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_FireRelay;
      // Fire and fault pulse delays each have their own row under the pulsed output header.
      InfoViewItem.Value.Text = TheCIE.ZoneMonitorPulseDelayFire.Description;
      InfoViewItem.Name = "SystemOptions_FireRelay";
      HeaderViewItem.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_FaultRelay;
      InfoViewItem.Value.Text = TheCIE.ZoneMonitorPulseDelayFault.Description;
      InfoViewItem.Name = "SystemOptions_FaultRelay";
      HeaderViewItem.Items.Add(InfoViewItem);

      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem);

      //------------------------------------------------
      //-----------------Flashing LED-------------------
      //------------------------------------------------
      HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.ZoneMonitor_DeviceIndicator, Name = "ZoneMonitor_DeviceIndicator" };
      indent_level++;
      indent = indent_level * indent_size;

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_DeviceHealthy;
      // DeviceHealthyLED also appears in the System Options tree, where the row is named
      // SystemOptions_DeviceHealthy without the trailing 1.
      InfoViewItem.Value.Text = TheCIE.DeviceHealthyLED.Description;
      InfoViewItem.Name = "SystemOptions_DeviceHealthy1";
      HeaderViewItem.Items.Add(InfoViewItem);
      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem);

      //------------------------------------------------
      //-----------------Zone Monitor LEDs--------------
      //------------------------------------------------
      HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.ZoneMonitorPanelLEDs, Name = "ZoneMonitorPanelLEDs" };
      indent_level++;
      indent = indent_level * indent_size;

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.ZoneMonitorPanelLEDs;
      // The header and its single row share the same resource text. They differ only by Name.
      InfoViewItem.Value.Text = TheCIE.ZoneMonitorPanelLEDs.Description;
      InfoViewItem.Name = "ZoneMonitorPanelLEDs1";
      HeaderViewItem.Items.Add(InfoViewItem);
      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem);

      // Returns the root that was stored in HeaderTreeItem at the start of this method.
      return HeaderTreeItem;
    }

    /// <summary>
    /// Build the System options page tree.
    /// Subtree elements are in SetAddressablePage command.
    /// </summary>
    /// <param name="indent_level">Level of indent</param>
    /// <returns>Top element of tree</returns>
    public HeaderTreeViewItem BuildSystemOptionsTree(int indent_level)
    {
      CIE TheCIE;
      // The same single read of the CIE object as in the other builders. All rows copy their text
      // from it.
      TheCIE = _TheConfig.GetCIEDevice();

      indent = indent_level * indent_size;
      // Overwrites the shared HeaderTreeItem field, like the communications and zone monitor
      // builders.
      HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent)
        { Tag = indent_level, Text = Properties.Resources.CIE_System_Tab, Name = "CIE_System_Tab" };

      //------------------------------------------------
      //-----------------Tone Select--------------------
      //------------------------------------------------
      indent_level++;
      indent = indent_level * indent_size;
      // The Tone Select header sits at section level. Its three tone rows are one level deeper.
      var HeaderViewItem1 = new HeaderTreeViewItem(_TheWidth - indent)
        { Tag = indent_level, Text = Properties.Resources.SystemOptions_ToneSelect, Name = "SystemOptions_ToneSelect" };

      //Fire Tone
      indent_level++;
      indent = indent_level * indent_size;
      var InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_FireTone;
      InfoViewItem.Value.Text = TheCIE.FireTone.Description;
      InfoViewItem.Name = "SystemOptions_FireTone";
      HeaderViewItem1.Items.Add(InfoViewItem);

      //Two-Stage Tone
      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_TwoStageTone;
      // The row labelled as two-stage tone shows the AlertTone setting.
      InfoViewItem.Value.Text = TheCIE.AlertTone.Description;
      InfoViewItem.Name = "SystemOptions_TwoStageTone";
      HeaderViewItem1.Items.Add(InfoViewItem);

      //Information Tone
      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_InfoTone;
      InfoViewItem.Value.Text = TheCIE.InformationTone.Description;
      InfoViewItem.Name = "SystemOptions_InfoTone";
      HeaderViewItem1.Items.Add(InfoViewItem);

      // Returns to section level before the Sounder Duration header is created.
      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem1);


      //------------------------------------------------
      //-----------------Sounder Duration---------------
      //------------------------------------------------
      HeaderViewItem1 = new HeaderTreeViewItem(_TheWidth - indent){ Tag = indent_level, Text = Properties.Resources.SystemOptions_SounderDur, Name = "SystemOptions_SounderDur" };
      // Sections with a single row still get their own header, with the row one level below it.
      indent_level++;
      indent = indent_level * indent_size;

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_SounderDur;
      // The same setting as in the zone monitor tree, with a different Name.
      InfoViewItem.Value.Text = TheCIE.ResoundSounderDuration.Description;
      InfoViewItem.Name = "SystemOptions_SounderDur1";
      HeaderViewItem1.Items.Add(InfoViewItem);
      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem1);
      

      //------------------------------------------------
      //-----------------Flashing LED-------------------
      //------------------------------------------------
      HeaderViewItem1 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.SystemOptions_DeviceLED, Name = "SystemOptions_DeviceLED" };
      indent_level++;
      indent = indent_level * indent_size;

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_DeviceHealthy;
      // DeviceHealthyLED is the same value that the zone monitor tree shows.
      InfoViewItem.Value.Text = TheCIE.DeviceHealthyLED.Description;
      InfoViewItem.Name = "SystemOptions_DeviceHealthy";
      HeaderViewItem1.Items.Add(InfoViewItem);
      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem1);
      

      //------------------------------------------------
      //-----------------Coincidence--------------------
      //------------------------------------------------
      HeaderViewItem1 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.SystemOptions_CoincOptions, Name = "SystemOptions_CoincOptions" };
      indent_level++;
      indent = indent_level * indent_size;

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_CoincOptions;
      // The header and the row share a label. The row's Name ends in 1 to keep it distinct from
      // the header's Name.
      InfoViewItem.Value.Text = TheCIE.Coincidence.Description;
      InfoViewItem.Name = "SystemOptions_CoincOptions1";
      HeaderViewItem1.Items.Add(InfoViewItem);
      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem1);
      

      //------------------------------------------------
      //-----------------Sounder Mode-------------------
      //------------------------------------------------
      HeaderViewItem1 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.SystemOptions_SounderMode, Name = "SystemOptions_SounderMode" };
      indent_level++;
      indent = indent_level * indent_size;

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      // The Sounder Mode section holds four rows: sounder operation, manual callpoint override,
      // and resound in the same zone and in other zones.
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_SounderMode1;
      InfoViewItem.Value.Text = TheCIE.ResoundSounderOperation.Description;
      InfoViewItem.Name = "SystemOptions_SounderMode1";
      HeaderViewItem1.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_Override;
      InfoViewItem.Value.Text = TheCIE.ManualCallpointOverride.Description;
      InfoViewItem.Name = "SystemOptions_Override";
      HeaderViewItem1.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_ResoundSame;
      InfoViewItem.Value.Text = TheCIE.ResoundInSameZone.Description;
      InfoViewItem.Name = "SystemOptions_ResoundSame";
      HeaderViewItem1.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_ResoundOther;
      InfoViewItem.Value.Text = TheCIE.ResoundInOtherZone.Description;
      InfoViewItem.Name = "SystemOptions_ResoundOther";
      HeaderViewItem1.Items.Add(InfoViewItem);

      // Returns to section level. The indent field keeps that value after the method returns.
      indent_level--;
      indent = indent_level * indent_size;
      HeaderTreeItem.Items.Add(HeaderViewItem1);

      return HeaderTreeItem;
    }
    // ********************************************************************
    /// <summary>
    /// Build the wireless channel options
    /// Subtree elements are in SetAddressablePage command.
    /// </summary>
    /// <param name="indent_level">Level of indent</param>
    /// <returns>Top element of tree</returns>
    public HeaderTreeViewItem BuildWirelessChannelsTree(int indent_level)
    {
      CIE TheCIE;
      TheCIE = _TheConfig.GetCIEDevice();
     // Reads the channel selection method once and passes it to every GetChannel call, so all five
     // rows use the same method.
     ChannelSelection select = TheCIE.ChannelSelectMethod.Value;

      indent = indent_level * indent_size;
      // The header is held in a local. Unlike the other builders, this method does not assign
      // HeaderTreeItem, and this header is what it returns.
      var HeaderViewItem1 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.SystemOptions_RadioChannels, Name = "SystemOptions_RadioChannels" };
      // Skips one level, so the rows are two indent steps narrower than the header, with no middle
      // header. For example, with indent_level 1 and an indent_size of 20, the header is _TheWidth
      // minus 20 wide and the rows are _TheWidth minus 60 wide.
      indent_level += 2;
      indent = indent_level * indent_size;

      //------------------------------------------------
      //-----------------Channel List-------------------
      //------------------------------------------------
      var InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_Channel1;
      // Channels are requested by zero-based index 0 to 4, and each result's ToString is shown as
      // the value.
      InfoViewItem.Value.Text = TheCIE.GetChannel(0, select).ToString();
      InfoViewItem.Name = "SystemOptions_Channel1";
      HeaderViewItem1.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_Channel2;
      InfoViewItem.Value.Text = TheCIE.GetChannel(1, select).ToString();
      InfoViewItem.Name = "SystemOptions_Channel2";
      HeaderViewItem1.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_Channel3;
      InfoViewItem.Value.Text = TheCIE.GetChannel(2, select).ToString();
      InfoViewItem.Name = "SystemOptions_Channel3";
      HeaderViewItem1.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_Channel4;
      InfoViewItem.Value.Text = TheCIE.GetChannel(3, select).ToString();
      InfoViewItem.Name = "SystemOptions_Channel4";
      HeaderViewItem1.Items.Add(InfoViewItem);

      InfoViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
      InfoViewItem.Property.Text = Properties.Resources.SystemOptions_Channel5;
      InfoViewItem.Value.Text = TheCIE.GetChannel(4, select).ToString();
      InfoViewItem.Name = "SystemOptions_Channel5";
      HeaderViewItem1.Items.Add(InfoViewItem);

      // Undoes the jump of two levels, leaving the indent field at the header's level.
      indent_level -= 2;
      indent = indent_level * indent_size;

      return HeaderViewItem1;
    }
    /*============================================================================*/
    /// <summary>
    /// Build the CIE Group options tree
    /// </summary>
    /// <param name="indent_level">Level of indentation</param>
    /// <param name="PopulateZones">true to populate zone data for fire and information groups</param>
    /// <returns>Top element of tree</returns>
    public HeaderTreeViewItem BuildGroupOptionsTree(int indent_level, bool PopulateZones)
    {
      // Only the header's width uses this indent. The child trees are built with their own level.
      indent = indent_level * indent_size;

      // The collection initializer calls Add on the new header's Items collection for each
      // BuildGroupTree result, the Fire tree first and then the Info tree. Both are built with
      // level 1 whatever indent_level is passed, and the header is returned without being stored
      // in HeaderTreeItem.
      return new HeaderTreeViewItem(_TheWidth - indent)
      {
        Tag = indent_level,
        Text = Properties.Resources.CIE_Group_Tab,
        Name = "CIE_Group_Tab",
        Items = { BuildGroupTree(1, FireInfoType.Fire), BuildGroupTree(1, FireInfoType.Info) }
      };
    }
  }
}
