using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using CaldaTia;
using SELTETIA;
using TELLERA_System.TELLERA_System_Structure;
using static QuadeTo.TELLERAMatrixViewDeviceNew;

namespace QuadeTo
{
    /// <summary>
    /// The matrix (grid) view of the system configuration: a slot for the panel, one per range
    /// extender address and one per fire and per information address. Devices are dragged in from
    /// the device menu, moved or swapped between slots, selected (Ctrl adds to the selection),
    /// opened for editing with a double click and deleted on the recycle bin.
    /// </summary>
    public partial class TELLERAMatrixViewNew : TELLERAWorkArea
    {
        public static int MaxInfoSlots;
        public static int MaxFireSlots;

        private Configuration TheConfig;
        private readonly List<TELLERAMatrixViewDeviceNew> Slots = new List<TELLERAMatrixViewDeviceNew>();

        public TELLERAMatrixViewNew(int MaxInfo, int MaxFire, MatrixViewSettings TheSettings)
        {
            InitializeComponent();
            MaxInfoSlots = MaxInfo;
            MaxFireSlots = MaxFire;
            FireHeader.Text = Properties.Resources.ConfigWizard_FireText;
            InfoHeader.Text = Properties.Resources.ConfigWizard_InfoText;
            RecycleBin.Drop += RecycleBin_Drop;
            OnRefreshViewEvent += UpdateView;
        }

        public bool IsSystemConfigActive
        {
            get { return TheConfig != null && TheConfig.ViewSettings.SystemConfigEnabled; }
        }

        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            Unhook();
            TheConfig = RequiredConfiguration;

            ParentSlotPanel.Children.Clear();
            FireSlotPanel.Children.Clear();
            InfoSlotPanel.Children.Clear();
            // The panel and range extenders 1 to 4 sit at the addresses of their signal path codes.
            ParentSlotPanel.Children.Add(NewSlot(SlotClass.CIE, (int)TalvoMex.CIEComms.SignalPathCodes.CIE));
            for (int i = (int)TalvoMex.CIEComms.SignalPathCodes.EXTENDER1; i <= (int)TalvoMex.CIEComms.SignalPathCodes.EXTENDER4; i++)
                ParentSlotPanel.Children.Add(NewSlot(SlotClass.RangeExtender, i));
            for (int i = 1; i <= MaxFireSlots; i++)
                FireSlotPanel.Children.Add(NewSlot(SlotClass.Fire, i));
            for (int i = 1; i <= MaxInfoSlots; i++)
                InfoSlotPanel.Children.Add(NewSlot(SlotClass.Info, i));

            foreach (TELLERABasicDevice Device in TheConfig.AllDevices)
                PlaceDevice(Device);

            TheConfig.onDeviceAdded += TheConfig_onDeviceAdded_invoke;
            TheConfig.onDeviceRemoved += TheConfig_onDeviceRemoved;
            TheConfig.onDeviceUpdateRequired += DeviceEditorUpdatedCallback;
            TheConfig.RemoveDeleteSelectedDevices();
            TheConfig.onDeleteSelectedDevicesRequested += TheConfig_onDeleteSelectedDevicesRequested;

            ShowOrHideRecycleBin();
        }

        /// <summary>
        /// Every slot is offered for selection (Filtered): only then does it draw its selection,
        /// its device colour and the status and signal readings of a selected device. The class is
        /// set directly: the slot's SetAddress takes only 1 for the panel, whose address is 0.
        /// </summary>
        private TELLERAMatrixViewDeviceNew NewSlot(SlotClass TheClass, int Number)
        {
            TELLERAMatrixViewDeviceNew Slot = new TELLERAMatrixViewDeviceNew(this, TheConfig.ViewSettings, TheConfig)
            {
                Width = DefaultRequiredSize.Width,
                Height = DefaultRequiredSize.Height,
                Filtered = true
            };
            Slot.MyClass = TheClass;
            Slot.TheAddress = Number;
            Slot.OnSelected += Slot_OnSelected;
            Slot.OnOpened += Slot_OnOpened;
            Slot.OnNewDeviceDrag += Slot_OnNewDeviceDrag;
            Slot.OnSlotDrag += Slot_OnSlotDrag;
            Slot.OnSlotSwap += Slot_OnSlotSwap;
            Slot.Visibility = Visibility.Visible;
            Slots.Add(Slot);
            return Slot;
        }

        private TELLERAMatrixViewDeviceNew GetSlot(SlotClass TheClass, int Number)
        {
            return Slots.FirstOrDefault(s => s.MyClass == TheClass && s.SlotNumber == Number);
        }

