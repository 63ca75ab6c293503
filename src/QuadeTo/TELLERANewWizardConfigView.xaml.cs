/*
 * Runs the first wizard page, where the user picks a software package and writes panel notes.
 * SetConfiguration resets the configuration, shows only the package rows the SKU manager reports
 * as valid, and loads the description. Choosing CIE and pressing Next configures the pack and
 * opens the CIE editor in wizard mode. That editor's forward event opens the device selector. From
 * the selector, back returns to the CIE editor, and forward leaves wizard mode and opens the first
 * device editor, or the matrix view if there are no devices. The shared editor menu buttons are
 * bound in the constructor and unbound by the handlers that leave the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for TELLERANewWizardConfigView.xaml
    /// </summary>
    public partial class TELLERANewWizardConfigView : TELLERAWorkArea
    {
        /// <summary>
        /// Both are set by SetConfiguration and are read by every later step of the wizard chain.
        /// </summary>
        private Project TheProject;
        private Configuration TheConfig;
        /// <summary>
        /// These names are passed to each ViewEditCIE2 this page creates. The constructor assigns
        /// them the same values the initializers already gave.
        /// </summary>
        string FromPageName = Properties.Resources.Page_PackageSelection;
        string ToPageName = Properties.Resources.Page_DeviceWizard;

        /// <summary>
        /// Holds the open device selector so that either of its handlers can unsubscribe and
        /// dispose it; it is null when no selector is open.
        /// </summary>
        ConfigWizardDeviceSelectorNew DevicesForm;

        public TELLERANewWizardConfigView()
        {
            InitializeComponent();

            //Name the page.
            TitleBlock.Text = Properties.Resources.ConfigurationWizard_Title;
            Pack1_Text.Text = Properties.Resources.Package1_Name;
            Pack2_Text.Text = Properties.Resources.Package2_Name;
            Pack3_Text.Text = Properties.Resources.Package3_Name;
            ConfigDescription.Header = Properties.Resources.ConfigurationWizard_PanelNotes;
            SoftwarePackage.Header = Properties.Resources.ConfigurationWizard_SoftwarePackage;

            FromPageName = Properties.Resources.Page_PackageSelection;
            ToPageName = Properties.Resources.Page_DeviceWizard;

            // The editor menu is shared by all pages. These handlers stay attached until the
            // matching click handler removes them; the panel editor's prior/home/next go first.
            Form1.TheForm1.ShowHideEditMenu(Visibility.Visible);
            Form1.TheForm1.ClearAllGotos();

            Form1.TheForm1.EditorMenu.PriorButton.text = Properties.Resources.SubMenuItem_NewConfiguration;
            Form1.TheForm1.EditorMenu.PriorButton.HelpText = Properties.Resources.SubMenuItem_NewConfiguration;
            // Bound with += on a menu shared by all pages. BackButton_Click and the CIE branch of
            // NextButton_Click remove this binding before the page changes.
            Form1.TheForm1.EditorMenu.PriorButton.OnSingleClick += new TELLERAButton.MouseEventDelegate(BackButton_Click);
            Form1.TheForm1.EditorMenu.HomeButton.Visibility = Visibility.Hidden;
            Form1.TheForm1.EditorMenu.NextButton.text = Properties.Resources.Page_PanelGeneral;
            Form1.TheForm1.EditorMenu.NextButton.HelpText = Properties.Resources.Page_PanelGeneral;
            Form1.TheForm1.EditorMenu.NextButton.OnSingleClick += new TELLERAButton.MouseEventDelegate(NextButton_Click);
            Form1.TheForm1.EditorMenu.BackPageName.Text = Properties.Resources.SubMenuItem_NewConfiguration;
            Form1.TheForm1.EditorMenu.ForwardPageName.Text = Properties.Resources.Page_PanelGeneral;
        }
        

        //Initialise the wiazrd select from the list of available packackage SKUS
        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            TheProject = RequiredProject;
            TheConfig = RequiredConfiguration;

            // Only package SKUs that the SKU manager reports as valid get a visible row below.
            List<CaldaTia.SKU_NumberType> ValidPacks = Form1.TheSKUManager.GetValidPackageSKUNumber();

            //Resize the UI to only show the appropraite options

            Pack1_Selection.Height = new System.Windows.GridLength(0, GridUnitType.Star);
            // Every row is first collapsed to zero star height, and only rows for valid packs are
            // reopened. If both packages are valid, rows 1 and 2 get 50 star each and share the
            // space evenly. If only one is valid, that row takes all the star space. Rows 3 and 4
            // are never reopened by this loop.
            Pack2_Selection.Height = new System.Windows.GridLength(0, GridUnitType.Star);
            Pack3_Selection.Height = new System.Windows.GridLength(0, GridUnitType.Star);
            Pack4_Selection.Height = new System.Windows.GridLength(0, GridUnitType.Star);

            foreach (CaldaTia.SKU_NumberType sku_n in ValidPacks)
            {
                //Package 1 
                if (sku_n.SW_Pack == CaldaTia.SoftwarePackage.SW_Package1)
                {
                    Pack1_Selection.Height = new System.Windows.GridLength(50, GridUnitType.Star);
                }
                //Package 2
                if (sku_n.SW_Pack == CaldaTia.SoftwarePackage.SW_Package2)
                {
                    Pack2_Selection.Height = new System.Windows.GridLength(50, GridUnitType.Star);
                }
            }

            //Always have a configuraton ready if neeed.
            TheConfig.New(TheProject, true, "000000");
            ConfigDescTextBox.Text = TheConfig.ConfigurationDescription;
            // The handler is attached after Text is set, so loading the initial description does
            // not mark the configuration dirty.
            ConfigDescTextBox.TextChanged += ConfigDescTextBox_TextChanged;


            //Clear the selection check marks.
            Pack1.IsChecked = false;
            // All choices start unchecked, and CIE is re-checked only when the configuration's
            // selected pack type is already CIE.
            Pack2.IsChecked = false;
            CIE_Select.IsChecked = false;
            IZM_Select.IsChecked = false;
            VZM_Select.IsChecked = false;

            //If not changed, then the current value is CIE
            if (TheConfig.SelectedPackType == CaldaTia.SoftwarePackages.CIE)
            {
                CIE_Select.IsChecked = true;
            }
        }

        private void ConfigDescTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            //Store the configurationt description.
            TheConfig.ConfigurationDescription = ConfigDescTextBox.Text;
            // NextButton_Click reads this flag to decide whether to commit the description.
            TheConfig.DirtyFlag = true;
        }

        private void TELLERA_UI_Ident1_OnChange(string Ident)
        {
            // The ident goes straight to the configuration's CIE device, with no check here.
            TheConfig.GetCIEDevice().SetIdent(Ident);
        }

        /// <summary>
        /// Pop a page in the Navigation hitory stack.
        /// </summary>
        private void BackButton_Click(object sender, MouseButtonEventArgs e)
        {
            // Detach from the shared menu buttons before leaving, so this page no longer reacts
            // once another page uses them.
            Form1.TheForm1.EditorMenu.PriorButton.OnSingleClick -= this.BackButton_Click;
            Form1.TheForm1.EditorMenu.NextButton.OnSingleClick -= this.NextButton_Click;
            // GoBack runs only after both menu handlers are removed.
            GoBack();
        }

        private void NextButton_Click(object sender, MouseButtonEventArgs e)
        {
            int PackChoice = 0;
            // Checks run in order CIE, IZM, VZM, so CIE wins if several are checked; with none
            // checked, PackChoice stays 0.
            if (CIE_Select.IsChecked == true) PackChoice = 3;
            else if (IZM_Select.IsChecked == true) PackChoice = 4;
            else if (VZM_Select.IsChecked == true) PackChoice = 5;

            //Configure the appropriate  core units page settings.
            {
                //Case for the CIE package
                if ((PackChoice == 3))
                {
                    // Both shared menu handlers are removed before the page change. Without the
                    // CIE choice they stay, so Next and Back still work on this page.
                    Form1.TheForm1.EditorMenu.NextButton.OnSingleClick -= this.NextButton_Click;
                    Form1.TheForm1.EditorMenu.PriorButton.OnSingleClick -= this.BackButton_Click;
                    // The pack is configured before the editor is built, so ViewEditCIE2 receives
                    // the CIE device of the newly configured pack.
                    TheConfig.ConfigurePack(CaldaTia.SoftwarePackages.CIE);
                    GotoViewEditCIE1();
                }
            }

            //Store the configurationt description.
            if (TheConfig.DirtyFlag)
            {
                // Runs on every Next, whether or not the page changed, so a description typed here
                // is committed even when Next leaves the user on this page.
                TheConfig.SetConfigurationDescription(TheConfig.ConfigurationDescription);
            }
        }

        private void GotoViewEditCIE1()
        {
            //This is a special case for the wizard flow. 
            ToPageName = Properties.Resources.Page_DeviceWizard;
            // Switch on wizard mode to FORCE the forware to go to the device selector wizard mode

            TheConfig.IsWizardMode = true;
            // Wizard mode stays on until DevicesForm_OnPageForwardEvent clears it, so the CIE
            // editor's forward event leads to the device selector.
            TheConfig.ClearDeviceHomeView();
            ViewEditCIE2 CIEForm = new ViewEditCIE2(TheConfig, TheConfig.GetCIEDevice(), FromPageName, ToPageName);
            // The editor's forward event opens the device selector instead of moving on normally.
            CIEForm.OnPageForwardEvent += new ChangePageDelegate(TempViewEditCIE_OnPageForwardEvent);
            TheConfig.ViewAndEditCIE2(CIEForm);
        }

        //This only gets called when we want to go to the wizard
        void TempViewEditCIE_OnPageForwardEvent()
        {
            // -- go to the wizard page --
            DevicesForm = new ConfigWizardDeviceSelectorNew();
            // A new selector is created on each visit. It is shown through EnableView, unlike the
            // other views, which go through the configuration.
            DevicesForm.OnPageBackwardEvent += new ChangePageDelegate(DevicesForm_OnPageBackwardsEvent);
            DevicesForm.OnPageForwardEvent += new ChangePageDelegate(DevicesForm_OnPageForwardEvent);
            Form1.TheForm1.EnableView(DevicesForm);
        }

        void DevicesForm_OnPageBackwardsEvent()
        {
            // The null guard makes a second backward or forward event, after the selector is
            // already disposed, skip the cleanup.
            if (DevicesForm != null)
            {
                // Removing with a freshly built delegate works because delegates compare equal
                // when target and method match.
                DevicesForm.OnPageBackwardEvent -= new ChangePageDelegate(DevicesForm_OnPageBackwardsEvent);
                DevicesForm.OnPageForwardEvent -= new ChangePageDelegate(DevicesForm_OnPageForwardEvent);

                DevicesForm.Dispose(true);
                DevicesForm = null;
            }
            // GotoViewEditCIE2 neither clears the device home view nor changes wizard mode, so the
            // rebuilt CIE editor still forwards to a new selector.
            GotoViewEditCIE2();
            ToPageName = Properties.Resources.Page_DeviceWizard;
        }

        private void GotoViewEditCIE2()
        {
            ViewEditCIE2 CIEForm = new ViewEditCIE2(TheConfig, TheConfig.GetCIEDevice(), FromPageName, ToPageName);
            CIEForm.OnPageForwardEvent += new ChangePageDelegate(TempViewEditCIE_OnPageForwardEvent);
            TheConfig.ViewAndEditCIE2(CIEForm);
        }


        void DevicesForm_OnPageForwardEvent()
        {
            if (DevicesForm != null)
            {
                DevicesForm.OnPageBackwardEvent -= new ChangePageDelegate(DevicesForm_OnPageBackwardsEvent);
                DevicesForm.OnPageForwardEvent -= new ChangePageDelegate(DevicesForm_OnPageForwardEvent);
                DevicesForm.Dispose(true);
                DevicesForm = null;
            }
            //Mark the configuration as being in the programme flow, so the Device Select will show the non wizard options

            TheConfig.IsWizardMode = false;
            Form1.TheForm1.UpdateEditorMenuDisplay();

            //Got directly to the first device editor
            CaldaTia.TELLERABasicDevice newDevice;

            // Range extenders take priority over all other devices. Addresses 1 to 4 are tried in
            // order and the first one found is opened. If none is found at those addresses, the
            // method ends without changing the view.
            if (TheConfig.GetAllRangeExtenders().Count > 0)
            {
                for (int i = 1; i <= 4; i++)
                {
                    newDevice = TheConfig.GetRangeExtenderDeviceAtAddress(i);
                    if (newDevice != null)
                    {
                        TheConfig.ViewAndEditDevice(newDevice);
                        TheProject.MenuBarsVisible = true;
                        return;
                    }
                }
            }
            else
            {
                //First try fire devices
                if (TheConfig.NumberOfFireDevices > 0)
                {
                    newDevice = TheConfig.GetNextDevice(0, CaldaTia.FireInfoType.Fire);
                    if (newDevice != null)
                    {
                        TheConfig.ViewAndEditDevice(newDevice);
                        TheProject.MenuBarsVisible = true;
                        return;
                    }
                }
                //Next try info devices
                else if (TheConfig.NumberOfInfoDevices > 0)
                {
                    //Info devices
                    newDevice = TheConfig.GetNextDevice(0, CaldaTia.FireInfoType.Info);
                    if (newDevice != null)
                    {
                        TheConfig.ViewAndEditDevice(newDevice);
                        TheProject.MenuBarsVisible = true;
                        return;
                    }
                }
                else
                {
                    //If there are no devices then just show the matrix structure always.
                    TheConfig.RequestView(new TELLERAMatrixViewNew(TheConfig.MAXIMUM_CONFIG_INFO_DEVICES,
                                                             TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES,
                                                             TheConfig.MatrixViewSettings));
                    TheConfig.IsWizardMode = false;
                    Form1.TheForm1.SetTopLevel(MenuStructure.MenuLevelIndex.SystemConfiguration);
                    TheProject.MenuBarsVisible = true;
                    return;
                }
            }
        }


        void NewView_OnPageForwardEvent()
        {
            // Opens the matrix view using the configuration's maximum info and fire device counts
            // and its stored matrix settings.
            TheConfig.RequestView(new TELLERAMatrixViewNew(TheConfig.MAXIMUM_CONFIG_INFO_DEVICES,
                                                     TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES,
                                                     TheConfig.MatrixViewSettings));
        }

        //Empty definition, won't be used for this project.
        public override event MenuDelegate OnMenuEvent;

        private void Pack5_Checked(object sender, RoutedEventArgs e)
        {
            // Packs 4 and 5 have no help picture, so the image is cleared instead of showing the
            // previous package's picture.
            HelpImage.Source = null;
        }

        private void Pack4_Checked(object sender, RoutedEventArgs e)
        {
            HelpImage.Source = null;
        }

        private void Pack3_Checked(object sender, RoutedEventArgs e)
        {
            HelpImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\DeviceHelpImages/Pack 3.png"));
        }

        private void Pack2_Checked(object sender, RoutedEventArgs e)
        {
            HelpImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\DeviceHelpImages/Pack 2.png"));
        }

        private void Pack1_Checked(object sender, RoutedEventArgs e)
        {
            HelpImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\DeviceHelpImages/Pack 1.png"));
        }

        private void IZM_Select_Checked(object sender, RoutedEventArgs e)
        {
            HelpImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\DeviceHelpImages/IWZM_16.png"));
        }

        private void VZM_Select_Checked(object sender, RoutedEventArgs e)
        {
            HelpImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\DeviceHelpImages/VWZM_8.png"));
        }

        private void Pack1_Text_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking a label shows the same help picture as checking the matching option, so
            // help can be seen without changing the selection.
            HelpImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\DeviceHelpImages/Pack 1.png"));
        }

        private void Pack2_Text_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HelpImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\DeviceHelpImages/Pack 2.png"));
        }

        private void Pack3_Text_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HelpImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\DeviceHelpImages/Pack 3.png"));
        }

        private void IZM_Text_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HelpImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\DeviceHelpImages/IWZM_16.png"));
        }

        private void VZM_Text_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            HelpImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\DeviceHelpImages/VWZM_8.png"));
        }


    }
}
