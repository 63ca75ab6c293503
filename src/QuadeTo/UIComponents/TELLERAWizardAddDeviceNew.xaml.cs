/*
 * Shows one device type in a configuration wizard, with a count that plus and minus buttons
 * change. The constructor that takes an owner and an icon picks a background frame and a fire or
 * info category from the icon group, sets the header from the device description, and builds the
 * button images. Each click changes DeviceCount within a limit taken from the owning
 * ConfigWizardDeviceSelectorNew, or a fixed cap for range extenders. It then shows the count as
 * two digits and calls the owner's UpdateCounts. The click handlers call into _Parent, so they
 * need the owner constructor.
 */
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Input;
using System;
using QuadeTo.Properties;

namespace QuadeTo.UIComponents
{
    using static TELLERADeviceIcons;

    /// <summary>
    /// Interaction logic for TELLERAWizardAddDeviceNew.xaml
    /// </summary>
    public partial class TELLERAWizardAddDeviceNew : UserControl
    {
        /// <summary>
        /// Setting this does not refresh CountText. Only the click handlers rewrite the displayed
        /// count.
        /// </summary>
        public int DeviceCount
        {
            get { return _DeviceCount; }
            set { _DeviceCount = value; }
        }

        public IconType DeviceTypeIcon
        {
            get { return _DeviceTypeIcon; }
            set { _DeviceTypeIcon = value; }
        }

        /// <summary>
        /// Starts at 64. Each plus click overwrites it with the limit read for that click, so it is
        /// a snapshot and is never decremented here.
        /// </summary>
        public int RemainingCount
        {
            get { return _RemainingCount; }
            set { _RemainingCount = value; }
        }

        /// <summary>
        /// Stays CIE for any icon that no case of the constructor's switch lists.
        /// </summary>
        public CaldaTia.FireInfoType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        #region Private members

        private int _DeviceCount;
        private IconType _DeviceTypeIcon;
        private int _RemainingCount = 64;
        private CaldaTia.FireInfoType _Type = CaldaTia.FireInfoType.CIE;

        /// <summary>
        /// Assigned only by the owner constructor. The parameterless constructor leaves it null.
        /// </summary>
        private readonly ConfigWizardDeviceSelectorNew _Parent;

        /// <summary>
        /// Builds only the XAML tree. The background, header, buttons and click handlers are not
        /// set up, and no owner is stored.
        /// </summary>
        public TELLERAWizardAddDeviceNew()
        {
            InitializeComponent();
        }

        #endregion

        #region Public Members