        private TELLERAMatrixViewDeviceNew GetSlot(TELLERABasicDevice Device)
        {
            return Slots.FirstOrDefault(s => s.Device == Device);
        }

        /// <summary>
        /// Puts a device into the slot of its class and address.
        /// </summary>
        private void PlaceDevice(TELLERABasicDevice Device)
        {
            TELLERAMatrixViewDeviceNew Slot = GetSlot(DeviceToSlotClass(Device), Device.GetAddress());
            if (Slot != null && Slot.SetDevice(Device).ErrorCode == ResultCode.ERROR_OK)
            {
                Device.FireInfoTypeChangedEvent -= DeviceFireInfoTypeChanged;
                Device.FireInfoTypeChangedEvent += DeviceFireInfoTypeChanged;
            }
        }

        /// <summary>
        /// A device changed between fire and information: it moves to the slot of its address in
        /// the other class, or to the first free slot there when that one is taken.
        /// </summary>
        public void DeviceFireInfoTypeChanged(TELLERABasicDevice Device)
        {
            TELLERAMatrixViewDeviceNew OldSlot = GetSlot(Device);
            SlotClass NewClass = DeviceToSlotClass(Device);
            if (OldSlot == null || OldSlot.MyClass == NewClass)
                return;

            TELLERAMatrixViewDeviceNew NewSlot = GetSlot(NewClass, Device.GetAddress());
            if (NewSlot == null || (NewSlot.IsOccupied && NewSlot.Device != Device))
                NewSlot = Slots.FirstOrDefault(s => s.MyClass == NewClass && !s.IsOccupied);
            if (NewSlot == null)
                return;

            OldSlot.Selected = false;
            OldSlot.SetDevice(null);
            Device.SecretSetAddress(NewSlot.SlotNumber);
            NewSlot.SetDevice(Device);
            TheConfig.SetDirtyFlag(true);
        }

        private void Slot_OnSelected(TELLERAMatrixViewDeviceNew ClickedSlot)
        {
            if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
            {
                DeselectAllDevices();
                ClickedSlot.Selected = ClickedSlot.IsOccupied;
            }
            else if (ClickedSlot.IsOccupied)
            {
                ClickedSlot.Selected = !ClickedSlot.Selected;
            }
        }

        private void Slot_OnOpened(TELLERAMatrixViewDeviceNew ClickedSlot)
        {
            if (ClickedSlot.Device != null)
                TheConfig.ViewAndEditDevice(ClickedSlot.Device);
        }

        /// <summary>
        /// A device dragged in from the device menu already has the slot's address and class; the
        /// configuration adds it and reports it back through onDeviceAdded.
        /// </summary>
        private void Slot_OnNewDeviceDrag(TELLERAMatrixViewDeviceNew Target, TELLERABasicDevice Device)
        {
            if (Target.IsOccupied)
                return;
            TheConfig.AddDevice(Device, Target.SlotNumber);
        }

        private void Slot_OnSlotDrag(TELLERAMatrixViewDeviceNew Source, TELLERAMatrixViewDeviceNew Destination, TELLERABasicDevice Device)
        {
            Device.FireInfoTypeChangedEvent -= DeviceFireInfoTypeChanged;
            Device.FireInfoTypeChangedEvent += DeviceFireInfoTypeChanged;
            TheConfig.SetDirtyFlag(true);
        }

        /// <summary>
        /// Swaps the devices of two occupied slots: each takes the other's address, fire or
        /// information type and zone.
        /// </summary>
        private void Slot_OnSlotSwap(TELLERAMatrixViewDeviceNew Source, TELLERAMatrixViewDeviceNew Destination, TELLERABasicDevice Device)
        {
            TELLERABasicDevice First = Source.Device;
            TELLERABasicDevice Second = Destination.Device;
            if (First == null || Second == null)
                return;

            First.FireInfoTypeChangedEvent -= DeviceFireInfoTypeChanged;
            Second.FireInfoTypeChangedEvent -= DeviceFireInfoTypeChanged;
            Source.SetDevice(null);
            Destination.SetDevice(null);

            FireInfoTypeSetting FirstType = First.FireInfoType;
            Zone FirstZone = First.InZoneID;
            First.FireInfoType = Second.FireInfoType;
            First.InZoneID = Second.InZoneID;
            First.SecretSetAddress(Destination.SlotNumber);
            Second.FireInfoType = FirstType;
            Second.InZoneID = FirstZone;
            Second.SecretSetAddress(Source.SlotNumber);

            PlaceDevice(First);
            PlaceDevice(Second);
            TheConfig.SetDirtyFlag(true);
        }

        private TELLERAError TheConfig_onDeviceAdded_invoke(TELLERABasicDevice Device)
        {
            Dispatcher.BeginInvoke(new Action(() => PlaceDevice(Device)));
            return ResultCode.ERROR_OK;
        }

