/*
 * Keeps the main window's menu buttons in step with the shared menu model in Program.TELLERAMenu,
 * and turns button clicks into menu events. UpdateMenuDisplay redraws one tier of that model, or
 * all of them, and a full redraw also fills the file, edit and screen menus. The click handlers
 * look up the clicked item in the arrays that the last full redraw stored in FileMenuItems,
 * EditMenuItems and ScreenMenuItems, then pass its ClickedEvent to ProcessEvent. Choosing a
 * top-level item stores the selection first, then picks the third-level panel, then redraws
 * everything, and only after that raises the item's own event. The pack-type mapping in
 * TheConfigtype and the Enabled flags written back into menu items carry state from one redraw
 * into the next.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CaldaTia;
using TalvoMex;
using Newtonsoft.Json;
using QuadeTo.UIComponents.WPF;
using System.ComponentModel;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for Form1.xaml
    /// </summary>
    public partial class Form1 : Window, IDisposable
    {
        /// <summary>
        /// The level argument picks the work: 0 redraws every tier plus the file, edit and screen
        /// menus, 1 to 3 redraw only that tier, and 4 only collapses the third-level and tabbed
        /// panels for the editor. Any other value only refreshes TheConfigtype.
        /// </summary>
        public void UpdateMenuDisplay(int level = 0)
        {
            // Matching is done on the enum's name string. Pack2, Pack3 and CIE map to CIE, and IZM
            // and VZM map to IZM. Any other name leaves TheConfigtype at its previous value. The
            // third-level pass reads this value to lock out zone disablement.
            switch (TheProject.TheConfig.SelectedPackType.ToString())
            {
                case "Pack2":
                case "Pack3":
                case "CIE":
                    TheConfigtype = DeviceTypeSettings.CIE;
                    break;
                case "IZM":
                case "VZM":
                    TheConfigtype = DeviceTypeSettings.IZM;
                    break;
                default:
                    break;
            }

            if ((level == 0) || (level == 1)) //Do top level menu
            {
                MenuStructure.TELLERAMenuItem[] TopLevelItems = Program.TELLERAMenu.Level1Items;
                // There are exactly eight top-level button slots. A slot with no menu item gets
                // empty text, no image and is made inactive, and items past the eighth are never
                // drawn.
                for (int i = 0; i < 8; i++)  //Update the top level buttons
                {
                    TELLERAButton TheButton = menuPanelLevel21.GetTopLevButton(i);
                    if (i < TopLevelItems.Length)
                    {
                        TheButton.text = TopLevelItems[i].Description;
                        TheButton.HelpText = TopLevelItems[i].Description;
                        // The handler is removed before it is added, so repeated redraws leave
                        // exactly one subscription per button instead of piling up duplicate calls
                        // to TheButton_OnPassDownHelp.
                        TheButton.OnPassDownTooltipText -= TheButton_OnPassDownHelp;
                        TheButton.OnPassDownTooltipText += TheButton_OnPassDownHelp;
                        // A button shows as selected only when it is the current level-1 index and
                        // its item is enabled, so a disabled current item is drawn unselected.
                        if ((i == (int)(Program.TELLERAMenu.Current_Level1)) && (TopLevelItems[i].Enabled == true))
                        {
                            TheButton.Selected = true;
                        }
                        else
                        {
                            TheButton.Selected = false;
                        }
                        // Text mode is used when the item has no icon image, so image-less items
                        // still show their description.
                        TheButton.TextMode = (TopLevelItems[i].Image == null);
                        TheButton.SelectedImage = TopLevelItems[i].TheSelectedButton;
                        TheButton.ButtonImage = TopLevelItems[i].TheButton;
                        TheButton.DepressedImage = TopLevelItems[i].TheDepressedButton;
                        TheButton.HighLiteImage = TopLevelItems[i].TheHighLiteButton;
                        TheButton.HighLitedSelectedImage = TopLevelItems[i].TheHighLitedSelectedButton;
                        TheButton.GreyedOutImage = TopLevelItems[i].TheGreyedOutButton;
                        TheButton.Colour = System.Windows.Media.Colors.Red;
                        TheButton.Icon.Source = TopLevelItems[i].Image;
                        TheButton.Active = true;
                    }
                    else
                    {
                        TheButton.text = "";
                        TheButton.ButtonImage = null;
                        TheButton.Active = false;
                    }
                }
            }
            if ((level == 0) || (level == 2))//Do 2nd level menu  - Configuration / Config / Tools etc
            {
                MenuStructure.TELLERAMenuItem[] SecondLevelItems = Program.TELLERAMenu.Level2Items;

                if ((SecondLevelItems.Length % 2) == 0)
                {
                    // Each pair of level-2 items fills one row, measured as the combined height of
                    // grid rows 13 and 14. Integer division drops the odd item, so the odd branch
                    // adds a whole extra row. For example, with row heights of 20 and 20, six
                    // items give (3 + 0.35) × 40 = 134, and seven items give (3 + 1.35) × 40 =
                    // 174, before the 10 added below.
                    menuPanelLevel21.GBMenuLevel2.Height = ((SecondLevelItems.Length / 2) + 0.35) * (menuPanelLevel21.MenuGrid.RowDefinitions[13].ActualHeight + menuPanelLevel21.MenuGrid.RowDefinitions[14].ActualHeight);
                }
                else
                {
                    menuPanelLevel21.GBMenuLevel2.Height = ((SecondLevelItems.Length / 2) + 1.35) * (menuPanelLevel21.MenuGrid.RowDefinitions[13].ActualHeight + menuPanelLevel21.MenuGrid.RowDefinitions[14].ActualHeight);
                }
                menuPanelLevel21.GBMenuLevel2.Height += 10;
                // The group header repeats the current top-level description, so Current_Level1
                // must index a valid level-1 item.
                menuPanelLevel21.GBMenuLevel2.Header = Program.TELLERAMenu.Level1Items[(int)Program.TELLERAMenu.Current_Level1].Description;
                // Font size drops one point for every 20 pixels of the group box's last laid-out
                // width: 260 or more gives 17, 230 gives 15, and anything below 180 gives 12.
                if (menuPanelLevel21.GBMenuLevel2.ActualWidth >= 260)
                {
                    menuPanelLevel21.GBMenuLevel2.FontSize = 17;
                }
                else if (menuPanelLevel21.GBMenuLevel2.ActualWidth >= 240)
                {
                    menuPanelLevel21.GBMenuLevel2.FontSize = 16;
                }
                else if (menuPanelLevel21.GBMenuLevel2.ActualWidth >= 220)
                {
                    menuPanelLevel21.GBMenuLevel2.FontSize = 15;
                }
                else if (menuPanelLevel21.GBMenuLevel2.ActualWidth >= 200)
                {
                    menuPanelLevel21.GBMenuLevel2.FontSize = 14;
                }
                else if (menuPanelLevel21.GBMenuLevel2.ActualWidth >= 180)
                {
                    menuPanelLevel21.GBMenuLevel2.FontSize = 13;
                }
                else
                {
                    menuPanelLevel21.GBMenuLevel2.FontSize = 12;
                }
                menuPanelLevel21.Level2ButtonsToShow(SecondLevelItems.Count());
                // Fourteen level-2 slots are visited. Slots beyond the item count are cleared and
                // collapsed.
                for (int i = 0; i < 14; i++)  //Update 2nd level buttons
                {
                    TELLERAButton TheButton = menuPanelLevel21.GetLevel2Button(i);
                    if (i < SecondLevelItems.Length)
                    {
                        // The connect item's Enabled flag is recomputed on every redraw and
                        // written back into the shared menu item. With exactly one serial
                        // candidate, it is disabled when a Serial stream already uses that
                        // candidate's port, or when a WebWayOneCommsPort stream is named "WWO
                        // Comms". It is enabled when there is no stream, or when the port differs.
                        // With zero candidates or with two or more, it is always disabled.
                        if (SecondLevelItems[i].ClickedEvent == MenuStructure.MenuEvents.ConnectCIE) //Greys out what is already connected
                        {
                            if (SerialCIEsList.Count() == 1)
                            {
                                CIECandidate theCIE = null;
                                if (TheProject.TheCommsStream != null)
                                {
                                    if (TheProject.TheCommsStream is Serial)
                                    {
                                        theCIE = SerialCIEsList[0];
                                        if (theCIE != null)
                                        {
                                            if (TheProject.TheCommsStream.PortName == theCIE.PortName)
                                            {
                                                SecondLevelItems[i].Enabled = false;
                                            }
                                            else
                                            {
                                                SecondLevelItems[i].Enabled = true;
                                            }
                                        }
                                    }
                                    else if (TheProject.TheCommsStream is WebWayOneCommsPort)
                                    {
                                        if (TheProject.TheCommsStream.PortName == "WWO Comms")
                                        {
                                            SecondLevelItems[i].Enabled = false;
                                        }
                                        else
                                        {
                                            SecondLevelItems[i].Enabled = true;
                                        }
                                    }
                                }
                                else if (SerialCIEsList.Count > 0)
                                {
                                    SecondLevelItems[i].Enabled = true;
                                }
                            }
                            else
                            {
                                SecondLevelItems[i].Enabled = false;
                            }
                        }

                        // The same selection rule as the top tier applies, against Current_Level2.
                        // Because it runs after the connect check, a connect item that was just
                        // disabled cannot appear selected.
                        if ((i == (int)(Program.TELLERAMenu.Current_Level2)) && (SecondLevelItems[i].Enabled == true))
                        {
                            TheButton.Selected = true;
                        }
                        else
                        {
                            TheButton.Selected = false;
                        }
                        TheButton.Active = true;
                        TheButton.TextMode = (SecondLevelItems[i].Image != null);
                        TheButton.text = SecondLevelItems[i].Description;
                        TheButton.HelpText = SecondLevelItems[i].Description;
                        TheButton.OnPassDownTooltipText -= TheButton_OnPassDownHelp;
                        TheButton.OnPassDownTooltipText += TheButton_OnPassDownHelp;
                        TheButton.TextMode = (SecondLevelItems[i].Image == null);
                        TheButton.SelectedImage = SecondLevelItems[i].TheSelectedButton;
                        TheButton.ButtonImage = SecondLevelItems[i].TheButton;
                        TheButton.DepressedImage = SecondLevelItems[i].TheDepressedButton;
                        TheButton.HighLiteImage = SecondLevelItems[i].TheHighLiteButton;
                        TheButton.HighLitedSelectedImage = SecondLevelItems[i].TheHighLitedSelectedButton;
                        TheButton.GreyedOutImage = SecondLevelItems[i].TheGreyedOutButton;
                        TheButton.IconImage = SecondLevelItems[i].Image;
                        // The greyed-out look follows the item's Enabled flag, including any value
                        // set by the connect check above.
                        TheButton.GreyedOut = !SecondLevelItems[i].Enabled;
                        TheButton.Colour = MenuStructure.CurrentBlueButtonColour;
                    }
                    else
                    {
                        // Unused level-2 slots are cleared, made inactive and collapsed so they
                        // take no space in the panel. The null check on the returned button guards
                        // this step.
                        if (TheButton != null)
                        {
                            TheButton.text = "";
                            TheButton.ButtonImage = null;
                            TheButton.Active = false;
                            TheButton.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            if ((level == 0) || (level == 3))//Do Level 3  - The items on the left area but only if they aren't empty
            {
                MenuStructure.TELLERAMenuItem[] ThirdLevelItems = Program.TELLERAMenu.Level3Items;
                // The panel is reset to zero width and collapsed before it is filled. Its width
                // then grows by one grid column per shown item, so three items in a 90-pixel
                // column give a width of 270.
                menuPanelLevel31.GBMenuLevel3.Width = 0;
                menuPanelLevel31.GBMenuLevel3.Visibility = Visibility.Collapsed;
                menuPanelLevel31.Visibility = Visibility.Collapsed;
                if (ThirdLevelItems != null)
                {

                    // When the level-3 list is empty, EnableCorrectLevel3Panel is called so the
                    // standard or tabbed panel choice still follows the current level-2 item.
                    if (!ThirdLevelItems.Any())
                    {
                        EnableCorrectLevel3Panel();
                    };
                    menuPanelLevel31.ButtonsToShow(ThirdLevelItems.Count());
                    // This pass visits nine slots, 0 to 8. Only slots that have an item are
                    // written here, and the count given to ButtonsToShow covers the rest.
                    for (int i = 0; i <= 8; i++)  //Update 3rd level buttons
                    {
                        TELLERAButton TheButton = menuPanelLevel31.GetLevel3Button(i);
                        if (i < ThirdLevelItems.Length)
                        {
                            // For IZM pack types the zone disablement item is forced off, on the
                            // button and in the shared menu item, so it stays greyed until some
                            // other code enables it again.
                            if ((ThirdLevelItems[i].ClickedEvent == MenuStructure.MenuEvents.ZoneDisablement) && (TheConfigtype == DeviceTypeSettings.IZM))
                            {
                                TheButton.IsEnabled = false;
                                ThirdLevelItems[i].Enabled = false;
                            }
                            else
                            {
                                TheButton.IsEnabled = ThirdLevelItems[i].Enabled;
                            }

                            TheButton.Visible = true;
                            TheButton.Selected = false;
                            TheButton.text = ThirdLevelItems[i].Description;
                            TheButton.HelpText = ThirdLevelItems[i].Description;
                            TheButton.OnPassDownTooltipText -= TheButton_OnPassDownHelp;
                            TheButton.OnPassDownTooltipText += TheButton_OnPassDownHelp;

                            TheButton.IconImage = ThirdLevelItems[i].Image;
                            menuPanelLevel31.GBMenuLevel3.Width += menuPanelLevel31.MenuGrid.ColumnDefinitions[1].ActualWidth;
                            TheButton.ButtonImage = null;
                            TheButton.TextMode = (ThirdLevelItems[i].Image == null);
                            TheButton.GreyedOut = !ThirdLevelItems[i].Enabled;
                            TheButton.Colour = MenuStructure.CurrentBlueButtonColour;
                        }
                    }
                    // The panel is only shown once it reports its menu as loaded, and showing it
                    // hides the tabbed menu so the two never appear together.
                    if (menuPanelLevel31.IsMenuLoaded)
                    {
                        menuPanelLevel31.Visibility = Visibility.Visible;
                        menuPanelLevel31.GBMenuLevel3.Visibility = Visibility.Visible;
                        ShowHideTabbedMenu(Visibility.Collapsed);
                    }
                    else
                    {
                        menuPanelLevel31.Visibility = Visibility.Collapsed;
                        menuPanelLevel31.GBMenuLevel3.Visibility = Visibility.Collapsed;

                    }
                    ShowHideEditMenu(Visibility.Collapsed);
                    // The header names the current level-2 item, so Current_Level2 must be a valid
                    // index into Level2Items.
                    menuPanelLevel31.GBMenuLevel3.Header = Program.TELLERAMenu.Level2Items[(int)Program.TELLERAMenu.Current_Level2].Description;
                    // The size-changed handler is called directly with null arguments to re-run
                    // its layout for the new width and item count, without waiting for a real
                    // resize.
                    menuPanelLevel31.MenuPanelLevel3_SizeChanged(null, null);
                }
                else
                {
                    // When there is no level-3 list at all, every one of the nine slots is hidden,
                    // made inactive and cleared.
                    for (int i = 0; i <= 8; i++)  //Update 3rd level buttons
                    {
                        if (menuPanelLevel31.GetLevel3Button(i) != null)
                        {
                            menuPanelLevel31.GetLevel3Button(i).Visible = false;
                            menuPanelLevel31.GetLevel3Button(i).Visibility = Visibility.Collapsed;
                            menuPanelLevel31.GetLevel3Button(i).Active = false;
                            menuPanelLevel31.GetLevel3Button(i).text = "";
                            menuPanelLevel31.GetLevel3Button(i).ButtonImage = null;
                        }
                    }
                }
            }
            // Opening the editor hides the level-3 and tabbed panels and clears IsMenuLoaded.
            // Later level-3 redraws then keep the panel hidden until that flag is set again.
            if (level == 4)  //If the editor window is showing
            {
                menuPanelLevel31.Visibility = Visibility.Collapsed;
                menuPanelLevel31.GBMenuLevel3.Visibility = Visibility.Collapsed;
                menuPanelLevel31.IsMenuLoaded = false;
                TabbedMenu.Visibility = Visibility.Collapsed;

            }

            if (level == 0)
            {
                // The array is stored in a field so that MainPageFileMenu_FileMenuSelect indexes
                // the same items that were drawn.
                FileMenuItems = Program.TELLERAMenu.FileMenuItems;
                // The file menu is only visible when both the top-level menu and the page file
                // menu flags are set. Otherwise it is hidden and the edit menu is collapsed with
                // it.
                if ((ShowTopLevelMenu) && (ShowPageFileMenu))
                {
                    MainPageFileMenu.Visibility = Visibility.Visible;
                }
                else
                {
                    MainPageFileMenu.Visibility = Visibility.Hidden;
                    ShowHideEditMenu(Visibility.Collapsed);
                }
                if (FileMenuItems != null)
                {
                    for (int i = 0; i < FileMenuItems.Length; i++)  //Update the File menu buttons
                    {
                        TELLERAButton2 TheButton = MainPageFileMenu.GetButton(i);
                        if (i < FileMenuItems.Length)
                        {
                            TheButton.Visible = true;
                            TheButton.Selected = false;
                            TheButton.text = FileMenuItems[i].Description;
                            TheButton.HelpText = FileMenuItems[i].Description;
                            TheButton.InvertIconImage = FileMenuItems[i].Image;
                            TheButton.ButtonImage = null;
                            TheButton.TextMode = (FileMenuItems[i].Image == null);
                            TheButton.GreyedOut = !FileMenuItems[i].Enabled;
                            TheButton.Colour = MenuStructure.LightGreyButtonColour;
                        }
                        else
                        {
                            TheButton.Visible = false;
                            TheButton.text = "";
                            TheButton.ButtonImage = null;
                        }
                    }
                }
                // The edit menu is refreshed on every full redraw, whether or not it is currently
                // shown.
                UpdateEditorMenuDisplay();
                // The startup view gets its own initial screen menu and hides the connection
                // status. Every other view uses the normal screen menu and shows the status.
                if (TheCurrentView is TELLERAStartupView)
                {
                    ScreenMenuItems = Program.TELLERAMenu.InitialScreenMenuItems;
                    ConnectionController.ConnectionStatus.Visibility = Visibility.Hidden;
                }
                else
                {
                    ScreenMenuItems = Program.TELLERAMenu.ScreenMenuItems;
                    ConnectionController.ConnectionStatus.Visibility = Visibility.Visible;
                }

                // ScreenMenuItems is always assigned just above and its Length is read here, so
                // both menu arrays must be non-null.
                for (int i = 0; i < ScreenMenuItems.Length; i++)  //Update the screen menu buttons
                {
                    TELLERAButton2 TheButton = MainPageScreenMenu.GetButton(i);
                    if (i < ScreenMenuItems.Length)
                    {
                        TheButton.Visible = true;
                        TheButton.Selected = false;
                        TheButton.text = ScreenMenuItems[i].Description;
                        TheButton.HelpText = ScreenMenuItems[i].Description;
                        TheButton.OnPassDownTooltipText -= TheButton_OnPassDownHelp;
                        TheButton.OnPassDownTooltipText += TheButton_OnPassDownHelp;
                        TheButton.InvertIconImage = ScreenMenuItems[i].Image;
                        TheButton.BlueIconImage = ScreenMenuItems[i].Image;
                        TheButton.TextMode = (ScreenMenuItems[i].Image == null);
                        TheButton.GreyedOut = !ScreenMenuItems[i].Enabled;
                        // Disabled screen items are both greyed and made non-clickable, unlike the
                        // file menu, which only greys.
                        TheButton.IsEnabled = ScreenMenuItems[i].Enabled;
                    }
                    else
                    {
                        TheButton.Visible = false;
                        TheButton.text = "";
                        TheButton.ButtonImage = null;
                    }
                }
                if (ShowTopLevelMenu)
                {
                    // The current view's runtime type decides which view button is highlighted, so
                    // TheCurrentView must be set before a full redraw.
                    Type currentView = TheCurrentView.GetType();

                    MainPageScreenMenu.Visibility = Visibility.Visible;
                    if (ScreenMenuItems != null)
                    {
                        for (int i = 0; i < ScreenMenuItems.Length; i++)  //Update the screen menu buttons
                        {
                            TELLERAButton2 TheButton = MainPageScreenMenu.GetButton(i);

                            TheButton.Visibility = Visibility.Visible;
                            TheButton.Selected = false;

                            // Force the Menu Buttons to Match the Current View
                            switch (ScreenMenuItems[i].ClickedEvent)
                            {
                                // The smoke range and notifications buttons are never highlighted,
                                // because they do not stand for a main view.
                                case MenuStructure.MenuEvents.ShowSmokeRange:
                                case MenuStructure.MenuEvents.ShowNotifications:
                                    break;

                                case MenuStructure.MenuEvents.ShowMatrixView:
                                    // The view type comparison is exact, so a subclass of a view
                                    // type would not highlight its button.
                                    if (currentView == typeof(TELLERAMatrixViewNew))
                                    {
                                        TheButton.Selected = true;
                                    }
                                    break;

                                case MenuStructure.MenuEvents.ShowPlanView:
                                    if (currentView == typeof(TELLERAPlanViewNew))
                                    {
                                        TheButton.Selected = true;
                                    }
                                    break;

                                case MenuStructure.MenuEvents.ShowTreeView:
                                    if (currentView == typeof(TELLERAConfigTree))
                                    {
                                        TheButton.Selected = true;
                                    }
                                    break;

                                case MenuStructure.MenuEvents.ShowGridView:
                                    if (currentView == typeof(DeviceEditControl))
                                    {
                                        TheButton.Selected = true;
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                }
                else
                {
                    // Hidden, rather than Collapsed, keeps the screen menu's layout space while
                    // none of its buttons show.
                    MainPageScreenMenu.Visibility = Visibility.Hidden;
                    if (ScreenMenuItems != null)
                    {
                        for (int i = 0; i < ScreenMenuItems.Length; i++)  //Update the screen menu buttons
                        {
                            TELLERAButton2 TheButton = MainPageScreenMenu.GetButton(i);
                            TheButton.Visibility = Visibility.Hidden;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the edit menu from Program.TELLERAMenu.EditMenuItems and keeps that array for
        /// EditorMenu_EditMenuSelect. Buttons stay clickable and only look greyed when an item is
        /// disabled. Colours depend on position: slots 0 and 2 are blue, slot 1 is red, and any
        /// later slot keeps its existing colour.
        /// </summary>
        public void UpdateEditorMenuDisplay()
        {
            EditMenuItems = Program.TELLERAMenu.EditMenuItems;
            for (int i = 0; i < EditMenuItems.Length; i++)  //Update the edit menu buttons
            {
                TELLERAButton TheButton = EditorMenu.GetButton(i);
                if (i < EditMenuItems.Length)
                {
                    TheButton.Visible = true;
                    TheButton.Selected = false;
                    TheButton.text = EditMenuItems[i].Description;
                    TheButton.HelpText = EditMenuItems[i].Description;
                    TheButton.OnPassDownTooltipText -= TheButton_OnPassDownHelp;
                    TheButton.OnPassDownTooltipText += TheButton_OnPassDownHelp;
                    TheButton.IconImage = EditMenuItems[i].Image;
                    TheButton.IsEnabled = true;
                    TheButton.TextMode = (EditMenuItems[i].Image == null);
                    TheButton.GreyedOut = !EditMenuItems[i].Enabled;
                    switch (i)
                    {
                        case 0:
                            TheButton.Colour = MenuStructure.CurrentBlueButtonColour;
                            break;
                        case 1:
                            TheButton.Colour = MenuStructure.RedButtonColour;
                            break;
                        case 2:
                            TheButton.Colour = MenuStructure.CurrentBlueButtonColour;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    TheButton.Visible = false;
                    TheButton.text = "";
                    TheButton.ButtonImage = null;
                }
            }
        }

        /// <summary>
        /// Returns the rounded-up pixel size of the text in the given control's font. Only an exact
        /// GroupBox or TextBox type is measured, because the switch compares full type names, so
        /// subclasses and other controls get 0 by 0. The candidate must be non-null since its
        /// Length is read.
        /// </summary>
        private Size MeasureString(string candidate, object sender)
        {
            // Empty input is replaced with fixed text so that the result still has a real line
            // height.
            if (candidate.Length == 0)
            {
                candidate = "Hello World";
            }
            switch (sender.GetType().ToString())
            {
                case "System.Windows.Controls.GroupBox":
                    GroupBox theGroup = (GroupBox)sender;
                    var formattedText = new FormattedText(
                        candidate,
                        System.Globalization.CultureInfo.CurrentUICulture,
                        System.Windows.FlowDirection.LeftToRight,
                        new Typeface(theGroup.FontFamily, theGroup.FontStyle, theGroup.FontWeight, theGroup.FontStretch),
                        theGroup.FontSize,
                        System.Windows.Media.Brushes.Black, // This brush does not matter since we use the geometry of the text. 
                        1.25) // A value of 1.0 is the WPF default.
                    {
                        Trimming = TextTrimming.None
                    };
                    // Both sizes are rounded up to whole pixels, so a measured width of 73.2
                    // becomes 74.
                    return new Size(Math.Ceiling(formattedText.Width), Math.Ceiling(formattedText.Height));
                case "System.Windows.Controls.TextBox":
                    TextBox theTextBox = (TextBox)sender;
                    var formattedText2 = new FormattedText(
                        candidate,
                        System.Globalization.CultureInfo.CurrentUICulture,
                        System.Windows.FlowDirection.LeftToRight,
                        new Typeface(theTextBox.FontFamily, theTextBox.FontStyle, theTextBox.FontWeight, theTextBox.FontStretch),
                        theTextBox.FontSize,
                        System.Windows.Media.Brushes.Black, // This brush does not matter since we use the geometry of the text. 
                        1.25) // A value of 1.0 is the WPF default.
                    {
                        Trimming = TextTrimming.None
                    };
                    return new Size(Math.Ceiling(formattedText2.Width), Math.Ceiling(formattedText2.Height));
                default:
                    return new Size(0, 0);
            }
        }

        /// <summary>
        /// Only the exact empty string hides the legend, and it leaves the old text in place. A
        /// null argument goes to the else branch and is assigned as the text.
        /// </summary>
        public void ShowLegendText(string theText)
        {
            if (theText == "")
            {
                LegendText.Visibility = Visibility.Hidden;
            }
            else
            {
                LegendText.Text = theText;
                LegendText.Visibility = Visibility.Visible;
            }
        }

        public void HideLegendText()
        {
            LegendText.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Only the upper bound is checked. The index maps to the FileMenuItems array stored by the
        /// last full redraw.
        /// </summary>
        private void MainPageFileMenu_FileMenuSelect(int Index)
        {
            if (Index < FileMenuItems.Count())
            {
                ProcessEvent(FileMenuItems[Index].ClickedEvent);
            }
        }
        private void EditorMenu_EditMenuSelect(int Index)
        {
            if (Index < EditMenuItems.Count())
            {
                ProcessEvent(EditMenuItems[Index].ClickedEvent);
            }
        }

        /// <summary>
        /// Uses ScreenMenuItems as set by the last full redraw, which is the startup list or the
        /// normal list depending on the view at that time.
        /// </summary>
        private void MainPageScreenMenu_ScreenMenuSelect(int Index)
        {
            if (Index < ScreenMenuItems.Count())
            {
                ProcessEvent(ScreenMenuItems[Index].ClickedEvent);
            }
        }

        /// <summary>
        /// Only locked help text is stored. Unlocked text from hovering buttons is ignored here.
        /// </summary>
        private void TheButton_OnPassDownHelp(string TheText, bool Lock)
        {
            if (Lock)
            {
                LockedHelpText = TheText;
            }
        }
        /// <summary>
        /// Public entry point that selects a top-level menu item as if its button had been clicked.
        /// </summary>
        public void SetTopLevel(MenuStructure.MenuLevelIndex index)
        {
            SelectTopLevelEvent(index);
        }
        /// <summary>
        /// The order matters: Current_Level1 is stored first because both EnableCorrectLevel3Panel
        /// and the full redraw read it. The item's event is raised last, after the menus are drawn,
        /// and it is skipped when the item only opens a submenu.
        /// </summary>
        private void SelectTopLevelEvent(MenuStructure.MenuLevelIndex Index)
        {
            Program.TELLERAMenu.Current_Level1 = Index;
            EnableCorrectLevel3Panel();
            UpdateMenuDisplay(0);
            if (Program.TELLERAMenu.Level1Items[(int)Index].ClickedEvent != MenuStructure.MenuEvents.ShowMenu)
            {
                ProcessEvent(Program.TELLERAMenu.Level1Items[(int)Index].ClickedEvent);
            }
        }

        /// <summary>
        /// Chooses the third-level panel from the MenuType of the current level-2 item. A panel
        /// other than menuPanelLevel31 is first detached from ProcessEvent and removed from
        /// TheGrid. That cast requires any such panel to derive from MenuPanelLevel3Base.
        /// </summary>
        private void EnableCorrectLevel3Panel()
        {
            menuPanelLevel31.Visibility = Visibility.Collapsed;
            menuPanelLevel31.GBMenuLevel3.Visibility = Visibility.Collapsed;
            if (Panel3Control != menuPanelLevel31)
            {
                ((MenuPanelLevel3Base)Panel3Control).EventHandler -= ProcessEvent;
                TheGrid.Children.Remove(Panel3Control);
            }
            // For the standard panel type, the standard panel is made current and shown only if
            // its menu is loaded. The edit and tabbed menus are collapsed.
            if (Program.TELLERAMenu.Level2Items[(int)Program.TELLERAMenu.Current_Level2].MenuType == typeof(MenuPanelLevel3Standard))
            {
                Panel3Control = StandardPanel3Control;
                if (menuPanelLevel31.IsMenuLoaded)
                {
                    menuPanelLevel31.Visibility = Visibility.Visible;
                    menuPanelLevel31.GBMenuLevel3.Visibility = Visibility.Visible;
                }
                else
                {
                    menuPanelLevel31.Visibility = Visibility.Collapsed;
                    menuPanelLevel31.GBMenuLevel3.Visibility = Visibility.Collapsed;
                }
                ShowHideEditMenu(Visibility.Collapsed);
                ShowHideTabbedMenu(Visibility.Collapsed);
            }
            else
            {
                StandardPanel3Control.Visibility = Visibility.Collapsed;
                TabbedMenu.LoadConfig(TheProject.TheConfig);
                // The tabbed menu fills the window width minus the side flash area and a 50-pixel
                // margin, so a 1600-pixel window with a 300-pixel flash area gives 1250.
                TabbedMenu.Width = this.ActualWidth - FrontScreenCityFlash.ActualWidth - 50;
                SetupTabbedMenu();
                // The tabbed menu is only shown while menu bars are enabled and the selection is
                // system configuration, then panel configuration. In every other case it is
                // configured but stays collapsed.
                if ((TheProject.MenuBarsVisible) &&
                    (Program.TELLERAMenu.Current_Level1 == MenuStructure.MenuLevelIndex.SystemConfiguration) &&
                    (Program.TELLERAMenu.Current_Level2 == MenuStructure.MenuLevelIndex.PanelConfiguration))
                {
                    ShowHideTabbedMenu(Visibility.Visible);
                }
                else
                {
                    ShowHideTabbedMenu(Visibility.Collapsed);
                }
            }
        }

        /// <summary>
        /// Rebuilds the seven tabs by fixed index, 0 to 6, from the static item lists in
        /// MenuStructure. Select, add-favourite and remove-favourite handlers are removed before
        /// being added, so repeated setups leave one subscription each.
        /// </summary>
        private void SetupTabbedMenu()
        {
            TabbedMenu.ClearMenus();
            TabbedMenu.SetupMenu(0, MenuStructure.AllFireDevicesMenuItems);
            TabbedMenu.SetupMenu(1, MenuStructure.CallPointMenuItems);
            TabbedMenu.SetupMenu(2, MenuStructure.DetectorMenuItems);
            TabbedMenu.SetupMenu(3, MenuStructure.AudioVisualMenuItems);
            TabbedMenu.SetupMenu(4, MenuStructure.IOMenuItems);
            TabbedMenu.SetupMenu(5, MenuStructure.InfoMenuItems);
            TabbedMenu.SetupMenu(6, MenuStructure.FavoriteMenuItems);
            TabbedMenu.TabbedMenuSelect -= TabbedMenu_TabbedMenuSelect;
            TabbedMenu.TabbedMenuSelect += TabbedMenu_TabbedMenuSelect;
            TabbedMenu.AddFavorite -= TabbedMenu_AddFavorite;
            TabbedMenu.AddFavorite += TabbedMenu_AddFavorite;
            TabbedMenu.RemoveFavorite -= TabbedMenu_RemoveFavorite;
            TabbedMenu.RemoveFavorite += TabbedMenu_RemoveFavorite;
        }
    }
}
