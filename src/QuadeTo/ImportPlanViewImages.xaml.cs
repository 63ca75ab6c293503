/*
 * A work-area page where the user picks a background plan image for each of four floors, names the
 * floors, and resets a floor's map scaling. SetConfiguration binds the four Image controls into
 * BGImageFrames and shows the stored images and names. It must run before any load or unload,
 * because both index that array and TheConfiguration. Each floor's load button calls LoadImage,
 * which checks the file, copies it into the project's Image Files folder, records its name in
 * PlanViewSettings and stores scale factors that fit it to the work area. The scale buttons open
 * the plan view on that floor, and touch release is turned into a mouse button up.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using static QuadeTo.MenuStructure;
using QuadeTo.Properties;
using SELTETIA;

namespace QuadeTo
{
    // ReSharper disable once PartialTypeWithSinglePart
    // ReSharper disable once RedundantExtendsListEntry
    public partial class ImportPlanViewImages : TELLERAWorkArea
    {
        // ReSharper disable once PartialTypeWithSinglePart
        // ReSharper disable once InconsistentNaming

        // ReSharper disable once NotAccessedField.Local
        private Configuration TheConfiguration;
        // ReSharper disable once NotAccessedField.Local
        private Project TheProject;

        // ReSharper disable once IdentifierTypo
        private readonly Image[] BGImageFrames = new Image[4];

        /// <summary>
        /// A public delegate that can hook to an external function in order
        /// to force the scaling of the map
        /// </summary>
        public delegate void UpdateScaleDelegate();

        // The map index on which we are currently operating
        private int MapOffset;

        /// <summary>
        /// Create a Plan View Map Images
        /// </summary>
        public ImportPlanViewImages()
        {
            // The named controls used below, such as the buttons, image frames and floor text
            // boxes, exist only after this call.
            InitializeComponent();

            // Configure back and forward buttons
            Back_Button.IconImage = new BitmapImage(
                new Uri("pack://application:,,,/Graphics\\Misc Icons\\back-arrow.png"));
            // Both navigation buttons get the same image, overlays and grey colour, and differ
            // only in their arrow icon.
            Back_Button.ButtonImage = TELLERAMenuItem.Img_Button1.GetImage();
            Back_Button.HoverOverlay.Source = TELLERAMenuItem.Img_Button1_overlay1.GetImage();
            Back_Button.Overlay1.Source = TELLERAMenuItem.Img_Button1_overlay1.GetImage();
            Back_Button.TextMode = false;
            Back_Button.Colour = GreyButtonColour; // Grey

            Forward_Button.IconImage = new BitmapImage(
                new Uri("pack://application:,,,/Graphics\\Misc Icons\\next-arrow.png"));
            Forward_Button.ButtonImage = TELLERAMenuItem.Img_Button1.GetImage();
            Forward_Button.HoverOverlay.Source = TELLERAMenuItem.Img_Button1_overlay1.GetImage();
            Forward_Button.Overlay1.Source = TELLERAMenuItem.Img_Button1_overlay1.GetImage();
            Forward_Button.TextMode = false;
            Forward_Button.Colour = GreyButtonColour; //Grey

        }

        /// <summary>
        /// Set a configuration for the import page
        /// </summary>
        /// <param name="RequiredProject">The project being edited</param>
        /// <param name="RequiredConfiguration">The configuration being edited</param>
        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            // The two stored references are shared by every handler in this page, and the
            // floor-name handlers do nothing until they are set.
            TheProject = RequiredProject;
            TheConfiguration = RequiredConfiguration;
            // The frames array is filled here rather than in the constructor, so LoadImage and
            // UnLoadImage would meet null entries if called before SetConfiguration.
            BGImageFrames[0] = ImageView1;
            BGImageFrames[1] = ImageView2;
            BGImageFrames[2] = ImageView3;
            BGImageFrames[3] = ImageView4;

            // Each floor loads on its own, so a missing or unreadable file for one floor is
            // swallowed and does not stop the other three.
            for (int i = 0; i < 4; i++)
                try
                {
                    BGImageFrames[i].Source =
                        new BitmapImage(new Uri(Form1.TheForm1.TheProj.TheConfig.FilePath + "\\Image Files\\" +
                                                TheConfiguration.PlanViewSettings.BackgroundImageNames[i]));
                }
                catch (Exception)
                {
                    // This doesn't matter as it will be null and just load a blank image
                }

            // Setting Text raises the TextChanged handlers, which by now see a non-null
            // configuration and write the same names straight back.
            FloorName1.Text = TheConfiguration.PlanViewSettings.FloorName[0];
            FloorName2.Text = TheConfiguration.PlanViewSettings.FloorName[1];
            FloorName3.Text = TheConfiguration.PlanViewSettings.FloorName[2];
            FloorName4.Text = TheConfiguration.PlanViewSettings.FloorName[3];
        }

        // Wrap text in supplied string to the desired length
        string WrapText(string mess, int maxlen)
        {
            // Words are split on single spaces only, so runs of spaces give empty words that still
            // add a space each.
            string[] bits = mess.Split(' ');
            string text = "";
            string tot = "";


            for (int i = 0; i < bits.Length; i++)
            {
                // A word joins the current line only while the combined length stays strictly
                // below maxlen; for example "a bb ccc" with maxlen 5 gives "a bb " then, since 5 +
                // 3 is not below 5, a break and "ccc ".
                if (text.Length + bits[i].Length < maxlen)
                {
                    text += bits[i];
                    text += " ";
                }
                else
                {
                    // If the very first word is already too long, the empty current line is
                    // flushed, so the result starts with a newline.
                    tot += text;
                    tot += "\n";
                    text = bits[i] + " ";
                }

                // The last word's line has no later word to flush it, so it is appended here, with
                // its trailing space kept.
                if (bits.Length == (i + 1))
                    tot += text;
            }

            return tot;
        }

        /// <summary>
        /// Load an image for the plan view screen
        /// </summary>
        private void LoadImage(uint FloorOffset)
        {
            string TargetFilename = "";
            string ProjectFileName = "";

            using (System.Windows.Forms.OpenFileDialog thedlg = new System.Windows.Forms.OpenFileDialog())
            {
                thedlg.InitialDirectory = ".";
                thedlg.Filter =
                    "Bitmap files (*.bmp)|*.bmp|PNG files (*.png)|*.png|JPEG files (*.jpg)|*.jpg|TIFF files (*.tif)|*.tif|WMP files (*.wmp)|*.wmp|All Files (*.*)|*.*";
                // FilterIndex is one-based, so 6 selects the final "All Files" entry of the filter
                // string above.
                thedlg.FilterIndex = 6;
                thedlg.RestoreDirectory = true;
                // Cancelling the dialog leaves the configuration and the displayed image
                // unchanged.
                if (thedlg.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;
                string ext = System.IO.Path.GetExtension(thedlg.FileName).ToLower();
                string fname = System.IO.Path.GetFileName(thedlg.FileName);
                // The lower-cased extension, such as ".png", is looked up as a substring of the
                // filter string, so only the listed types are accepted.
                if (!thedlg.Filter.Contains(ext))
                {
                    // ReSharper disable once ObjectCreationAsStatement
                    new ModalDialog(ext.ToUpper() + " " + Properties.Resources.ImportPlanImages_InvalidFilename, Properties.Resources.ImportPlanImages_InvalidFile);
                    return;
                }

                BitmapImage TheBitmap;
                try
                {
                    //Read Bitmap off disk and make an image - ref. Image control
                    Image ThisImage = new Image();
                    ThisImage.UseLayoutRounding = true;
                    ThisImage.SnapsToDevicePixels = true;
                    TheBitmap = new BitmapImage();
                    TheBitmap.BeginInit();
                    TheBitmap.CacheOption = BitmapCacheOption.OnLoad; //gets round a WPF image locking bug
                    TheBitmap.CreateOptions = BitmapCreateOptions.None;
                    TheBitmap.UriSource = new Uri(thedlg.FileName);
                    TheBitmap.EndInit();
                }
                catch (Exception excep)
                {
                    // ReSharper disable once ObjectCreationAsStatement
                    new ModalDialog(Properties.Resources.ImportPlanImages_FileError + excep.Message,
                        Properties.Resources.ErrorMessage_000);
                    return;
                }

                // Sanity check - reject maps that are too large
                if ((TheBitmap.PixelHeight > 1000) || (TheBitmap.PixelWidth > 1500))
                {
                    // ReSharper disable once ObjectCreationAsStatement
                    new ModalDialog(Properties.Resources.ErrorMessage_MapTooLarge,
                        Properties.Resources.ErrorMessage_000);
                    // Images taller than 1000 pixels or wider than 1500 are rejected before
                    // anything is copied or recorded.
                    return;
                }

                try
                {
                    if (System.IO.Directory.Exists(Form1.TheForm1.TheProj.TheConfig.FilePath + "\\Image Files\\") ==
                        false)
                        System.IO.Directory.CreateDirectory(Form1.TheForm1.TheProj.TheConfig.FilePath +
                                                            "\\Image Files\\");
                    // The copy keeps the source's file name, so two different files with the same
                    // name share one slot in the folder.
                    TargetFilename = TheConfiguration.FilePath + "\\Image Files\\" + fname;
                    // When the chosen file is already the project copy, nothing is copied but the
                    // stored name, zoom and enabled flag are still set.
                    if (TargetFilename != thedlg.FileName)
                    {
                        // If the user declines to overwrite, the existing project file is kept,
                        // and the recorded name below then points at that older file.
                        if (System.IO.File.Exists(TargetFilename))
                        {
                            if (Form1.TheForm1.GetUserResponse(
                                    Properties.Resources.InfoMessage_002 + "|" +
                                    Properties.Resources.InfoMessage_004 + " "
                                    + TargetFilename + "||" + Properties.Resources.InfoMessage_003,
                                    Properties.Resources.InfoMessage_000, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                System.IO.File.Copy(thedlg.FileName, TargetFilename, true);
                        }
                        else
                            System.IO.File.Copy(thedlg.FileName, TargetFilename, false);
                    }

                    // Use the local filename to the img subdirectory no matter
                    // where the file was originally located
                    TheConfiguration.PlanViewSettings.BackgroundImageNames[FloorOffset] =
                        System.IO.Path.GetFileName(thedlg.FileName);
                    // The default image zoom is 1:1
                    TheConfiguration.PlanViewSettings.ZoomFactor[FloorOffset] = 1.0;
                    // The enabled flag applies to all floors at once, not to a single FloorOffset.
                    TheConfiguration.PlanViewSettings.BackgroundImageEnabled = true;
                    // A failed copy shows ErrorMessage_018 but does not return, so the reset and
                    // display steps below still run on whatever file is in the folder.
                    TheConfiguration.MarkAsUpdated();
                }
                catch (Exception)
                {
                    // ReSharper disable once ObjectCreationAsStatement
                    new ModalDialog(Properties.Resources.ErrorMessage_018,
                        Properties.Resources.ErrorMessage_000);
                }

                //...and start a whole new image
                TheConfiguration.PlanViewSettings.BackgroundSetting[FloorOffset].Reset();
                // The inner try logs any failure to open or decode the file, so the outer dialog
                // is reached only by errors while building the project path.
                try
                {
                    ProjectFileName = Form1.TheForm1.TheProj.TheConfig.FilePath + "\\Image Files\\" +
                                      TheConfiguration.PlanViewSettings.BackgroundImageNames[FloorOffset];

                    // The image is read from the project copy, not from the picked file, so what
                    // is shown matches what the configuration will load later.
                    try
                    {
                        // Display the image
                        using (System.IO.FileStream ms = System.IO.File.OpenRead(ProjectFileName))
                        {
                            BitmapImage bmp = new BitmapImage();
                            bmp.BeginInit();
                            // With OnLoad the whole image is decoded during EndInit, so the stream
                            // can be closed by the using block while the bitmap stays usable.
                            bmp.CacheOption = BitmapCacheOption.OnLoad;
                            bmp.CreateOptions = BitmapCreateOptions.None;
                            bmp.StreamSource = ms;
                            bmp.EndInit();
                            // A frozen bitmap cannot be changed afterwards and can be used outside
                            // the thread that created it.
                            bmp.Freeze();
                            BGImageFrames[FloorOffset].Source = bmp;

                            // Fit the image to the work area
                            double xscalefactor = (Form1.Workarea_Width - 0) / bmp.PixelWidth;
                            double yscalefactor = (Form1.Workarea_Height - 0) / bmp.PixelHeight;
                            double scalefactor = Math.Min(xscalefactor, yscalefactor);
                            double widthoffset = 0;
                            double heightoffset = 0;
                            // When the ratios are equal, the else branch runs and gives a height
                            // offset of zero.
                            if (xscalefactor > yscalefactor)
                                widthoffset = Math.Abs(Form1.Workarea_Width - bmp.PixelWidth * scalefactor) / 2;
                            else
                                heightoffset = Math.Abs(Form1.Workarea_Height - bmp.PixelHeight * scalefactor) / 2;
                            TheConfiguration.PlanViewSettings.BackgroundSetting[FloorOffset].SetFactors(
                                widthoffset, heightoffset,
                                scalefactor, scalefactor, bmp.PixelHeight, bmp.PixelWidth);
                            // The pan offsets and zoom go back to their defaults so the new image
                            // starts centred at the fitted scale.
                            TheConfiguration.PlanViewSettings.XOffset[FloorOffset] = 0;
                            TheConfiguration.PlanViewSettings.YOffset[FloorOffset] = 0;
                            TheConfiguration.PlanViewSettings.ZoomFactor[FloorOffset] = 1.0;
                            TheConfiguration.DirtyFlag = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Helpers.WriteErrorLog(ex);
                    }

                }
                catch (Exception e)
                {
                    // ReSharper disable once ObjectCreationAsStatement
                    new ModalDialog(
                        Properties.Resources.ErrorMessage_019 + "\n\r" + ProjectFileName + "\n\r" + Properties.Resources.Error_Text +
                        ": " + e.Message,
                        Properties.Resources.ErrorMessage_000);
                }
                return;
            }
        }

        // Unload the image
        private void UnLoadImage(uint FloorOffset)
        {
            // Failures here, including an empty frames array, are ignored. The copied file and
            // BackgroundImageEnabled are left as they were.
            try
            {
                BGImageFrames[FloorOffset].Source = null;
                // The identity scale, zero offsets and zero pixel size mark the floor as having no
                // fitted image.
                TheConfiguration.PlanViewSettings.BackgroundSetting[FloorOffset].SetFactors(0.0, 0.0, 1.0, 1.0, 0, 0);
                TheConfiguration.PlanViewSettings.BackgroundImageNames[FloorOffset] = null;
                TheConfiguration.DirtyFlag = true;
            }
            catch (Exception)
            {
                // ignored
            }
        }

        // Load floor one
        private void LoadFloor1_Click(object sender, RoutedEventArgs e)
        {
            // Floor buttons 1 to 4 map to the zero-based offsets 0 to 3 used by every per-floor
            // array.
            LoadImage(0);
        }

        // Load floor two
        private void LoadFloor2_Click(object sender, RoutedEventArgs e)
        {
            LoadImage(1);
        }

        // Load floor 3
        private void LoadFloor3_Click(object sender, RoutedEventArgs e)
        {
            LoadImage(2);
        }

        // Load floor 4
        private void LoadFloor4_Click(object sender, RoutedEventArgs e)
        {
            LoadImage(3);
        }

        #region Forward and back buttons
        /// <summary>
        /// GoForward and GoBack come from the TELLERAWorkArea base and move between pages of the
        /// sequence.
        /// </summary>
        private void Forward_Button_Click(object sender, MouseButtonEventArgs e)
        {
            GoForward();
        }

        private void Back_Button_Click(object sender, MouseButtonEventArgs e)
        {
            GoBack();
        }
        #endregion

        #region Floor textboxes
        private void FloorName1_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire during InitializeComponent, before SetConfiguration, when there
            // is no configuration to write to.
            if(TheConfiguration != null)
                TheConfiguration.PlanViewSettings.FloorName[0] = FloorName1.Text;
        }

        private void FloorName2_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TheConfiguration != null)
                TheConfiguration.PlanViewSettings.FloorName[1] = FloorName2.Text;
        }

        private void FloorName3_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TheConfiguration != null)
                TheConfiguration.PlanViewSettings.FloorName[2] = FloorName3.Text;
        }

        private void FloorName4_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TheConfiguration != null)
                TheConfiguration.PlanViewSettings.FloorName[3] = FloorName4.Text;
        }
        #endregion

        // Set scaling and position of view to default
        private void ScaleMap_Click(object sender, RoutedEventArgs e) 
        {
            // Only Button senders are handled. A button whose name matches no case leaves
            // MapOffset at the floor used last time.
            if (sender.GetType() == typeof(Button))
            {
                // Get the supplied control and alter the relevant map
                // index accordingly to work on the correct floor map
                switch ((sender as Button).Name)
                {
                    case "ScaleMap1":
                        MapOffset = 0;
                        break;

                    case "ScaleMap2":
                        MapOffset = 1;
                        break;

                    case "ScaleMap3":
                        MapOffset = 2;
                        break;

                    case "ScaleMap4":
                        MapOffset = 3;
                        break;
                }

                // Check an image is loaded
                if (!string.IsNullOrEmpty(TheConfiguration.PlanViewSettings.BackgroundImageNames[MapOffset]))
                {
                    // Close any map view
                    TheConfiguration.ViewSettings.ShowPathEstimate = false;
                    // Together with the line above, this turns off every other map overlay and the
                    // system configuration mode before the plan view is shown.
                    TheConfiguration.ViewSettings.ShowSignalMonitor = false;
                    TheConfiguration.ViewSettings.ShowStatusMonitor = false;
                    TheConfiguration.ViewSettings.SystemConfigEnabled = false;

                    // Set the flag to re-scale
                    TheConfiguration.PlanViewSettings.SetScaleFactor = true;

                    // Ensure that the plan view is open
                    TELLERAPlanViewNew.SelectedFloor = MapOffset;
                    // An open plan view is reused. Otherwise a new one is built on the same
                    // PlanViewSettings and given the project and configuration.
                    if (TheConfiguration.CurrentView.GetType() != typeof(TELLERAPlanViewNew))
                    {
                        // Open the plan view and rescale
                        Form1.TheForm1.EnableView(new TELLERAPlanViewNew(TheConfiguration.PlanViewSettings));
                        // The SetScaleFactor flag is set before RedoBackground, so the redraw uses
                        // default scaling for the chosen floor.
                        TheConfiguration.CurrentView.SetConfiguration(TheProject, TheConfiguration);
                    }

                    // Scale the image
                    TheConfiguration.PlanViewSettings.RedoBackground();
                }
            }
        }

        // Unload floor image 1
        private void UnLoadFloor1_Click(object sender, RoutedEventArgs e)
        {
            UnLoadImage(0);
        }

        // Unload floor image 2
        private void UnLoadFloor2_Click(object sender, RoutedEventArgs e)
        {
            UnLoadImage(1);
        }

        // Unload floor image 3
        private void UnLoadFloor3_Click(object sender, RoutedEventArgs e)
        {
            UnLoadImage(2);
        }

        // Unload floor image 4
        private void UnLoadFloor4_Click(object sender, RoutedEventArgs e)
        {
            UnLoadImage(3);
        }
        // This allows Click events to do the drag rather than the image
        protected override void OnTouchDown(TouchEventArgs e)
        {
            (e.Source as FrameworkElement).CaptureTouch(e.TouchDevice);
            // Marking the event handled stops the touch from going on to the image beneath, so
            // Click handling gets the interaction.
            e.Handled = true;
        }

        // Used in touch mode to transform touches into Mouse_Up events
        // Touch only (capture limits to TouchDevice)
        protected override void OnTouchUp(TouchEventArgs e)
        {
            // Touches whose source is not a FrameworkElement are left unhandled and do not reach
            // the base handler.
            FrameworkElement elt = e.Source as FrameworkElement;
            if (elt == null)
                return;
            TouchPoint p = e.GetTouchPoint(elt);
            // The bounds are in the element's own coordinates, so a release counts as a click only
            // when the finger lifts inside the element.
            Rect r = new Rect(new Point(0.0, 0.0), elt.RenderSize);
            if (r.Contains(p.Position))
            {
                OnMouseLeftButtonUp(null);
            }
            // This releases the capture taken in OnTouchDown, whether or not the release counted
            // as a click.
            elt.ReleaseTouchCapture(e.TouchDevice);
            e.Handled = true;
            base.OnTouchUp(e);
        }
    }
}