        private TELLERAError TheConfig_onDeviceRemoved(TELLERABasicDevice Device)
        {
            TELLERAMatrixViewDeviceNew Slot = GetSlot(Device);
            if (Slot != null)
            {
                Device.FireInfoTypeChangedEvent -= DeviceFireInfoTypeChanged;
                Slot.Selected = false;
                Slot.RemoveDeviceFromSlot();
            }
            return ResultCode.ERROR_OK;
        }

        private void DeviceEditorUpdatedCallback(TELLERABasicDevice OldDevice, TELLERABasicDevice NewDevice)
        {
            TELLERAMatrixViewDeviceNew Slot = GetSlot(OldDevice);
            if (Slot != null)
            {
                OldDevice.FireInfoTypeChangedEvent -= DeviceFireInfoTypeChanged;
                Slot.SetDevice(null);
            }
            PlaceDevice(NewDevice);
        }

        private TELLERAError TheConfig_onDeleteSelectedDevicesRequested()
        {
            TELLERABasicDevice[] SelectedItems = SelectedDevices.Where(dev => !(dev is CIE)).ToArray();
            if (SelectedItems.Length == 1)
            {
                TheConfig.DeleteDevice(SelectedItems[0], true, false);
            }
            else if (SelectedItems.Length > 0)
            {
                if (Form1.TheForm1.GetUserResponse(Properties.Resources.DeleteDevicesConfirmation, Properties.Resources.MessageBox_Confirmation, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    foreach (TELLERABasicDevice dev in SelectedItems)
                        TheConfig.DeleteDevice(dev, false, false);
                }
            }
            return ResultCode.ERROR_OK;
        }

        /// <summary>
        /// A device dropped on the bin is deleted; a copy goes on the configuration's delete list.
        /// </summary>
        private void RecycleBin_Drop(object sender, DragEventArgs e)
        {
            TELLERAMatrixViewDeviceNew Dragged = e.Data.GetData("Object") as TELLERAMatrixViewDeviceNew;
            if (Dragged != null && Dragged.Device != null)
            {
                Dragged.Selected = false;
                TELLERABasicDevice DeletedDevice = Dragged.Device.Clone();
                if (TheConfig.DeleteDevice(Dragged.Device, false, false))
                    TheConfig.AddToDeleteList(DeletedDevice);
            }
            Storyboard sb = (Storyboard)(RecycleBin.FindResource(@"Storyboard2"));
            sb.Begin();
        }

        /// <summary>
        /// The bin is offered only while the system configuration is being edited.
        /// </summary>
        public void ShowOrHideRecycleBin()
        {
            RecycleBin.SetVisibility(IsSystemConfigActive ? Visibility.Visible : Visibility.Hidden);
        }

        private void UpdateView()
        {
            foreach (TELLERAMatrixViewDeviceNew Slot in Slots)
                Slot.UpdateVisuals();
            ShowOrHideRecycleBin();
        }

        public Collection<TELLERABasicDevice> SelectedDevices
        {
            get { return new Collection<TELLERABasicDevice>(Slots.Where(s => s.Selected && s.Device != null).Select(s => s.Device).ToList()); }
        }

        public void SelectAllDevices()
        {
            foreach (TELLERAMatrixViewDeviceNew Slot in Slots.Where(s => s.IsOccupied))
                Slot.Selected = true;
        }

        public void DeselectAllDevices()
        {
            foreach (TELLERAMatrixViewDeviceNew Slot in Slots)
                Slot.Selected = false;
        }

        public void SelectAllIfNoneSelected()
        {
            if (!Slots.Any(s => s.Selected && s.Device != null))
                SelectAllDevices();
        }

        private void Unhook()
        {
            if (TheConfig == null)
                return;
            TheConfig.onDeviceAdded -= TheConfig_onDeviceAdded_invoke;
            TheConfig.onDeviceRemoved -= TheConfig_onDeviceRemoved;
            TheConfig.onDeviceUpdateRequired -= DeviceEditorUpdatedCallback;
            TheConfig.onDeleteSelectedDevicesRequested -= TheConfig_onDeleteSelectedDevicesRequested;
            foreach (TELLERAMatrixViewDeviceNew Slot in Slots)
            {
                if (Slot.Device != null)
                    Slot.Device.FireInfoTypeChangedEvent -= DeviceFireInfoTypeChanged;
                Slot.Dispose(true);
            }
            Slots.Clear();
        }

        public override void Dispose(bool disposing)
        {
            if (disposing)
                Unhook();
            base.Dispose(disposing);
        }
    }
}
