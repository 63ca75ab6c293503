/*
 * Builds a panel of up to fifteen device-filter buttons from the filter menu items, and turns
 * button presses into filter menu events or into a drag-and-drop of a new device. A button's
 * position is the key the methods share: GetIndexFromButton turns a button into an index, and two
 * switch methods map that index to an icon type and to a filter slot type. Clicks use the icon
 * type to choose the menu event to raise. The static filter-changed event uses the slot type to
 * grey out buttons whose device type is hidden. The mouse down, move and up handlers share
 * dragButton and dragging, so only one drag runs at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;

using SELTETIA;

namespace QuadeTo
{
    public partial class MenuPanelLevel3DeviceFiltering : MenuPanelLevel3Base
    {
        /// <summary>
        /// Loads the button background lazily on first use, then hands the same BitmapImage to
        /// every button of every panel instance. The two overlay classes below follow the same
        /// pattern, each with its own file.
        /// </summary>
        public static class Img_Button2
        {
            public static BitmapImage TheImage = null;
            public static BitmapImage GetImage()
            {
                // Null means the image is not loaded yet, so the pack resource is read on the
                // first GetImage call and reused after that.
                if (TheImage == null)
                    TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Buttons/button2.png"));
                return TheImage;
            }
        }
        public static class Img_Button2_overlay1
        {
            public static BitmapImage TheImage = null;
            public static BitmapImage GetImage()
            {
                if (TheImage == null)
                    TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Buttons/button2_overlay1.png"));
                return TheImage;
            }
        }

        public static class Img_Button2_overlay2
        {
            public static BitmapImage TheImage = null;
            public static BitmapImage GetImage()
            {
                if (TheImage == null)
                    TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Buttons/button2_overlay2_100.png"));
                return TheImage;
            }
        }

        /// <summary>
        /// Maps 0..14 to the fifteen XAML buttons in order. Any other index returns null, so a
        /// caller that dereferences the result must stay in range, as the constructor's loop to 15
        /// does.
        /// </summary>
        public TELLERAButton GetButton(int Index)
        {
            switch (Index)
            {
                case 0: return telleraButton1;
                case 1: return telleraButton2;
                case 2: return telleraButton3;
                case 3: return telleraButton4;
                case 4: return telleraButton5;
                case 5: return telleraButton6;
                case 6: return telleraButton7;
                case 7: return telleraButton8;
                case 8: return telleraButton9;
                case 9: return telleraButton10;
                case 10: return telleraButton11;
                case 11: return telleraButton12;
                case 12: return telleraButton13;
                case 13: return telleraButton14;
                case 14: return telleraButton15;
                default: return null;
            }
        }

        /// <summary>
        /// Reverses GetButton by reference comparison, but only for the first twelve buttons. For
        /// example, telleraButton4 gives 3, while telleraButton13 to 15 and any other object give
        /// -1.
        /// </summary>
        private int GetIndexFromButton(TELLERAButton button)
        {
            if (button == telleraButton1) return 0;
            if (button == telleraButton2) return 1;
            if (button == telleraButton3) return 2;
            if (button == telleraButton4) return 3;
            if (button == telleraButton5) return 4;
            if (button == telleraButton6) return 5;
            if (button == telleraButton7) return 6;
            if (button == telleraButton8) return 7;
            if (button == telleraButton9) return 8;
            if (button == telleraButton10) return 9;
            if (button == telleraButton11) return 10;
            if (button == telleraButton12) return 11;
            return -1;
        }

        /// <summary>
        /// The auxiliary output module at index 7 is the information IO unit. -1 reaches the
        /// throwing default.
        /// </summary>
        private TELLERADeviceIcons.IconType GetIconTypeFromButton(TELLERAButton button)
        {
            switch (GetIndexFromButton(button))
            {
                case 0: return TELLERADeviceIcons.IconType.Callpoint;
                case 1: return TELLERADeviceIcons.IconType.Sounder;
                case 2: return TELLERADeviceIcons.IconType.SounderWithBeacon;
                case 3: return TELLERADeviceIcons.IconType.DualDetector;
                case 4: return TELLERADeviceIcons.IconType.CombinedSounderDetector;
                case 5: return TELLERADeviceIcons.IconType.CombinedSounderDetectorBeacon;
                case 6: return TELLERADeviceIcons.IconType.DualIOUnit;
                case 7: return TELLERADeviceIcons.IconType.InfoDualIOUnit;
                case 8: return TELLERADeviceIcons.IconType.InformationCallpoint;
                case 9: return TELLERADeviceIcons.IconType.SingleInputInformationDevice;
                case 10: return TELLERADeviceIcons.IconType.InformationSounderWithBeacon;
                case 11: return TELLERADeviceIcons.IconType.RangeExtender;
                default: throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
        }

        /// <summary>
        /// Uses the same index scheme as GetIconTypeFromButton but yields the filter slot the
        /// button controls. The two switches must stay in step index by index: index 8 is
        /// InformationCallpoint there and WhiteCallpoint here.
        /// </summary>
        private DeviceFilterConstructor.SlotType GetSlotTypeFromButton(TELLERAButton button)
        {
            switch (GetIndexFromButton(button))
            {
                case 0: return DeviceFilterConstructor.SlotType.Callpoint;
                case 1: return DeviceFilterConstructor.SlotType.Sounder;
                case 2: return DeviceFilterConstructor.SlotType.SounderBeacon;
                case 3: return DeviceFilterConstructor.SlotType.DualDetector;
                case 4: return DeviceFilterConstructor.SlotType.SounderDetector;
                case 5: return DeviceFilterConstructor.SlotType.SounderDetectorBeacon;
                case 6: return DeviceFilterConstructor.SlotType.DualIOUnit;
                case 7: return DeviceFilterConstructor.SlotType.DualAuxiliaryOutputModule;
                case 8: return DeviceFilterConstructor.SlotType.WhiteCallpoint;
                case 9: return DeviceFilterConstructor.SlotType.InformationDevice;
                case 10: return DeviceFilterConstructor.SlotType.InformationSounderBeacon;
                case 11: return DeviceFilterConstructor.SlotType.RangeExtender;
                default: throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
        }

        public MenuPanelLevel3DeviceFiltering()
        {
            InitializeComponent();

            // The handler is bound to this instance, and the static event then calls this panel
            // each time the filter changes.
            DeviceFilterConstructor.DeviceFilterChanged -= new DeviceFilterConstructor.DeviceFilterChangedDelegate(DeviceFilterConstructor_DeviceFilterChanged);
            DeviceFilterConstructor.DeviceFilterChanged += new DeviceFilterConstructor.DeviceFilterChangedDelegate(DeviceFilterConstructor_DeviceFilterChanged);
            dragging = false;
            // Buttons are filled from the menu items in order. If the list is null, the buttons
            // keep their XAML state and no mouse handlers are attached, not even MouseMove.
            List<MenuStructure.TELLERAMenuItem> buttons = MenuStructure.DeviceFilterMenuItems();
            if (buttons != null)
            {
                MouseMove += new MouseEventHandler(MenuPanelLevel3AddDevices_MouseMove);
                // All fifteen buttons are visited: the first buttons.Count are shown and wired up,
                // and the rest are hidden and cleared. With 12 items, buttons 0..11 appear and
                // 12..14 are hidden.
                for (int i = 0; i < 15; i++)
                {
                    if (i < buttons.Count)
                    {
                        GetButton(i).Colour = MenuStructure.RedButtonColour;
                        GetButton(i).ButtonImage = Img_Button2.GetImage();
                        GetButton(i).BackgroundImage.Source = Img_Button2.GetImage();
                        GetButton(i).Overlay1.Source = Img_Button2_overlay1.GetImage();
                        GetButton(i).HoverOverlay.Source = Img_Button2_overlay2.GetImage();
                        GetButton(i).HighlightImage.Source = Img_Button2_overlay1.GetImage();
                        GetButton(i).ButtonImage = null;
                        GetButton(i).Visible = true;
                        GetButton(i).text = buttons[i].Description;
                        GetButton(i).HelpText = buttons[i].Description;
                        // Removing before adding keeps this panel's tooltip forwarder attached
                        // only once to this button.
                        GetButton(i).OnPassDownTooltipText -= new TELLERAButton.PassDownTooltipDelegate(MenuPanelLevel3AddDevices_OnPassDownHelp);
                        GetButton(i).OnPassDownTooltipText += new TELLERAButton.PassDownTooltipDelegate(MenuPanelLevel3AddDevices_OnPassDownHelp);
                        GetButton(i).HighLiteImage = buttons[i].TheHighLiteButton;
                        // A menu item without an image shows its description as text instead of an
                        // icon.
                        GetButton(i).TextMode = (buttons[i].Image == null);
                        GetButton(i).IconImage = buttons[i].Image;
                        GetButton(i).MouseLeftButtonDown += new MouseButtonEventHandler(MenuPanelLevel3AddDevices_MouseDown);
                        GetButton(i).MouseUp += new MouseButtonEventHandler(MenuPanelLevel3AddDevices_MouseUp);
                        GetButton(i).OnSingleClick += new TELLERAButton.MouseEventDelegate(MenuPanelLevel3DeviceFiltering_OnSingleClick);
                        GetButton(i).OnDoubleClick += new TELLERAButton.MouseEventDelegate(MenuPanelLevel3DeviceFiltering_OnDoubleClick);
                        // This is the last colour assignment, so the button ends up with the
                        // current blue colour rather than the red set at the start of the block.
                        GetButton(i).Colour = MenuStructure.CurrentBlueButtonColour;
                    }
                    else
                    {
                        GetButton(i).Visible = false;
                        GetButton(i).text = "";
                        GetButton(i).ButtonImage = null;
                    }
                }
            }
        }

        /// <summary>
        /// A double click is handled exactly as a single click and raises the same filter event.
        /// </summary>
        private void MenuPanelLevel3DeviceFiltering_OnDoubleClick(object sender, MouseButtonEventArgs e)
        {
            MenuPanelLevel3DeviceFiltering_OnSingleClick(sender, e);
        }

        /// <summary>
        /// Resolves the sender to its icon type, then to the matching filter menu event; an icon
        /// type with no case raises nothing. Selected is cleared once the switch finishes.
        /// </summary>
        private void MenuPanelLevel3DeviceFiltering_OnSingleClick(object sender, MouseButtonEventArgs e)
        {
            TELLERAButton button = (TELLERAButton)sender;
            switch (GetIconTypeFromButton(button))
            {
                case TELLERADeviceIcons.IconType.Callpoint: CallEventHandler(MenuStructure.MenuEvents.FilterCallPoint); break;
                case TELLERADeviceIcons.IconType.InformationCallpoint: CallEventHandler(MenuStructure.MenuEvents.FilterWhiteCallPoint); break;
                case TELLERADeviceIcons.IconType.CombinedSounderDetector: CallEventHandler(MenuStructure.MenuEvents.FilterCombinedSounderDetector); break;
                case TELLERADeviceIcons.IconType.CombinedSounderDetectorBeacon: CallEventHandler(MenuStructure.MenuEvents.FilterCombinedSounderDetectorWithBeacon); break;
                case TELLERADeviceIcons.IconType.DualDetector: CallEventHandler(MenuStructure.MenuEvents.FilterDualDetector); break;
                case TELLERADeviceIcons.IconType.DualIOUnit: CallEventHandler(MenuStructure.MenuEvents.FilterIOUnit); break;
                case TELLERADeviceIcons.IconType.InfoDualIOUnit: CallEventHandler(MenuStructure.MenuEvents.FilterDualAuxiliaryOutputModule); break;
                case TELLERADeviceIcons.IconType.RangeExtender: CallEventHandler(MenuStructure.MenuEvents.FilterRangeExtender); break;
                case TELLERADeviceIcons.IconType.Sounder: CallEventHandler(MenuStructure.MenuEvents.FilterSounder); break;
                case TELLERADeviceIcons.IconType.SounderWithBeacon: CallEventHandler(MenuStructure.MenuEvents.FilterSounderWithBeacon); break;
                case TELLERADeviceIcons.IconType.InformationSounderWithBeacon: CallEventHandler(MenuStructure.MenuEvents.FilterInfoSounderWithBeacon); break;
                case TELLERADeviceIcons.IconType.SingleInputInformationDevice: CallEventHandler(MenuStructure.MenuEvents.FilterInformationDevice); break;
            }
            button.Selected = false;
        }

        /// <summary>
        /// Re-evaluates the twelve mapped buttons each time the filter changes. A button is greyed
        /// out when IsVisibleType reports its slot type hidden, and restored otherwise. The loop
        /// stops at 11 because later buttons have no slot type, and GetSlotTypeFromButton would
        /// throw for them.
        /// </summary>
        private void DeviceFilterConstructor_DeviceFilterChanged()
        {
            int i;
            for (i = 0; i <= 11; i++)
            {
                if (!DeviceFilterConstructor.IsVisibleType(GetSlotTypeFromButton(GetButton(i))))
                    GetButton(i).GreyedOut = true;
                else
                    GetButton(i).GreyedOut = false;
            }
        }

        /// <summary>
        /// Re-raises each button's tooltip event, so the panel's owner receives help text through
        /// one subscription.
        /// </summary>
        public override event PassDownTooltipDelegate OnPassDownTooltipText;

        /// <summary>
        /// Forwards only when something is subscribed, and passes Lock through unchanged.
        /// </summary>
        private void MenuPanelLevel3AddDevices_OnPassDownHelp(string TheText, bool Lock)
        {
            if (OnPassDownTooltipText != null)
                OnPassDownTooltipText(TheText, Lock);
        }

        /// <summary>
        /// Clearing dragButton ends the press, so a later left-button drag that did not begin on a
        /// button cannot drag this one. The cast relies on the handler being attached only to
        /// buttons, as in the constructor.
        /// </summary>
        private void MenuPanelLevel3AddDevices_MouseUp(object sender, MouseEventArgs e)
        {
            dragButton = null;
            ((TELLERAButton)sender).Selected = false;
        }

        /// <summary>
        /// dragging is true only while DoDragDrop runs. dragButton holds the last pressed button,
        /// or null when no press is pending.
        /// </summary>
        bool dragging;
        private TELLERAButton dragButton;
        private BitmapImage dragIcon;

        /// <summary>
        /// Attached to the whole panel, so after a press on a button the drag starts as soon as the
        /// pointer moves anywhere over the panel with the left button still down.
        /// </summary>
        private void MenuPanelLevel3AddDevices_MouseMove(object sender, MouseEventArgs e)
        {
            if (dragButton != null && e.LeftButton == MouseButtonState.Pressed && !dragging)
            {
                // Set before DoDragDrop, so re-entering this handler while the drag is in progress
                // does nothing.
                dragging = true;
                // set up the special drag and drop, 
                TELLERADeviceIcons.IconType type = GetIconTypeFromButton(dragButton);
                dragIcon = TELLERADeviceIcons.GetIcon(type);
                DataObject data = new DataObject();
                // The data carries two named entries: a zero offset under "PosOffset" and the
                // dragged button's icon type, wrapped in NewDeviceDrag, under "DeviceType".
                data.SetData("PosOffset", new Point(0, 0));
                data.SetData("DeviceType", new NewDeviceDrag(type));
                // DoDragDrop blocks until the drop completes or is cancelled, so the flag and
                // dragButton are reset only after the drag is over. The Copy effect leaves the
                // source button in place.
                DragDrop.DoDragDrop(dragButton, data, DragDropEffects.Copy);
                dragging = false;
                dragButton = null;
            }
        }

        /// <summary>
        /// Records the pressed button for the move handler. Because sender is cast with as, a
        /// non-button sender leaves dragButton null and no drag can start.
        /// </summary>
        private void MenuPanelLevel3AddDevices_MouseDown(object sender, MouseEventArgs e)
        {
            dragButton = sender as TELLERAButton;
        }

        /// <summary>
        /// Holds the payload for the "DeviceType" drag entry, which is only the icon type taken
        /// from the dragged button.
        /// </summary>
        [Serializable]
        public class NewDeviceDrag
        {
            public NewDeviceDrag(TELLERADeviceIcons.IconType type)
            {
                IconType = type;
            }

            public TELLERADeviceIcons.IconType IconType;
        }
    }

}
