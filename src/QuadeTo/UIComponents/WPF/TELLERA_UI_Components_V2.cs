using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using SELTETIA;
using CaldaTia;
using System.Windows;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    #region TELLERA_UI_Group
    /// <summary>
    /// This is a UI Component for choosing a group
    /// </summary>
    public partial class TELLERA_UI_Group : UserControl
    {
        private Configuration TheConfiguration;
        private bool CurrentlySelectedIndexDefined = false;
        private TELLERA_System.TELLERA_System_Structure.Group GroupSetting;

        private TELLERA_System.TELLERA_System_Structure.Group.GroupType _GroupType;

        /// <summary>
        /// The type of group that the control will show
        /// </summary>
        public TELLERA_System.TELLERA_System_Structure.Group.GroupType GroupType
        {
            get { return _GroupType; }
            set
            {
                // This is captured before the field is overwritten, because the branch below
                // depends on both the old and the new type.
                TELLERA_System.TELLERA_System_Structure.Group.GroupType OldValue = _GroupType;
                // The selection is read before ItemsSource is replaced, because assigning a new
                // ItemsSource drops a selected item that the new list does not hold.
                TELLERA_System.TELLERA_System_Structure.Group SelectedGroup = (TELLERA_System.TELLERA_System_Structure.Group)GroupComboBox.SelectedItem;
                List<TELLERA_System.TELLERA_System_Structure.Group> NewGroupList;
                TELLERA_System.TELLERA_System_Structure.Group GroupToSelect = (TELLERA_System.TELLERA_System_Structure.Group)GroupComboBox.SelectedItem;
                _GroupType = value;

                switch (value)
                {
                    case TELLERA_System.TELLERA_System_Structure.Group.GroupType.Fire:
                        {
                            NewGroupList = TheConfiguration.Groups.FireList;
                        }
                        break;
                    case TELLERA_System.TELLERA_System_Structure.Group.GroupType.Info:
                        {
                            NewGroupList = TheConfiguration.Groups.InfoList;
                        }
                        break;
                    default:
                        {
                            NewGroupList = TheConfiguration.Groups.List;
                        }
                        break;
                }
                // Moving between Fire and Info re-picks the selection by the old group's ID, used
                // as an index into the new list. Both lists must therefore hold a group at every
                // ID position. Any other change keeps the same group object only if the new list
                // contains it.
                if (((_GroupType == TELLERA_System.TELLERA_System_Structure.Group.GroupType.Fire) || (_GroupType == TELLERA_System.TELLERA_System_Structure.Group.GroupType.Info)) && ((OldValue == TELLERA_System.TELLERA_System_Structure.Group.GroupType.Fire) || (OldValue == TELLERA_System.TELLERA_System_Structure.Group.GroupType.Info)))
                {
                    GroupComboBox.ItemsSource = NewGroupList;
                    if (SelectedGroup != null)
                    {
                        GroupComboBox.SelectedItem = NewGroupList[(int)SelectedGroup.ID];
                    }
                }
                else
                {
                    GroupComboBox.ItemsSource = NewGroupList;
                    if (NewGroupList.Contains(GroupToSelect))
                    {
                        GroupComboBox.SelectedItem = GroupToSelect;
                    }
                }
            }
        }

        /// <summary>
        /// Firwed off when the selected group is changed.
        /// </summary>
        /// <param name="NewGroup"></param>
        public delegate void OnChangeDelegate(TELLERA_System.TELLERA_System_Structure.Group NewGroup);

        /// <summary>
        /// Firwed off when the selected group is changed.
        /// </summary>
        public event OnChangeDelegate OnChange;

        #region SetupUIComponent
        /// <summary>
        /// This method will display the details of a given device in this UI component.
        /// </summary>
        /// <param name="TargetConfiguration">The configuration that contains the device</param>
        /// <param name="EditGroup">The group</param>
        public void SetupUIComponent(ref Configuration TargetConfiguration, TELLERA_System.TELLERA_System_Structure.Group EditGroup)
        {
            int TempIndex = 0;

            TheConfiguration = TargetConfiguration;
            GroupSetting = EditGroup;

            TempIndex = TheConfiguration.Groups.List.IndexOf(EditGroup);
            // A group not found in the list falls back to the first entry.
            if (TempIndex < 0)
            {
                TempIndex = 0;
            }

            // The field is set directly so the setter's list swap does not run here. The full list
            // is shown while the type reads as Fire, so a later switch to Info takes the ID-index
            // path.
            _GroupType = TELLERA_System.TELLERA_System_Structure.Group.GroupType.Fire;
            GroupComboBox.ItemsSource = TheConfiguration.Groups.List;
            GroupComboBox.SelectedIndex = TempIndex;
            // The handler is attached after SelectedIndex is set, so the initial selection raises
            // no OnChange. Each call subscribes again, so OnChange then fires once per call made.
            GroupComboBox.SelectionChanged += GroupComboBox_SelectedIndexChanged;
            CurrentlySelectedIndexDefined = true;
        }
        #endregion

        #region GroupComboBox_SelectedIndexChanged
        private void GroupComboBox_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CurrentlySelectedIndexDefined)
            {
                OnChange?.Invoke((TELLERA_System.TELLERA_System_Structure.Group)GroupComboBox.SelectedItem);
            }
        }
        #endregion

        public void ForceUpdate()
        {
            // Clearing the source first makes the ComboBox rebuild its items even though the same
            // list is assigned again. The selection is cleared along the way, so OnChange can be
            // raised with null. The full list is always used, whatever GroupType is.
            GroupComboBox.ItemsSource = null;
            GroupComboBox.ItemsSource = TheConfiguration.Groups.List;
        }
        #region Constructor
        /// <summary>
        /// Constructor - sets up the UI component
        /// </summary>
        public TELLERA_UI_Group()
        {
            InitializeComponent();
        }
        #endregion
    }
    #endregion

    #region TELLERA_UI_FireInfoType

    /// <summary>
    /// This is a UI Component for Configuring and setting up the "Fire+Info" / "Fire" and "Info" zone type setting for a device.
    /// </summary>
    public partial class TELLERA_UI_FireInfoType : UserControl
    {

        #region Class Delegates

        /// <summary>
        /// This event is triggered once the setting has been changed successfuully.
        /// </summary>
        public delegate void ChangedEventDelegate();

        /// <summary>
        /// This event is triggered before the setting is changed.  If it returns false,
        /// the setting is not changed.
        /// </summary>
        /// <param name="OldSetting"></param>
        /// <param name="NewSetting"></param>
        /// <returns></returns>
        public delegate bool BeforeChangedEventDelegate(CaldaTia.FireInfoType OldSetting, CaldaTia.FireInfoType NewSetting);

        #endregion

        #region Class Events

        /// <summary>
        /// This event is triggered before the setting is changed.  If it returns false,
        /// the setting is not changed.
        /// </summary>
        public event BeforeChangedEventDelegate OnBeforeChange;

        /// <summary>
        /// This event is triggered once the setting has been changed successfuully.
        /// </summary>
        public event ChangedEventDelegate OnChange;

        #endregion

        #region Local Definitions

        Configuration TheConfiguration;
        TELLERABasicDevice TheDevice;
        int CurrentlySelectedIndex;
        bool CurrentlySelectedIndexDefined = false;

        #endregion

        #region SetupUIComponent
        /// <summary>
        /// This method will display the details of a given device in this UI component.
        /// </summary>
        /// <param name="TargetConfiguration">The configuration that contains the device</param>
        /// <param name="TargetDevice">The device</param>
        public void SetupUIComponent(ref Configuration TargetConfiguration, TELLERABasicDevice TargetDevice)
        {
            // Store the device
            TheConfiguration = TargetConfiguration;
            TheDevice = TargetDevice;

            // Only the zone types the device accepts are offered. The device's current type must
            // be among them, or the initial selection stays empty.
            List<BasicDescriptionLookup<FireInfoType>.ValueClass> possibleValues = BasicDescriptionLookup<FireInfoType>.Choices.Where(Option => TheDevice._PossibleZoneTypes.Contains((FireInfoType)Option.Value)).ToList();
            comboBox1.ItemsSource = possibleValues;
            comboBox1.SelectedItem = BasicDescriptionLookup<FireInfoType>.GetChoice(TargetDevice.FireInfoType.Value);
            // This is set only after the first selection, so that loading the device raises no
            // OnBeforeChange or OnChange.
            CurrentlySelectedIndexDefined = true;
        }
        #endregion

        #region comboBox1_SelectionChanged
        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CurrentlySelectedIndexDefined && comboBox1.SelectedItem != null)
            {
                int TempInt = 0;
                // This starts false, so with no OnBeforeChange subscriber the new type is never
                // applied and the box snaps back.
                bool AllowChange = false;
                FireInfoType SelectedFireInfoType = (FireInfoType)((BasicDescriptionLookup<FireInfoType>.ValueClass)comboBox1.SelectedItem).Value;

                if (OnBeforeChange != null)
                {
                    AllowChange = OnBeforeChange(TheDevice.FireInfoType.Value, SelectedFireInfoType);
                }

                if (AllowChange)
                {
                    TheDevice.FireInfoType = (FireInfoTypeSetting)SelectedFireInfoType;

                    OnChange?.Invoke();
                }
                else
                {
                    // Setting SelectedIndex re-enters this handler with the device's current type
                    // selected. OnBeforeChange is then asked again with both arguments equal. If
                    // it returns true that time, the same value is written back and OnChange
                    // fires.
                    TempInt = comboBox1.Items.IndexOf(BasicDescriptionLookup<FireInfoType>.GetChoice(TheDevice.FireInfoType.Value));
                    CurrentlySelectedIndex = TempInt;
                    comboBox1.SelectedIndex = TempInt;
                }
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor - sets up the UI component
        /// </summary>
        public TELLERA_UI_FireInfoType()
        {
            InitializeComponent();
        }
        #endregion
    }
    #endregion

    #region TELLERA_UI_Ident

    /// <summary>
    /// This is a UI Component for Configuring and setting up the Ident for a device.
    /// </summary>
    public partial class TELLERA_UI_Ident : UserControl
    {

        #region Class Delegates

        /// <summary>
        /// This event is triggered once the setting has been changed successfully.
        /// </summary>
        /// <param name="Ident"></param>
        public delegate void OnChangeDelegate(string Ident);

        /// <summary>
        /// This event is trigged if an invalid value is supplied.
        /// </summary>
        /// <param name="Value"></param>
        public delegate void InvalidValueDelegate(string Value);

        /// <summary>
        /// This event is triggered before accepting the ident.
        /// </summary>
        /// <param name="Ident"></param>
        /// <returns></returns>
        public delegate bool ValidateIdentDelegate(string Ident);
        #endregion

        #region Class Events

        /// <summary>
        /// This event is triggered once the setting has been changed successfully.
        /// </summary>
        public event OnChangeDelegate OnChange;

        /// <summary>
        /// This event is triggered before accepting the ident.
        /// </summary>
        public event ValidateIdentDelegate OnValidationRequired;

        #endregion

        #region Local Definitions

        uint CurrentIdent;
        bool CurrentIdentSet = false;

        #endregion

        #region SetupUIComponent
        /// <summary>
        /// This method will display the details of a given device in this UI component.
        /// </summary>
        /// <param name="Ident">The ident to display </param>
        public void SetupUIComponent(string Ident)
        {
            InitialiseIdent(Ident);
        }
        #endregion

        #region ClearIdent
        /// <summary>
        /// A public method for clearing the ident once it has been found to be in error.
        /// </summary>
        public void ClearIdent()
        {
            CurrentIdent = 0;
            CurrentIdentSet = false;
        }
        #endregion

        #region InitialiseIdent
        private void InitialiseIdent(string Ident)
        {
            uint TempNumber;

            // A null Ident throws at Trim and is swallowed here, leaving the control as it was.
            try
            {
                // This exact text leaves both the box and the stored ident untouched.
                if (Ident != "Not Defined")
                {
                    if (Ident.Trim() != "")
                    {
                        // Text that is not valid hex leaves TempNumber at 0, yet the ident still
                        // counts as set. The raw text is shown as given.
                        uint.TryParse(Ident, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out TempNumber);
                        CurrentIdent = TempNumber;
                        CurrentIdentSet = true;
                    }
                    else
                    {
                        CurrentIdentSet = false;
                    }
                    textBox1.Text = Ident;
                }
            }
            catch (SystemException)
            {
            }
        }
        #endregion

        #region SetIdent
        /// <summary>
        /// Use this method to set the ident from a uint value
        /// </summary>
        /// <param name="Ident"></param>
        public void SetIdent(uint Ident)
        {
            if (TELLERABasicDevice.ValidateIdent(Ident))
            {
                // Setting the value already held raises neither OnValidationRequired nor OnChange.
                // X6 pads to six upper-case digits, e.g. 0x1A2B gives "001A2B".
                if (CurrentIdent != Ident || !CurrentIdentSet)
                {
                    string FinalString = Ident.ToString("X6");

                    if (OnValidationRequired != null && !OnValidationRequired(FinalString))
                    {
                        // A veto puts back the held ident; when none is set this shows "000000".
                        textBox1.Text = CurrentIdent.ToString("X6");
                        return;
                    }
                    textBox1.Text = FinalString;
                    CurrentIdent = Ident;
                    CurrentIdentSet = true;
                    OnChange?.Invoke(FinalString);
                }
            }
            else
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
        }
        #endregion

        #region SetIdent
        /// <summary>
        /// This method is used to set the initial Ident value.
        /// </summary>
        /// <param name="Ident">A string containing the value to use for the ident.</param>
        public void SetIdent(string Ident)
        {
            uint ConvertedIdent;
            try
            {
                if (Ident.Trim().Length != 0)
                {
                    try
                    {
                        // HexNumber accepts upper- and lower-case digits but no "0x" prefix. More
                        // than eight digits overflow uint and throw.
                        ConvertedIdent = uint.Parse(Ident, System.Globalization.NumberStyles.HexNumber);
                    }
                    catch (SystemException)
                    {
                        // The exception is passed on after the dialog, so the focus handler resets
                        // the text and keeps focus.
                        _ = new ModalDialog("Value should be a 6 digit hex number", "Format error");
                        throw;
                    }
                    SetIdent(ConvertedIdent);
                }
                else
                {
                    // Empty or blank text clears the ident. OnChange fires only if an ident was
                    // set, and it receives the text as typed, spaces included.
                    if (CurrentIdentSet)
                    {
                        CurrentIdent = 0;
                        CurrentIdentSet = false;
                        OnChange?.Invoke(Ident);
                    }
                }
            }
            catch (SystemException)
            {
                throw;
            }
        }
        #endregion

        #region ResetDisplayedIdent
        private void ResetDisplayedIdent()
        {
            if (CurrentIdentSet)
            {
                textBox1.Text = CurrentIdent.ToString("X6");
            }
            else
            {
                textBox1.Text = "";
            }
        }
        #endregion

        #region textBox1_LostKeyboardFocus
        private void textBox1_LostKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            string TempIdent = textBox1.Text;

            try
            {
                SetIdent(TempIdent);
                textBox1.Foreground = Brushes.Black;
            }
            catch (SystemException TempException)
            {
                // This is an exact type match, so a subclass of TELLERAError takes the reset branch
                // instead of the red-text one.
                if (TempException.GetType() == typeof(TELLERAError))
                {
                    // Taking focus back keeps the user in the box until the entry is accepted or
                    // reset.
                    textBox1.Focus();
                    textBox1.Foreground = Brushes.Red;
                }
                else
                {
                    ResetDisplayedIdent();
                    textBox1.Focus();
                }
            }
        }

        #endregion

        #region Force_Update
        /// <summary>
        /// This is a kludge for the time when the containing display was created when the ident was not
        /// available.
        /// </summary>
        public void Force_Update()
        {
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor - sets up the UI component
        /// </summary>
        public TELLERA_UI_Ident()
        {
            InitializeComponent();
            // This limits what the user can type to six characters; text set from code is not cut
            // to this length.
            textBox1.MaxLength = 6;
        }
        #endregion

        private void Ident_KeyDown(object sender, KeyEventArgs e)
        {
            Key typedKey = e.Key;

            // Only Tab, the letters A to F and the digit keys pass. Shift is not checked, so
            // lower-case letters pass too, which the hex parse accepts. Every other key is marked
            // handled.
            if (typedKey == Key.Tab || (typedKey >= Key.A && typedKey <= Key.F) || (typedKey >= Key.D0 && typedKey <= Key.D9) || (typedKey >= Key.NumPad0 && typedKey <= Key.NumPad9))
            {
                e.Handled = false;
            }
            else
            {
                e.Handled = true;
            }
        }

        private void UserControl_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }
    }
    #endregion

    #region TELLERA_Ui_CIEFunctionButtons

    /// <summary>
    /// This is a UI Component for Configuring and setting up the functions of the zone buttons.
    /// </summary>
    public partial class TELLERA_UI_CIEFunctionButtons : UserControl
    {
        #region Class Delegates

        /// <summary>
        /// Fired off when the value changes.
        /// </summary>
        /// <param name="Index"></param>
        /// <param name="NewValue"></param>
        public delegate void OnChangeDelegate(int Index, CIEFunctionButton.ValueClass NewValue);
        #endregion

        #region Class Events

        /// <summary>
        /// Fired off when the value changes.
        /// </summary>
        public event OnChangeDelegate OnChange;

        #endregion

        #region SetupUIComponent
        /// <summary>
        /// This method will display the details of a given device in this UI component.
        /// </summary>
        /// <param name="InitialValues"></param>
        public void SetupUIComponent(CIEFunctionButton[] InitialValues)
        {
            // InitialValues must hold at least two entries. Entry 0 goes to the first button and
            // entry 1 to the second, matching the index sent with OnChange.
            TELLERA_UI_Zone1.SetupUIComponent(InitialValues[0]);
            TELLERA_UI_Zone1.OnChange += new TELLERA_UI_CIEButtonFunction.OnChangeDelegate(TELLERA_UI_Zone1_OnChange);

            TELLERA_UI_Zone2.SetupUIComponent(InitialValues[1]);
            TELLERA_UI_Zone2.OnChange += new TELLERA_UI_CIEButtonFunction.OnChangeDelegate(TELLERA_UI_Zone2_OnChange);
        }
        #endregion

        #region TELLERA_UI_Zone1_OnChange
        private void TELLERA_UI_Zone1_OnChange(CIEFunctionButton.ValueClass NewValue)
        {
            // OnChange is called without a null check, so it needs a subscriber before either
            // button changes.
            OnChange(0, NewValue);
        }
        #endregion

        #region TELLERA_UI_Zone2_OnChange
        private void TELLERA_UI_Zone2_OnChange(CIEFunctionButton.ValueClass NewValue)
        {
            OnChange(1, NewValue);
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor - sets up the UI component
        /// </summary>
        public TELLERA_UI_CIEFunctionButtons()
        {
            InitializeComponent();
        }
        #endregion
    }
    #endregion

    #region TELLERA_UI_CIENumberSetting

    /// <summary>
    /// This is a UI Component for Configuring and setting up a number.
    /// </summary>
    public partial class TELLERA_UI_CIENumberSetting : UserControl
    {
        #region Class Delegates

        /// <summary>
        /// This event is fired off when the value is changed.
        /// </summary>
        /// <param name="NewSetting"></param>
        public delegate void OnChangeDelegate(uint NewSetting);
        #endregion

        #region Class Events

        /// <summary>
        /// This event is fired off when the value is changed.
        /// </summary>
        public event OnChangeDelegate OnChange;

        #endregion

        #region Local Definitions

        uint LastValue;

        #endregion

        #region SetupUIComponent
        /// <summary>
        /// This method will display the details of a given device in this UI component.
        /// </summary>
        /// <param name="StartValue"></param>
        public void SetupUIComponent(uint StartValue)
        {
            LastValue = StartValue;
            textBox1.Text = StartValue.ToString();
        }
        #endregion

        #region textBox1_Leave
        private void textBox1_Leave(object sender, EventArgs e)
        {
            string NewValue = textBox1.Text;
            // Blank text is ignored and left in the box, and LastValue keeps its old value.
            if (NewValue.Trim().Length != 0)
            {
                uint TempUint;
                // Text that does not parse as a uint, such as "abc" or "-1", yields 0. That 0 is
                // passed on as a change whenever LastValue is not 0.
                uint.TryParse(NewValue, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out TempUint);
                if (TempUint != LastValue)
                {
                    // LastValue moves only after every subscriber returns; an exception from one
                    // puts the old value back in the box.
                    try
                    {
                        OnChange?.Invoke(TempUint);
                        LastValue = TempUint;
                    }
                    catch (SystemException)
                    {
                        textBox1.Text = LastValue.ToString();
                    }
                }
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor - sets up the UI component
        /// </summary>
        public TELLERA_UI_CIENumberSetting()
        {
            InitializeComponent();
        }
        #endregion
    }
    #endregion

    #region TELLERA_UI_CIEResoundSetting

    /// <summary>
    /// This is a UI Component for Configuring and setting up the resound setting.
    /// </summary>
    public partial class TELLERA_UI_CIEResoundSetting : UserControl
    {
        #region Class Delegates

        /// <summary>
        /// This event is fired off when the settign is changed.
        /// </summary>
        /// <param name="NewSetting"></param>
        public delegate void OnChangeDelegate(bool NewSetting);
        #endregion

        #region Class Events

        /// <summary>
        /// This event is fired off when the settign is changed.
        /// </summary>
        public event OnChangeDelegate OnChange;

        #endregion

        #region SetupUIComponent
        /// <summary>
        /// This method will display the details of a given device in this UI component.
        /// </summary>
        /// <param name="Setting"></param>
        public void SetupUIComponent(bool Setting)
        {
            checkBox1.IsChecked = Setting;
        }
        #endregion

        #region checkBox1_CheckedChanged
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            // The cast throws if IsChecked is null, which a CheckBox that is not three-state only
            // reaches when set from code.
            OnChange?.Invoke((bool)checkBox1.IsChecked);
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor - sets up the UI component
        /// </summary>
        public TELLERA_UI_CIEResoundSetting()
        {
            InitializeComponent();
        }
        #endregion
    }
    #endregion

    #region TELLERA_UI_DeviceAddressType2

    /// <summary>
    /// This is a UI Component for Configuring and setting up the address of a device.
    /// </summary>
    public partial class TELLERA_UI_DeviceAddressType2 : UserControl
    {
        #region Class Delegates
        /// <summary>
        /// This is fired off when the address is changed.
        /// </summary>
        /// <param name="NewAddress"></param>
        public delegate void OnChangeDelegate(int NewAddress);
        #endregion

        #region Class Events
        /// <summary>
        /// This is fired off when the address is changed.
        /// </summary>
        public event OnChangeDelegate OnChange;

        #endregion

        #region Local Definitions

        Configuration TheConfiguration;
        TELLERABasicDevice TheDevice;
        List<Int32> Choices;
        int CurrentlySelectedIndex;
        bool CurrentlySelectedIndexDefined = false;
        int _DeviceInitialAddress;

        #endregion

        #region SetupUIComponent
        /// <summary>
        /// This method will display the details of a given device in this UI component.
        /// </summary>
        /// <param name="TargetConfiguration">The configuration that contains the device</param>
        /// <param name="TargetDevice">The device selected</param>
        /// <param name="DeviceInitialAddress"></param>
        public void SetupUIComponent(ref Configuration TargetConfiguration, TELLERABasicDevice TargetDevice, int DeviceInitialAddress)
        {
            // Store the device
            TheConfiguration = TargetConfiguration;
            TheDevice = TargetDevice;
            _DeviceInitialAddress = DeviceInitialAddress;

            // Each call subscribes again; UpdateChoices alone refreshes the list without adding a
            // handler.
            comboBox1.SelectionChanged += comboBox1_SelectedIndexChanged;

            UpdateChoices();
        }

        public void UpdateChoices()
        {
            int TempIndex = 0;

            // The type check is exact, so a class derived from RangeExtender gets the normal list.
            // Other devices get addresses for their fire/info type, so the list is rebuilt by
            // calling UpdateChoices again after that type changes.
            if (TheDevice.GetType() == typeof(RangeExtender))
            {
                Choices = TheConfiguration.GetAvailableParentDeviceAddressList();
            }
            else
            {
                Choices = TheConfiguration.GetAvailableDeviceAddressList(TheDevice.FireInfoType.Value);
            }
            // Is the initial device address missing from the list?
            TempIndex = Choices.IndexOf(_DeviceInitialAddress);
            // If so inject the device address into the list in the correct place.
            if (TempIndex == -1)
            {
                // The initial address is inserted before the first larger entry, which keeps an
                // ascending list ascending: [1, 2, 5] with 3 gives [1, 2, 3, 5]. An address above
                // every entry, or an empty list, ends with it appended below.
                TempIndex = 0;
                foreach (int AddressChoice in Choices)
                {
                    if (AddressChoice > _DeviceInitialAddress)
                    {
                        Choices.Insert(TempIndex, _DeviceInitialAddress);
                        break;
                    }
                    TempIndex++;
                }
                if (Choices.IndexOf(_DeviceInitialAddress) == -1)
                {
                    Choices.Add(_DeviceInitialAddress);
                }
            }

            // The flag is cleared while the list and selection are replaced, so this refresh
            // raises no OnChange.
            CurrentlySelectedIndexDefined = false;
            comboBox1.ItemsSource = Choices;
            // The selection follows the device's current address, not the initial one. An address
            // missing from the list gives index -1 and an empty box.
            TempIndex = Choices.IndexOf(TheDevice.GetAddress());
            CurrentlySelectedIndex = TempIndex;
            comboBox1.SelectedIndex = TempIndex;
            CurrentlySelectedIndexDefined = true;
        }

        #endregion

        #region comboBox1_SelectedIndexChanged
        private void comboBox1_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CurrentlySelectedIndexDefined)
            {
                // Choices is also the ItemsSource, so the selected index maps straight to an
                // address. OnChange is called without a null check and needs a subscriber.
                int AddressSelected = Choices[comboBox1.SelectedIndex];
                OnChange(AddressSelected);
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor - sets up the UI component
        /// </summary>
        public TELLERA_UI_DeviceAddressType2()
        {
            InitializeComponent();
        }
        #endregion
    }
    #endregion

    #region TELLERA_UI_LanguageSelector
    /// <summary>
    /// This is a UI Component for Configuring and setting up the language of the software
    /// </summary>
    public partial class TELLERA_UI_LanguageSelector : UserControl
    {
        #region LanguageDefinition
        private List<LanguageDefinition> _Languages = new List<LanguageDefinition>();
        
        /// <summary>
        /// Holds a list of the languages definitions, in order to change the UI language.
        /// </summary>
        public List<LanguageDefinition> Languages
        {
            get { return _Languages; }
            set
            {
                _Languages = value;
                // A null value throws in the loop below after the menu has already been cleared.
                LanguageMenu.Items.Clear();

                foreach (LanguageDefinition Def in value)
                {
                    MenuItem LanguageItem = new MenuItem
                    {
                        Height = 30,
                        Header = Def.Name,
                        FontSize = 16,
                        Icon = new System.Windows.Controls.Image
                        {
                            Source = Def.Image
                        }
                    };

                    LanguageItem.Click += LanguageMenuItem_Click;
                    LanguageMenu.Items.Add(LanguageItem);
                }

                // The current UI culture is matched first by full name, then by two-letter
                // language, then by "en-GB". Only the first kind of match sets the tooltip.
                List<LanguageDefinition> SelectedLanguage = _Languages.Where(lan => lan.LanguageCultureDef.Name == System.Threading.Thread.CurrentThread.CurrentUICulture.Name).ToList();
                if (SelectedLanguage.Count > 0)
                {
                    LanguageIcon.Source = SelectedLanguage[0].Image;
                    System.Globalization.CultureInfo TempCultureDef = SelectedLanguage[0].LanguageCultureDef;
                    System.Globalization.TextInfo TempTextInfo = TempCultureDef.TextInfo;
                    LanguageIcon.ToolTip = TempTextInfo.ToTitleCase(TempCultureDef.NativeName);
                }
                else
                {
                    List<LanguageDefinition> SelectedLanguage2 = _Languages.Where(lan => lan.LanguageCultureDef.TwoLetterISOLanguageName == System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName).ToList();
                    if (SelectedLanguage2.Count > 0)
                    {
                        LanguageIcon.Source = SelectedLanguage2[0].Image;                        
                    }
                    else
                    {
                        List<LanguageDefinition> SelectedLanguage3 = _Languages.Where(lan => lan.LanguageCultureDef.Name == "en-GB").ToList();
                        if (SelectedLanguage3.Count > 0)
                        {
                            LanguageIcon.Source = SelectedLanguage3[0].Image;
                        }
                    }
                }

                _Languages = value;
            }
        }
        #endregion

        #region Image_MouseLeftButtonUp
        private void Image_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // This opens the menu on a left click; a ContextMenu otherwise opens only on a right
            // click.
            LanguageIcon.ContextMenu.IsOpen = true;
        }
        #endregion

        
        #region LanguageMenuItem_Click
        private void LanguageMenuItem_Click(object sender, RoutedEventArgs e)
        {
            LanguageIcon.Source = ((System.Windows.Controls.Image)((MenuItem)sender).Icon).Source;
            // The language is found by its menu header, so Names must be unique; the first
            // definition with a matching Name wins.
            System.Globalization.CultureInfo TempCultureDef = Languages.Where(dev => dev.Name == (string)((MenuItem)sender).Header).ToList()[0].LanguageCultureDef;
            System.Globalization.TextInfo TempTextInfo = TempCultureDef.TextInfo;
            LanguageIcon.ToolTip = TempTextInfo.ToTitleCase(TempCultureDef.NativeName);

            // Only the calling thread's UI culture changes; other threads keep theirs.
            System.Threading.Thread.CurrentThread.CurrentUICulture = TempCultureDef;
            Form1.TheForm1.TheAppCulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            // This is raised after the culture is switched, so subscribers reload text in the new
            // language.
            OnLanguageChanged?.Invoke();
        }
        #endregion

        #region Delegates and Events

        #region LanguageChangedDele
        /// <summary>
        /// This delegate is used for the Language Changed event.  Any subscribers to this
        /// event must adhere to the requirements of the delegate.
        /// </summary>
        public delegate void LanguageChangedDele();

        /// <summary>
        /// This event is anounced when the language is changed.
        /// </summary>
        public event LanguageChangedDele OnLanguageChanged;
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor - sets up the UI component
        /// </summary>
        public TELLERA_UI_LanguageSelector()
        {
            InitializeComponent();
        }
        #endregion
    }
    #region LanguageDefinition

    /// <summary>
    /// A structure for holding the languages supported by the software.
    /// </summary>
    public struct LanguageDefinition
    {
        #region Definitions

        /// <summary>
        /// The name of the language that will appear in the menu.
        /// </summary>
        public string Name;

        /// <summary>
        /// The culture code of the language, e.g. "en-GB".
        /// </summary>
        public string LanguageName;

        /// <summary>
        /// The image of the flag for that langauge, that appears in the menu, and at the top right of the window.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapImage Image;

        /// <summary>
        /// The system definition of the culture, containign the locale.
        /// </summary>
        public System.Globalization.CultureInfo LanguageCultureDef;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor - sets up the class
        /// </summary>
        /// <param name="Language">The name of the language that will be displayed in the menu.  This should be in the language that it describes.</param>
        /// <param name="ImagePath">The URL of the image of the flag</param>
        /// <param name="LanguageDef">The ISO code of the language, e.g. "en-GB"</param>
        public LanguageDefinition(string Language, string ImagePath, string LanguageDef)
        {
            LanguageName = LanguageDef;

            Uri URIObject = new Uri("pack://application:,,,/" + ImagePath);

            Image = new System.Windows.Media.Imaging.BitmapImage();
            // UriSource must be set between BeginInit and EndInit, because a BitmapImage rejects
            // property changes after EndInit.
            Image.BeginInit();
            Image.UriSource = URIObject;
            Image.EndInit();

            // An unknown culture name throws CultureNotFoundException here.
            LanguageCultureDef = System.Globalization.CultureInfo.GetCultureInfo(LanguageDef);
            System.Globalization.TextInfo TempTextInfo = LanguageCultureDef.TextInfo;
            // The menu name is the native name in title case, e.g. "fr-FR" gives "Français
            // (France)".
            Name = TempTextInfo.ToTitleCase(LanguageCultureDef.NativeName);
        }
        #endregion
    }
    #endregion
    #endregion
}
