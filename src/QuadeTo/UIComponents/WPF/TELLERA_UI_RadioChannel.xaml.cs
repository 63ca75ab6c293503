/*
 * Shows one radio channel slot of a device in the ChannelValue control, fills its choice list from
 * the device's channel sets, and keeps the displayed text, the stored channel and a set flag in
 * step. SetupUIComponent must run first, because it stores the configuration and device that
 * UpdateChannel later uses for its uniqueness check. User edits arrive through the lost-focus and
 * selection-changed handlers and pass through UpdateChannel, which checks validity and uniqueness.
 * UpdateChannel then calls SetChannel, which stores the value and raises OnChange with the slot's
 * set type and index. A rejection turns the text red and keeps focus, while unparsable input
 * restores the last accepted value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for the radio channel selector
    /// </summary>
    public partial class TELLERA_UI_RadioChannel : System.Windows.Controls.UserControl
    {
        public Type DeviceType;

        private Configuration TheConfiguration;
        private TELLERABasicDevice TheDevice;

        /// <summary>
        /// Holds the last accepted channel, which is shown only while the set flag is true;
        /// clearing the flag does not change it.
        /// </summary>
        private uint CurrentChannel;
        private bool _CurrentChannelSet;
        private readonly string BlankTextString = "";

        /// <summary>
        /// Selects which of the five slots this control edits: 0 to 4 map to the first to fifth
        /// channel of the chosen set.
        /// </summary>
        public uint ChannelIndex = 0;

        private bool CurrentChannelSet
        {
            get { return _CurrentChannelSet; }
            // Clearing the flag also blanks the displayed text, but setting it writes nothing, so
            // each caller that sets it true writes the text itself.
            set { _CurrentChannelSet = value; if (!value) { ChannelValue.Text = BlankTextString; } }
        }

        /// <summary>
        /// Selects the channel set (auto, manual, scan or in use) and is passed back to OnChange
        /// listeners.
        /// </summary>
        public ChannelSelection ChannelType = ChannelSelection.InUse;

        public event OnChangeDelegate OnChange;

        /// <summary>
        /// Listeners get the set type, the slot index and the new channel, so one handler can serve
        /// several of these controls.
        /// </summary>
        public delegate void OnChangeDelegate
        (
            ChannelSelection ChanType,
            uint ChannelIndex,
            uint NewChannel
        );

        public TELLERA_UI_RadioChannel()
        {
            InitializeComponent();
        }

        public void SetupUIComponent
        (
            Configuration TargetConfiguration,
            TELLERABasicDevice TargetDevice,
            uint ChanIndex,
            ChannelSelection ChanType
        )
        {
            TheConfiguration = TargetConfiguration;
            TheDevice = TargetDevice;
            // The device's channel collection is indexed by the numeric value of the set type.
            TELLERABasicDevice.EMSRadioChannels Channels = TheDevice.RadioChannels[(int)ChanType];
            ChannelIndex = ChanIndex;
            ChannelType = ChanType;
            // All five locals stay 0 if ChanType matches none of the cases below.
            uint Channel1 = 0;
            uint Channel2 = 0;
            uint Channel3 = 0;
            uint Channel4 = 0;
            uint Channel5 = 0;

            // Get the correct Channel set from the EMS
            switch (ChanType)
            {
                case ChannelSelection.Auto:
                    Channel1 = TheDevice.ChannelAuto1;
                    Channel2 = TheDevice.ChannelAuto2;
                    Channel3 = TheDevice.ChannelAuto3;
                    Channel4 = TheDevice.ChannelAuto4;
                    Channel5 = TheDevice.ChannelAuto5;
                    break;
                case ChannelSelection.Manual:
                    Channel1 = TheDevice.ChannelManual1;
                    Channel2 = TheDevice.ChannelManual2;
                    Channel3 = TheDevice.ChannelManual3;
                    Channel4 = TheDevice.ChannelManual4;
                    Channel5 = TheDevice.ChannelManual5;
                    break;
                case ChannelSelection.ChanScan:
                    Channel1 = TheDevice.ChannelScan1;
                    Channel2 = TheDevice.ChannelScan2;
                    Channel3 = TheDevice.ChannelScan3;
                    Channel4 = TheDevice.ChannelScan4;
                    Channel5 = TheDevice.ChannelScan5;
                    break;
                case ChannelSelection.InUse:
                    Channel1 = TheDevice.ChannelUsed1;
                    Channel2 = TheDevice.ChannelUsed2;
                    Channel3 = TheDevice.ChannelUsed3;
                    Channel4 = TheDevice.ChannelUsed4;
                    Channel5 = TheDevice.ChannelUsed5;
                    break;
            }

            // Preloads the first slot's choices. For a ChannelIndex outside 0 to 4 no case below
            // matches, so this list stays and the flag and text are left untouched.
            ChannelValue.ItemsSource = Channels._Channel1.ChannelChoices(TheDevice, ChannelIndex, ChanType);

            switch (ChannelIndex)
            {
                case 0:
                    ChannelValue.ItemsSource = Channels._Channel1.ChannelChoices(TheDevice, ChannelIndex, ChanType);
                    // A stored value of 4096 is read as no channel, so the flag is cleared and the
                    // text blanked. A Channel1 of 37 instead sets CurrentChannel to 37, and the
                    // text below shows "37".
                    if (Channel1 == 4096)
                    {
                        CurrentChannelSet = false;
                    }
                    else
                    {
                        CurrentChannel = Channel1;
                        CurrentChannelSet = true;
                    }

                    break;
                case 1:
                    ChannelValue.ItemsSource = Channels._Channel2.ChannelChoices(TheDevice, ChannelIndex, ChanType);
                    if (Channel2 == 4096)
                    {
                        CurrentChannelSet = false;
                    }
                    else
                    {
                        CurrentChannel = Channel2;
                        CurrentChannelSet = true;
                    }

                    break;
                case 2:
                    ChannelValue.ItemsSource = Channels._Channel3.ChannelChoices(TheDevice, ChannelIndex, ChanType);
                    if (Channel3 == 4096)
                    {
                        CurrentChannelSet = false;
                    }
                    else
                    {
                        CurrentChannel = Channel3;
                        CurrentChannelSet = true;
                    }

                    break;
                case 3:
                    ChannelValue.ItemsSource = Channels._Channel4.ChannelChoices(TheDevice, ChannelIndex, ChanType);
                    if (Channel4 == 4096)
                    {
                        CurrentChannelSet = false;
                    }
                    else
                    {
                        CurrentChannel = Channel4;
                        CurrentChannelSet = true;
                    }

                    break;
                case 4:
                    ChannelValue.ItemsSource = Channels._Channel5.ChannelChoices(TheDevice, ChannelIndex, ChanType);
                    if (Channel5 == 4096)
                    {
                        CurrentChannelSet = false;
                    }
                    else
                    {
                        CurrentChannel = Channel5;
                        CurrentChannelSet = true;
                    }

                    break;
            }

            if (CurrentChannelSet)
            {
                ChannelValue.Text = CurrentChannel.ToString("D");
            }
        }

        /// <summary>
        /// Sets the channel value in the object and on the bound control
        /// Will raise the OnChange event.
        /// </summary>
        /// <param name="Channel">The new Channel Value</param>
        public void SetChannel(uint Channel)
        {
            // Only validity is checked here; the uniqueness check lives in UpdateChannel, so
            // calling this directly skips it.
            if (TELLERABasicDevice.ValidateChannel(Channel))
            {
                CurrentChannel = Channel;
                CurrentChannelSet = true;
                ChannelValue.Text = (Channel).ToString("D");
                // OnChange fires after the control is updated, and only when there are
                // subscribers.
                OnChange?.Invoke(ChannelType, ChannelIndex, Channel);
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }
        }

        public void ClearSelectionList()
        {
            // Replaces the choice list with a new empty list; the text, stored channel and flag
            // stay as they are.
            List<string> ChannelChoices = new List<string>();
            ChannelValue.ItemsSource = ChannelChoices;
        }

        /// <summary>
        /// Order matters here: a duplicate channel throws before SetChannel runs, so nothing is
        /// stored and OnChange does not fire.
        /// </summary>
        private void UpdateChannel(uint Channel)
        {
            if (TELLERABasicDevice.ValidateChannel(Channel))
            {
                if (Channel != 0x1000)
                {

                    if (!TheConfiguration.CheckRadioChannelisUnique(TheDevice, Channel))
                    {
                        throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
                    }

                    SetChannel(Channel);
                    CurrentChannel = Channel;
                    CurrentChannelSet = true;
                }
                else
                {
                    // 4096 skips the uniqueness check. SetChannel stores it, shows it and raises
                    // OnChange, and clearing the flag afterwards blanks the text, so listeners
                    // receive 4096 while the control shows BlankTextString.
                    SetChannel(Channel);
                    CurrentChannelSet = false;
                }
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }
        }

        /// <summary>
        /// Takes text from outside the control, so "12" leads to UpdateChannel(12). Blank or
        /// whitespace-only text resets the stored channel to 0 and clears the flag without raising
        /// OnChange.
        /// </summary>
        public void UpdateChannel(string Channel)
        {
            // Parse and overflow failures, and a null argument, are caught here and not passed on.
            try
            {
                if (Channel.Trim().Length > 0)
                {
                    // uint.Parse throws on text such as "-1" or "abc" before the TryParse below
                    // runs, so that input goes straight to the catch.
                    uint NewValue = uint.Parse(Channel);
                    _ = uint.TryParse(Channel, out NewValue);
                    UpdateChannel(NewValue);
                }
                else
                {
                    CurrentChannel = 0;
                    CurrentChannelSet = false;
                }
            }
            catch (SystemException sx)
            {
            }
        }

        private void ResetDisplayedChannel()
        {
            // Rebuilds the display from the stored state after unparsable input.
            if (CurrentChannelSet)
            {
                ChannelValue.Text = CurrentChannel.ToString();
            }
            else
            {
                ChannelValue.Text = BlankTextString;
            }
        }

        /// <summary>
        /// Leaving the field commits the typed text. With 12 stored and shown, typing 15 calls
        /// UpdateChannel(15), typing 12 changes nothing, and typing abc restores 12.
        /// </summary>
        private void Channel1Value_LostFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            string TextValue = ChannelValue.Text;

            try
            {
                if(TextValue.Trim() == "" || TextValue.Trim() == BlankTextString) {
                    CurrentChannelSet = false;
                    ChannelValue.Text = BlankTextString;
                    // A blank field is passed on as 4096, the value SetupUIComponent reads as
                    // unset.
                    UpdateChannel(0x1000);

                } else
                {
                    uint Value = uint.Parse(TextValue);

                    // Resubmitting the stored value is skipped, so an unchanged field raises no
                    // OnChange.
                    if (CurrentChannel != Value)
                    {
                        UpdateChannel(Value);
                    }

                    // Black removes any red left by an earlier rejection.
                    ChannelValue.Foreground = Brushes.Black;
                }
            }
            catch (SystemException sx)
            {
                // Only the exact TELLERAError type counts as a rejection. For it the entry turns red
                // and keeps focus. Parse or overflow errors, or any subclass, restore the last
                // accepted value instead.
                if (sx.GetType() == typeof(SELTETIA.TELLERAError))
                {
                    ChannelValue.Focus();
                    ChannelValue.Foreground = Brushes.Red;
                    e.Handled = true;
                }
                else
                {
                    ResetDisplayedChannel();
                }
            }
        }

        /// <summary>
        /// Mirrors the lost-focus handler for picks from the choice list, and treats having no
        /// selected item like a blank field.
        /// </summary>
        private void ChannelValue_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string TextValue = "";
            if(ChannelValue.SelectedValue != null)
            {
                TextValue = ChannelValue.SelectedValue.ToString();
            }

            try
            {
                if (TextValue.Trim() == "" || TextValue.Trim() == BlankTextString)
                {
                    CurrentChannelSet = false;
                    ChannelValue.Text = BlankTextString;
                    UpdateChannel(0x1000);

                }
                else
                {
                    uint Value = uint.Parse(TextValue);

                    if (CurrentChannel != Value)
                    {
                        UpdateChannel(Value);
                    }

                    ChannelValue.Foreground = Brushes.Black;
                }

    
            }
            catch (SystemException sx)
            {
                if (sx.GetType() == typeof(SELTETIA.TELLERAError))
                {
                    ChannelValue.Focus();
                    ChannelValue.Foreground = Brushes.Red;
                    // Marks the event handled so the rejected selection stops routing further.
                    e.Handled = true;
                }
                else
                {
                    ResetDisplayedChannel();
                }
            }

        }


    }
}