        public TELLERAWizardAddDeviceNew(ConfigWizardDeviceSelectorNew owner, IconType DeviceIcon)
        {
            _Parent = owner;
            InitializeComponent();
            DeviceTypeIcon = DeviceIcon;

            // All three frames are loaded, but only one is used: red for fire devices and
            // detectors, black for information devices, green for the range extender.
            BitmapImage RedBack = new BitmapImage(new Uri("pack://application:,,,/Graphics\\ConfigWizframeFire" + ".png"));
            BitmapImage BlackBack = new BitmapImage(new Uri("pack://application:,,,/Graphics\\ConfigWizframeInfo" + ".png"));
            BitmapImage GreenBack = new BitmapImage(new Uri("pack://application:,,,/Graphics\\ConfigWizframeRE" + ".png"));

            // An icon matched by no case keeps the BackgroundImage from the XAML and leaves Type
            // at its default.
            switch (DeviceIcon)
            {
                case IconType.Callpoint:
                case IconType.Sounder:
                case IconType.SounderWithBeacon:
                case IconType.DualIOUnit:
                case IconType.RemoteIndicator:
                case IconType.SmartDoor:
                    {
                        BackgroundImage.Source = RedBack;
                        Type = CaldaTia.FireInfoType.Fire;
                    }
                    break;
                // Detectors share the red frame but get FireDetector. The plus handler also groups
                // them apart so it can check the detector budget.
                case IconType.DualDetector:
                case IconType.CombinedSounderDetector:
                case IconType.CombinedSounderDetectorBeacon:
                    {
                        BackgroundImage.Source = RedBack;
                        Type = CaldaTia.FireInfoType.FireDetector;
                    }
                    break;
                case IconType.InformationCallpoint:
                case IconType.SingleInputInformationDevice:
                case IconType.InformationSounderWithBeacon:
                case IconType.InfoDualIOUnit:
                    {
                        BackgroundImage.Source = BlackBack;
                        Type = CaldaTia.FireInfoType.Info;
                    }
                    break;
                case IconType.RangeExtender:
                    {
                        BackgroundImage.Source = GreenBack;
                        Type = CaldaTia.FireInfoType.CIE;
                    }
                    break;
            }

            BitmapImage ImageContent = GetIcon(DeviceIcon);
            DeviceImage.Source = ImageContent;
            // The text comes from a device built for this icon, and only its Description is kept.
            Header.Text = CreateDeviceFromIconType(DeviceIcon, false).Description;
            // Only InfoDualIOUnit has a resource text and a space put before its description.
            if (DeviceIcon == IconType.InfoDualIOUnit)
            {
                Header.Text = QuadeTo.Properties.Resources.InfoMessage_000 + " " + Header.Text;
            }
            ImageContent = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons\\minus.png"));
            MinusButton.IconImage = ImageContent;
            MinusButton.TextMode = false;
            // The normal and pressed images use grey, and the hover image uses blue. All three
            // draw the same button base, overlay and minus icon.
            MinusButton.ButtonImage = TELLERAButton.CreateImage(MenuStructure.GreyButtonColour, (MenuStructure.TELLERAMenuItem.Img_Button2.GetImage()), MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), ImageContent, default(System.Windows.Media.Color));
            MinusButton.HighLiteImage = TELLERAButton.CreateImage(MenuStructure.BlueButtonColour, (MenuStructure.TELLERAMenuItem.Img_Button2.GetImage()), MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), ImageContent, default(System.Windows.Media.Color));
            MinusButton.DepressedImage = TELLERAButton.CreateImage(MenuStructure.GreyButtonColour, (MenuStructure.TELLERAMenuItem.Img_Button2.GetImage()), MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), ImageContent, default(System.Windows.Media.Color));

            // A double click goes through the same handler as a single click, so each event steps
            // the count once.
            MinusButton.OnSingleClick += MinusButton_OnSingleClick;
            MinusButton.OnDoubleClick += MinusButton_OnSingleClick;

            ImageContent = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons\\plus.png"));
            PlusButton.IconImage = ImageContent;
            PlusButton.TextMode = false;
            PlusButton.ButtonImage = TELLERAButton.CreateImage(MenuStructure.GreyButtonColour, (MenuStructure.TELLERAMenuItem.Img_Button2.GetImage()), MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), ImageContent, default(System.Windows.Media.Color));
            PlusButton.HighLiteImage = TELLERAButton.CreateImage(MenuStructure.BlueButtonColour, (MenuStructure.TELLERAMenuItem.Img_Button2.GetImage()), MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), ImageContent, default(System.Windows.Media.Color));
            PlusButton.DepressedImage = TELLERAButton.CreateImage(MenuStructure.GreyButtonColour, (MenuStructure.TELLERAMenuItem.Img_Button2.GetImage()), MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), ImageContent, default(System.Windows.Media.Color));

            PlusButton.OnSingleClick += PlusButton_OnSingleClick;
            PlusButton.OnDoubleClick += PlusButton_OnSingleClick;
        }

        /// <summary>
        /// Stops at zero: a count of 1 becomes "00", and at 0 nothing changes. UpdateCounts still
        /// runs in both cases so the owner can refresh.
        /// </summary>
        private void MinusButton_OnSingleClick(object sender, MouseButtonEventArgs e)
        {
            if (DeviceCount > 0)
            {
                DeviceCount--;
                CountText.Content = DeviceCount.ToString("d2");
            }
            _Parent.UpdateCounts();
        }

        /// <summary>
        /// Each device group reads its own limit. When the limit is spent, the branch rewrites the
        /// current count, refreshes the owner and returns before the increment. For example, if the
        /// owner's RemainingDeviceCount is 0, a sounder stays at its count.
        /// </summary>
        private void PlusButton_OnSingleClick(object sender, MouseButtonEventArgs e)
        {
            switch (DeviceTypeIcon)
            {
                case IconType.RangeExtender:
                    // Range extenders use a fixed cap of 4 rather than a figure from the parent,
                    // so RemainingCount is 4 minus the current count (DeviceCount 3 gives 1). This
                    // branch returns early when nothing remains, so the count stays as it is.
                    RemainingCount = 4 - DeviceCount;
                    if (RemainingCount <= 0)
                    {
                        CountText.Content = DeviceCount.ToString("d2");
                        _Parent.UpdateCounts();
                        return;
                    }
                    break;
                case IconType.Callpoint:
                case IconType.Sounder:
                case IconType.SounderWithBeacon:
                case IconType.DualIOUnit:
                case IconType.RemoteIndicator:
                case IconType.SmartDoor:
                    RemainingCount = _Parent.RemainingDeviceCount;
                    if (RemainingCount <= 0)
                    {
                        CountText.Content = DeviceCount.ToString("d2");
                        _Parent.UpdateCounts();
                        return;
                    }
                    break;
                case IconType.DualDetector:
                case IconType.CombinedSounderDetector:
                case IconType.CombinedSounderDetectorBeacon:
                    // Detectors need both budgets to be positive. With RemainingDetectCount 5 but
                    // RemainingDeviceCount 0, the click is refused.
                    RemainingCount = _Parent.RemainingDetectCount;
                    if ((RemainingCount <= 0) || (_Parent.RemainingDeviceCount <= 0))
                    {
                        CountText.Content = DeviceCount.ToString("d2");
                        _Parent.UpdateCounts();
                        return;
                    }
                    break;
                case IconType.InformationCallpoint:
                case IconType.SingleInputInformationDevice:
                case IconType.InformationSounderWithBeacon:
                case IconType.InfoDualIOUnit:
                    RemainingCount = _Parent.RemainingDeviceCount;
                    if (RemainingCount <= 0)
                    {
                        CountText.Content = DeviceCount.ToString("d2");
                        _Parent.UpdateCounts();
                        return;
                    }
                    break;
                // Any other icon gets RemainingCount 32, but nothing checks it, so the count grows
                // with every click.
                default:
                    RemainingCount = 32;
                    break;
            }

            // "d2" pads to two digits, so 7 shows as "07". A count of 100 or more shows all its
            // digits.
            DeviceCount++;
            CountText.Content = DeviceCount.ToString("d2");
            _Parent.UpdateCounts();
        }

        #endregion
    }
}
