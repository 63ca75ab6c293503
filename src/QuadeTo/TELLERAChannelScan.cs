/*
 * Shows a live channel-scan chart on a WPF canvas and turns the scan results into a radio channel
 * assignment. The constructor draws the axes, labels and buttons. For each channel column it also
 * creates a ChannelScanBar with a red max line and a blue average line, kept in three parallel
 * lists indexed by zero-based channel offset. Confirming Start sends a ChannelScanAllPacket whose
 * reply handler updates every column on the dispatcher, ranks channels by average level and picks
 * spaced-out best channels. The handler re-sends the packet while the static Scanning flag stays
 * set. Stop, the clock timeout and Dispose clear that flag and close the comms port, and Assign
 * writes five picked channels into the configuration's CIE device.
 */
using QuadeTo.UIComponents.WPF;

using TalvoMex;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Path = System.Windows.Shapes.Path;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for TELLERAChannelScan.xaml
    /// </summary>
    public partial class TELLERAChannelScan : TELLERAWorkArea
    {
        /// <summary>
        /// Controls when the scan is actually running
        /// </summary>
        public static bool Scanning = false;

        /// <summary>
        /// Set only by SetConfiguration; AssignButton_Click and the message boxes use whichever
        /// configuration was last applied.
        /// </summary>
        private Configuration TheConfig;

        /// <summary>
        /// Link used to send scan packets and to close the port when scanning stops.
        /// </summary>
        private readonly ICommsStream _TheCommsStream;

        /// <summary>
        /// The current channel scan results
        /// </summary>
        public List<ChannelScanBar>
            Channels
        {
            // Index i holds the bar for channel i + 1, because bars are numbered from 1 in the
            // constructor.
            get { return _Channels; }
        }

        /// <summary>
        /// The channel scan max levels
        /// </summary>
        public List<ChannelScanMaxLine>
            ChannelMaxLine
        {
            // Parallel to Channels: index i is the max marker for the same column.
            get { return _ChannelMaxLine; }
        }

        /// <summary>
        /// The channel scan average levels
        /// </summary>
        public List<ChannelScanAvgLine>
            ChannelAvgLine
        {
            // Parallel to Channels: index i is the average marker for the same column.
            get { return _ChannelAvgLine; }
        }

        readonly List<ChannelScanBar>
            _Channels = new List<ChannelScanBar>();

        readonly List<ChannelScanMaxLine>
            _ChannelMaxLine = new List<ChannelScanMaxLine>();

        readonly List<ChannelScanAvgLine>
            _ChannelAvgLine = new List<ChannelScanAvgLine>();

        readonly System.Windows.Controls.Button
            StopButton;

        readonly System.Windows.Controls.Button
            StartButton;

        readonly System.Windows.Controls.Button
            AssignButton;

        /// <summary>
        /// Two picked channel offsets in the same half must differ by more than this; a difference
        /// of 3 or less makes SelectBestChannels skip the candidate.
        /// </summary>
        private const int MIN_CHANNEL_SEPARATION = 3;

        /// <summary>
        /// The padding values set the plot area inside the canvas, and the margins inset the drawn
        /// grid within that area.
        /// </summary>
        private const double
            XPaddingLeft = 40;
        private const double
            XMarginLeft = 20;
        private const double
            XMarginRight = 20;
        private const double
            XPaddingRight = 40;

        private const double
            YPaddingTop = 40;
        private const double
            YMarginTop = 20;
        private const double
            YMarginBottom = 20;
        private const double
            YPaddingBottom = 40;

        /// <summary>
        /// Length in pixels that the dB tick marks stick out past the left and right axes.
        /// </summary>
        private const double
            AxisProtrude = 2;

        /// <summary>
        /// Top of the dB scale; with MinimumRSSIValue it gives the 110 dB span held in MaxStrength.
        /// </summary>
        private const int
            MaximumRSSIValue = -20;

        /// <summary>
        /// Floor of the scale: bars and lines at or below this level are drawn with zero height,
        /// and every column starts here.
        /// </summary>
        private const int
            MinimumRSSIValue = -130;

        /// <summary>
        /// This level is 15 dB above the floor, the point where the bar colour ramp reaches full
        /// red and starts losing green.
        /// </summary>
        private const double
            YellowRSSILevel = -115;

        /// <summary>
        /// This level is 25 dB above the floor, the point where bar colour becomes pure red.
        /// </summary>
        private const double
            RedRSSILevel = -105;

        /// <summary>
        /// The plot width is divided by this to get one column per channel.
        /// </summary>
        private const int
            NumChannels = 32;

        /// <summary>
        /// Bars whose Channel is below this value (1 to 16) go to the low half in
        /// SelectBestChannels; the rest go to the high half.
        /// </summary>
        private const int
            FirstHighChannelNumber = 17;

        /// <summary>
        /// Number of 10 dB bands between -130 and -20; the horizontal grid loop draws one line per
        /// band edge.
        /// </summary>
        private const int
            YAxisSplits = 11;

        private const double
            MaxStrength = 110; // (-20) - (-130)

        /// <summary>
        /// Number of channels SelectBestChannels picks and AssignButton_Click writes, one per CIE
        /// radio slot 0 to 4.
        /// </summary>
        private const int
            RequiredNumOfBestChannels = 5;

        /// <summary>
        /// Zero-based channel offsets from the latest reply, sorted by ascending average level so
        /// the quietest channel comes first.
        /// </summary>
        private readonly List<int>
            BestChannels = new List<int>();

        /// <summary>
        /// Max-line markers of the picked channels in pick order, which alternates between halves;
        /// AssignButton_Click reads their GraphChannelEntry values.
        /// </summary>
        private List<ChannelScanMaxLine>
            SortedList;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="TheCommsStream">Comms link</param>
        public TELLERAChannelScan(ICommsStream TheCommsStream)
        {
            // Loads the XAML, which sets up the canvas; its Width and Height are read just below,
            // so this must run first.
            InitializeComponent();

            _TheCommsStream = TheCommsStream;

            GraphSettings Settings = new GraphSettings();

            Settings.GraphMinXPos = XPaddingLeft;
            // The right and bottom limits come from the canvas size, so the chart scales with the
            // XAML layout.
            Settings.GraphMaxXPos = TheViewCanvas.Width - XPaddingRight;
            Settings.GraphMinYPos = YPaddingTop;
            Settings.GraphMaxYPos = TheViewCanvas.Height - YPaddingBottom;

            // Subtracting both margins and the left padding from GraphMaxXPos leaves exactly the
            // drawn grid width. For example, a 1000-wide canvas gives GraphMaxXPos 960 and (960 -
            // 20 - 20 - 40) / 32 = 27.5 pixels per column, so columns run from x 60 to 940.
            Settings.XStepSize = (Settings.GraphMaxXPos - XMarginLeft - XMarginRight - XPaddingLeft) / NumChannels;
            // This leaves the drawn grid height split into 11 bands of 10 dB. For example, a
            // 600-high canvas gives GraphMaxYPos 560 and (560 - 80) / 11 ≈ 43.6 pixels per band,
            // spanning y 540 up to 60.
            Settings.YStepSize = (Settings.GraphMaxYPos - YMarginTop - YMarginBottom - XPaddingLeft) / YAxisSplits;

            // Font sizes follow the column width so the text scales with the canvas.
            TextBlock
                YAxisName = new TextBlock
                {
                    FontSize = Settings.XStepSize,
                    Text = Properties.Resources.ChanScan_Signal_dB
                };

            Canvas.SetLeft(YAxisName, 5);
            Canvas.SetTop( YAxisName, Settings.GraphMaxYPos);
            YAxisName.Width = Settings.GraphMaxYPos - Settings.GraphMinYPos;
            YAxisName.TextAlignment = TextAlignment.Center;
            // The label is rotated 270 degrees about its top-left corner, which sits at the bottom
            // of the plot. Its width, equal to the plot height, therefore runs upward along the
            // left edge and the text reads bottom to top.
            YAxisName.RenderTransform = new RotateTransform(270);

            TheViewCanvas.Children.Add( YAxisName);

            TextBlock
                TitleLegend = new TextBlock
                {
                    FontSize = Settings.XStepSize,
                    Text = Properties.Resources.ChanScan_Channel_Monitor
                };

            Canvas.SetLeft(TitleLegend, Settings.GraphMinXPos);
            Canvas.SetTop( TitleLegend, 5);
            TitleLegend.Width = Settings.GraphMaxXPos - Settings.GraphMinXPos;
            TitleLegend.TextAlignment = TextAlignment.Center;

            TheViewCanvas.Children.Add( TitleLegend);

            TextBlock
                XAxisName = new TextBlock
                {
                    FontSize = Settings.XStepSize,
                    Text = Properties.Resources.ChanScan_Channel
                };

            Canvas.SetLeft(XAxisName, Settings.GraphMinXPos);
            Canvas.SetTop( XAxisName, Settings.GraphMaxYPos + 10);
            XAxisName.Width = Settings.GraphMaxXPos - Settings.GraphMinXPos;
            XAxisName.TextAlignment = TextAlignment.Center;

            TheViewCanvas.Children.Add( XAxisName);

            StartButton = new System.Windows.Controls.Button
            {
                Width = 60,
                Content = Properties.Resources.ChanScan_Start
            };

            StartButton.Click += StartButton_Click;
            Canvas.SetLeft(StartButton, Settings.GraphMinXPos + 20);
            Canvas.SetTop(StartButton, Settings.GraphMaxYPos + 10);
            TheViewCanvas.Children.Add( StartButton);

            // Stop and Assign start disabled. Confirming a scan enables Stop, and Assign is
            // enabled only by a full averaging buffer or by the clock timeout.
            StopButton = new System.Windows.Controls.Button
            {
                Width = 60,
                IsEnabled = false,
                Content = Properties.Resources.ChanScan_Stop
            };

            StopButton.Click += StopButton_Click;
            Canvas.SetLeft(StopButton, Settings.GraphMinXPos + 100);
            Canvas.SetTop(StopButton, Settings.GraphMaxYPos + 10);
            TheViewCanvas.Children.Add( StopButton);

            AssignButton = new System.Windows.Controls.Button
            {
                Width = 60,
                IsEnabled = false,
                Content = Properties.Resources.ChanScan_Assign
            };

            AssignButton.Click += AssignButton_Click;
            Canvas.SetLeft(AssignButton, Settings.GraphMaxXPos - 80);
            Canvas.SetTop(AssignButton, Settings.GraphMaxYPos + 10);
            TheViewCanvas.Children.Add( AssignButton);

            // Grey vertical gridlines, one per column edge, drawn as a single Path after the loop.
            GeometryGroup
                lineGeometryGroup = new GeometryGroup();
            // Text of the channel labels, counting 01, 02 and so on.
            int
                LabelCount = 1;

            // Black baseline plus the short ticks under it.
            GeometryGroup VertLineGroup = new GeometryGroup();

            VertLineGroup.Children.Add(
                new LineGeometry(
                    new System.Windows.Point(Settings.GraphMinXPos + XMarginLeft, Settings.GraphMaxYPos - YMarginBottom),
                    new System.Windows.Point(Settings.GraphMaxXPos - XMarginRight, Settings.GraphMaxYPos - YMarginBottom)));

            // One-based channel number given to each bar and its two lines; their Left formula
            // subtracts 1 from it.
            int
                BarCount = 1;

            // Walks the column left edges from the left axis to the right axis in steps of
            // XStepSize, creating one channel's label, bar and two marker lines per step.
            for (double VerticalGridPosition = Settings.GraphMinXPos + XMarginLeft; VerticalGridPosition < Settings.GraphMaxXPos - XMarginRight; VerticalGridPosition += Settings.XStepSize)
            {
                // Tick from the bottom of the plot area up to the baseline at this column edge.
                VertLineGroup.Children.Add(
                    new LineGeometry(
                        new System.Windows.Point(VerticalGridPosition, Settings.GraphMaxYPos),
                        new System.Windows.Point(VerticalGridPosition, Settings.GraphMaxYPos - YMarginBottom)));

                // Gridline from the top of the grid down to the baseline.
                lineGeometryGroup.Children.Add(
                    new LineGeometry(
                        new System.Windows.Point(VerticalGridPosition, Settings.GraphMinYPos + YMarginTop),
                        new System.Windows.Point(VerticalGridPosition, Settings.GraphMaxYPos - YMarginBottom)));

                // Channel labels
                TextBlock
                    GridLabel = new TextBlock
                    {
                        FontSize = Settings.XStepSize / 2,
                        Text = LabelCount.ToString("D2"),
                        Height = Settings.XStepSize,
                        Width = 20,
                        TextAlignment = TextAlignment.Center
                    };

                LabelCount++;

                Canvas.SetLeft(GridLabel, VerticalGridPosition);
                Canvas.SetTop(GridLabel, Settings.GraphMaxYPos);
                // Rotated like the Y axis title, so the number reads upward from below the
                // baseline.
                GridLabel.RenderTransform = new RotateTransform(270);

                TheViewCanvas.Children.Add( GridLabel);

                ChannelScanBar TheBar = new ChannelScanBar(Settings, BarCount);

                TheBar.AvgCountEvent += ChannelBar_AvgCountEvent;

                // OneOfBestChannel reads and sets this label's background, so the label must be
                // attached before any selection runs.
                TheBar.AxisStepLabel = GridLabel;

                // Draws a zero-height bar and also stores -130 as the first sample in the bar's
                // averaging buffer.
                TheBar.SignalStrength = MinimumRSSIValue;

                _Channels.Add(TheBar);

                ChannelScanAvgLine ChannelAvgLine = new ChannelScanAvgLine(Settings, BarCount);
                // The post-increment runs after both lines are built, so the average line, the max
                // line and the bar share one channel number.
                ChannelScanMaxLine ChannelMaxLine = new ChannelScanMaxLine(Settings, BarCount++);

                // The implicit UIElement conversions let the wrapper objects be added to the
                // canvas directly.
                TheViewCanvas.Children.Add( ChannelAvgLine);
                TheViewCanvas.Children.Add( ChannelMaxLine);

                ChannelMaxLine.SignalStrength = MinimumRSSIValue;
                ChannelAvgLine.SignalStrength = MinimumRSSIValue;

                // Adding to all three lists in the same iteration keeps their indexes aligned by
                // channel offset.
                _ChannelMaxLine.Add(ChannelMaxLine);
                _ChannelAvgLine.Add(ChannelAvgLine);

                TheViewCanvas.Children.Add( TheBar);
                // Its SignalStrength setter later resets this bar to z-index -100, below the grid
                // paths and the marker lines at 100.
                Panel.SetZIndex(TheBar, 100);
            }

            Path
                TheVertPath = new Path
                {
                    StrokeThickness = 1,
                    Stroke = Brushes.Black,
                    Data = VertLineGroup
                },
                TheHorizPath = new Path
                {
                    StrokeThickness = 1,
                    Stroke = Brushes.Gray,
                    Data = lineGeometryGroup
                };

            TheViewCanvas.Children.Add( TheVertPath);
            TheViewCanvas.Children.Add( TheHorizPath);

            GeometryGroup
                HorizLineGroup = new GeometryGroup();
            GeometryGroup
                HorizAxisGroup = new GeometryGroup();

            // Left and right vertical axes, running from the top of the grid down to the bottom of
            // the plot area.
            HorizAxisGroup.Children.Add(
                new LineGeometry(
                    new System.Windows.Point(Settings.GraphMinXPos + XMarginLeft, Settings.GraphMinYPos + YMarginTop),
                    new System.Windows.Point(Settings.GraphMinXPos + XMarginLeft, Settings.GraphMaxYPos)));

            HorizAxisGroup.Children.Add(
                new LineGeometry(
                    new System.Windows.Point(Settings.GraphMaxXPos - XMarginRight, Settings.GraphMinYPos + YMarginTop),
                    new System.Windows.Point(Settings.GraphMaxXPos - XMarginRight, Settings.GraphMaxYPos)));

            // Label text counts up from -130 in 10 dB steps, matching the bottom-to-top walk of
            // the loop below.
            LabelCount = MinimumRSSIValue;

            // Starts at the baseline and moves up one 10 dB band per pass; with the sizes above
            // this gives 12 lines, labelled -130 to -20.
            for (double HorizontalGridPosition = Settings.GraphMaxYPos - YMarginBottom; HorizontalGridPosition >= Settings.GraphMinYPos + YMarginTop; HorizontalGridPosition -= Settings.YStepSize)
            {
                // Tick sticking out AxisProtrude pixels left of the left axis.
                HorizAxisGroup.Children.Add(
                    new LineGeometry(
                        new System.Windows.Point(Settings.GraphMinXPos + XMarginLeft - AxisProtrude, HorizontalGridPosition),
                        new System.Windows.Point(Settings.GraphMinXPos + XMarginLeft, HorizontalGridPosition)));

                // Matching tick to the right of the right axis.
                HorizAxisGroup.Children.Add(
                    new LineGeometry(
                        new System.Windows.Point(Settings.GraphMaxXPos - XMarginRight, HorizontalGridPosition),
                        new System.Windows.Point(Settings.GraphMaxXPos + AxisProtrude - XMarginRight, HorizontalGridPosition)));

                HorizLineGroup.Children.Add(
                    new LineGeometry(
                        new System.Windows.Point(Settings.GraphMinXPos + XMarginLeft, HorizontalGridPosition),
                        new System.Windows.Point(Settings.GraphMaxXPos - XMarginRight, HorizontalGridPosition)));

                // Y axis labels
                TextBlock
                    GridLabelMin = new TextBlock
                    {
                        FontSize = Settings.XStepSize / 2,
                        Text = LabelCount.ToString("D2"),
                        Width = 20,
                        TextAlignment = TextAlignment.Center
                    };

                Canvas.SetLeft(GridLabelMin, Settings.GraphMinXPos);
                // Moves the label up by half its font size plus 2 so it sits centred on the
                // gridline.
                Canvas.SetTop(GridLabelMin, HorizontalGridPosition - (GridLabelMin.FontSize / 2) - 2);

                TheViewCanvas.Children.Add( GridLabelMin);

                // Y axis labels
                TextBlock
                    GridLabelMax = new TextBlock
                    {
                        FontSize = Settings.XStepSize / 2,
                        Text = LabelCount.ToString("D2"),
                        Width = 20,
                        TextAlignment = TextAlignment.Center
                    };

                // The increment comes after both labels are built, so the left and right labels of
                // a row show the same value.
                LabelCount += 10;

                Canvas.SetLeft(GridLabelMax, Settings.GraphMaxXPos - XMarginRight);
                Canvas.SetTop(GridLabelMax, HorizontalGridPosition - (GridLabelMax.FontSize / 2) - 2);

                TheViewCanvas.Children.Add( GridLabelMax);
            }

            Path
                TheVerticalAxis = new Path
                {
                    StrokeThickness = 1,
                    Stroke = Brushes.Black,
                    Data = HorizAxisGroup
                },

                TheHorizontalAxis = new Path
                {
                    StrokeThickness = 1,
                    Stroke = Brushes.Gray,
                    Data = HorizLineGroup
                };

            TheViewCanvas.Children.Add( TheVerticalAxis);
            TheViewCanvas.Children.Add( TheHorizontalAxis);
        }

        /// <summary>
        /// Any bar raises this for each sample it takes once its 3000-value buffer is full. That
        /// marks the averages as settled, turns the clock green and allows Assign.
        /// </summary>
        private void ChannelBar_AvgCountEvent()
        {
            TheClock.IsGreen = true;

            AssignButton.IsEnabled = true;
        }

        /// <summary>
        /// Picks the channels, stops any running scan, then writes the picks into CIE radio slots 0
        /// to 4. BestChannels must hold results, since SelectBestChannels reads its first entry.
        /// </summary>
        private void AssignButton_Click(object sender, RoutedEventArgs e)
        {
            SelectBestChannels();

            // When called from mb_OnClick, Scanning is already false, so this does nothing and no
            // second prompt appears.
            StopButton_Click(sender, e);

            TheConfig.GetCIEDevice().ChannelSelectMethod = (CaldaTia.ChannelSelect)CaldaTia.ChannelSelection.ChanScan;

            for (int
                CIEChannel = 0;
                CIEChannel < RequiredNumOfBestChannels;
                CIEChannel++)
            {
                // Slot i gets the one-based channel number of the i-th pick, so slots alternate
                // between the two halves of the band.
                TheConfig.GetCIEDevice().SetRadioChannel((uint)CIEChannel, (uint)SortedList[CIEChannel].GraphChannelEntry, CaldaTia.ChannelSelection.ChanScan);
            }

            new TELLERAMessageBox(TheConfig, Properties.Resources.ChanScan_Channels_assigned, Properties.Resources.ChanScan_Complete);
        }

        /// <summary>
        /// Start the scanning action
        /// </summary>
        /// <param name="sender">Who called the event</param>
        /// <param name="e">Information of the event</param>
        public void StartButton_Click(object sender, RoutedEventArgs e)
        {
            // Nothing starts here; the scan begins only in SBClick_OnClick, after the user
            // confirms the OK/Cancel warning.
            ModalDialog mb = new ModalDialog(Properties.Resources.ChanScan_StartWarning, ModalDialog.MessageBoxButtons.OKCancel, Properties.Resources.ChanScan_FireWarnig, SBClick_OnClick, true, null, TextAlignment.Justify);
        }

        /// <summary>
        /// On OK, sends the first scan packet and starts the clock. Each reply handled by
        /// ThePacket_OnEvent sends the next packet, so one send here starts a loop that runs until
        /// Scanning is cleared.
        /// </summary>
        private void SBClick_OnClick(ModalDialog Owner, ModalDialog.DialogResultValue Result)
        {
            if (Result == ModalDialog.DialogResultValue.OK)
            {
                Scanning = true;

                ChannelScanAllPacket
                    ChannelScanPacket = new ChannelScanAllPacket(TalvoMex.CIEComms.ChannelScanIterations.TELLERA_IFACE_CHANSCAN_COUNT);

                ChannelScanPacket.SetEvent(ThePacket_OnEvent);

                _TheCommsStream.SendPacket( ChannelScanPacket, false);

                StopButton.IsEnabled = true;
                StartButton.IsEnabled = false;

                TheClock.Start(10, 0);
                // A handler is added on every confirmed start; the Scanning check in
                // TheClock_OnTimeout makes calls after the first one do nothing.
                TheClock.OnTimeout += TheClock_OnTimeout;

                // Not green means the averages have not settled yet; StopButton_Click uses this to
                // decide whether to ask about assigning.
                TheClock.IsGreen = false;
            }
            else
            {
                // The notice is queued on the dispatcher so it opens after the warning dialog's
                // callback returns.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    new ModalDialog(
                        Properties.Resources.ChanScan_Abandoned,
                        Properties.Resources.MessageBox_Notification_Title);
                }));
            }
        }

        /// <summary>
        /// Ends a scan when the clock runs out. It closes the port and re-enables Start, then turns
        /// the clock green and enables Assign whether or not any bar's buffer filled.
        /// </summary>
        private void TheClock_OnTimeout()
        {
            if (Scanning == true)
            {
                Scanning = false;
                _TheCommsStream.CloseCommsPort();

                StopButton.IsEnabled = false;
                StartButton.IsEnabled = true;

                TheClock.Stop();

                TheClock.IsGreen = true;

                AssignButton.IsEnabled = true;

                new TELLERAMessageBox(TheConfig, QuadeTo.Resources.MoreTextStrings.ChanScan_CompleteText, Properties.Resources.ChanScan_Complete);
            }
        }

        /// <summary>
        /// Stop the scan process
        /// </summary>
        /// <param name="sender">Who called the event</param>
        /// <param name="e">Information of the event</param>
        public void StopButton_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing unless a scan is running. Clearing Scanning stops ThePacket_OnEvent
            // from sending the next packet.
            if (Scanning == true)
            {
                Scanning = false;
                _TheCommsStream.CloseCommsPort();

                StopButton.IsEnabled = false;
                StartButton.IsEnabled = true;

                TheClock.Stop();

                // A stop before any averaging buffer filled asks Yes/No whether to assign the
                // channels anyway; mb_OnClick handles the answer.
                if (TheClock.IsGreen == false)
                {
                    TELLERAMessageBox mb = new TELLERAMessageBox(TheConfig, QuadeTo.Resources.MoreTextStrings.ChanScan_ScanEnded, TELLERAMessageBox.MessageBoxButtons.YesNo, QuadeTo.Resources.MoreTextStrings.ChanScan_ScanStopped);

                    mb.OnClick += mb_OnClick;
                }
            }
        }


        private void mb_OnClick(TELLERAMessageBox.DialogResult Result)
        {
            // Assigns only on Yes and only when at least one reply has filled BestChannels,
            // because SelectBestChannels needs a first entry.
            if (Result != TELLERAMessageBox.DialogResult.Yes || BestChannels.Count == 0)
            {
                return;
            }

            this.AssignButton_Click(null, null);
        }


        /// <summary>
        /// Handles one scan reply. A null reply shows an error box; otherwise the value list is
        /// treated as one RSSI per channel in column order.
        /// </summary>
        private void ThePacket_OnEvent(object ReturnedData)
        {
            int
                ChannelOffset = 0;

            if (ReturnedData != null)
            {
                List<int>
                    Values = (List<int>)ReturnedData;

                // Control updates are queued to the dispatcher so WPF objects are touched on their
                // own thread. The next packet below is sent before this queued work runs.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Rebuilt from scratch on every reply, so it only ever holds offsets for
                    // values in the latest reply.
                    BestChannels.RemoveRange(0, BestChannels.Count);

                    foreach (int RSSIVal in Values)
                    {
                        // Adds a sample to the bar's averaging buffer and smoothed display value;
                        // the getter used below returns the smoothed value, not the raw one.
                        _Channels[ChannelOffset].SignalStrength = RSSIVal;

                        BestChannels.Add(ChannelOffset);

                        // The max line therefore tracks the highest smoothed level seen and is
                        // never lowered.
                        if (ChannelMaxLine[ChannelOffset].SignalStrength < _Channels[ChannelOffset].SignalStrength)
                        {
                            ChannelMaxLine[ChannelOffset].SignalStrength = _Channels[ChannelOffset].SignalStrength;
                        }

                        ChannelAvgLine[ChannelOffset].SignalStrength = _Channels[ChannelOffset].AverageValue;

                        // Values beyond the number of columns are ignored; a shorter list leaves
                        // the remaining columns and BestChannels entries untouched.
                        if (++ChannelOffset >= ChannelMaxLine.Count)
                        {
                            break;
                        }
                    }

                    // Sorts offsets by ascending average, quietest first. The difference is scaled
                    // by 1000 before truncating to int, so averages within 0.001 dB compare equal.
                    // For example, -120.5 against -110.2 gives -10300, which puts the first one
                    // earlier.
                    BestChannels.Sort(delegate (int a, int b)
                    {
                        return (int)((_Channels[a].AverageValue - _Channels[b].AverageValue) * 1000);
                    }
                    );

                    ChannelOffset = 0;

                    // Clears the green highlight on every listed column so that only the new picks
                    // from SelectBestChannels stay marked.
                    foreach (int Entry in BestChannels)
                    {
                        _Channels[BestChannels[ChannelOffset]].OneOfBestChannel = false;
                        ChannelOffset++;
                    }

                    SelectBestChannels();
                }));

                // Continues the request loop; once Stop, timeout or Dispose clears Scanning, the
                // chain ends with this reply.
                if (Scanning == true)
                {
                    ChannelScanAllPacket TheChanScanAllPacket = new ChannelScanAllPacket(TalvoMex.CIEComms.ChannelScanIterations.TELLERA_IFACE_CHANSCAN_COUNT);

                    TheChanScanAllPacket.SetEvent(ThePacket_OnEvent);

                    _TheCommsStream.SendPacket((TalvoMex.Packet)TheChanScanAllPacket, false);
                }
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    new TELLERAMessageBox(TheConfig, QuadeTo.Resources.MoreTextStrings.ChanScan_Rejected, QuadeTo.Resources.MoreTextStrings.ChanScan_Error);
                }));
            }
        }

        /// <summary>
        /// Picks RequiredNumOfBestChannels offsets, alternating between the low and high halves of
        /// the band. Each pick is the next quietest candidate in its half that lies more than
        /// MIN_CHANNEL_SEPARATION offsets from earlier picks in the same half. Picks are
        /// highlighted and their max lines stored in SortedList. Each half needs enough well-spaced
        /// candidates; indexing past the end of Low or High throws.
        /// </summary>
        private void SelectBestChannels()
        {
            List<int>
                Low = new List<int>(),
                High = new List<int>();

            // The split keeps the quietest-first order from BestChannels inside each half.
            foreach (int BestChannel in BestChannels)
            {
                if (_Channels[BestChannel].Channel < FirstHighChannelNumber)
                {
                    Low.Add(BestChannel);
                }
                else
                {
                    High.Add(BestChannel);
                }
            }

            List<int>
                ListOne = new List<int>(),
                ListTwo = new List<int>();

            SortedList = new List<ChannelScanMaxLine>();
            // Chooses the starting half by comparing the first, quietest offset with
            // FirstHighChannelNumber. Five picks then give three from the starting half and two
            // from the other.
            bool UseLowList = BestChannels[0] < FirstHighChannelNumber;
            int
                LowOffset = 0,
                HighOffset = 0;

            for (int LookBestChan = 0; LookBestChan < RequiredNumOfBestChannels; LookBestChan++)
            {
                if (UseLowList == true)
                {
                    // When a candidate is too close to an earlier pick, the offset moves to the
                    // next candidate and the scan restarts at index 0, because the loop increment
                    // turns -1 into 0. For example, with Low = [2, 4, 9] and 2 already picked, 4
                    // is within 3 of it, so 9 is taken.
                    for (int ListOneOffset = 0; ListOneOffset < ListOne.Count; ListOneOffset++)
                    {
                        if (Math.Abs(ListOne[ListOneOffset] - Low[LowOffset]) <= MIN_CHANNEL_SEPARATION)
                        {
                            ListOneOffset = -1;
                            LowOffset++;
                        }
                    }

                    ListOne.Add(Low[LowOffset]);

                    _Channels[Low[LowOffset]].OneOfBestChannel = true;



                    // The post-increment moves past the taken candidate, so the next low pick
                    // starts from the following one.
                    SortedList.Add(ChannelMaxLine[Low[LowOffset++]]);

                    UseLowList = false;
                }
                else
                {
                    // Same spacing check as the low half, applied to picks from the high half.
                    for (int ListTwoOffset = 0; ListTwoOffset < ListTwo.Count; ListTwoOffset++)
                    {
                        if (Math.Abs(ListTwo[ListTwoOffset] - High[HighOffset]) <= MIN_CHANNEL_SEPARATION)
                        {
                            ListTwoOffset = -1;
                            HighOffset++;
                        }
                    }

                    ListTwo.Add(High[HighOffset]);

                    _Channels[High[HighOffset]].OneOfBestChannel = true;



                    // The post-increment moves past the taken candidate, so the next high pick
                    // starts from the following one.
                    SortedList.Add(ChannelMaxLine[High[HighOffset++]]);

                    UseLowList = true;
                }
            }
        }

        /// <summary>
        /// Applies the configuration and marks the channels already used by the CIE
        /// </summary>
        /// <param name="RequiredProject">The project of interest</param>
        /// <param name="RequiredConfiguration">The configuration of interest</param>
        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            // Stored even when null; later uses of TheConfig depend on this value.
            TheConfig = RequiredConfiguration;

            if (TheConfig != null)
            {
                CaldaTia.CIE
                    TheCIE = TheConfig.GetCIEDevice();

                if (TheCIE != null)
                {
                    // A bar is flagged in use when any of the CIE's five ChannelUsed values equals
                    // its Channel plus one; every other bar is cleared.
                    foreach (ChannelScanBar
                        Value in _Channels)
                    {
                        if (TheCIE.ChannelUsed1 == Value.Channel + 1)
                        {
                            Value.ChannelInUse = true;
                        }
                        else
                            if (TheCIE.ChannelUsed2 == Value.Channel + 1)
                        {
                            Value.ChannelInUse = true;
                        }
                        else
                            if (TheCIE.ChannelUsed3 == Value.Channel + 1)
                        {
                            Value.ChannelInUse = true;
                        }
                        else
                            if (TheCIE.ChannelUsed4 == Value.Channel + 1)
                        {
                            Value.ChannelInUse = true;
                        }
                        else
                            if (TheCIE.ChannelUsed5 == Value.Channel + 1)
                        {
                            Value.ChannelInUse = true;
                        }
                        else
                        {
                            Value.ChannelInUse = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In this we attempt to exit the scan process and hence the program
        /// </summary>
        /// <param name="disposing">Tells whether we are destroying an object or not</param>
        public override void Dispose(bool disposing)
        {
            // Port and clock are shut down only when a scan is running. Scanning is static, shared
            // by every instance, and is cleared whatever its state.
            if (Scanning == true)
            {
                _TheCommsStream.CloseCommsPort();
                TheClock.Stop();

                TheClock.OnTimeout -= TheClock_OnTimeout;
            }
            Scanning = false;
        }

        /// <summary>
        /// The settings of the channel scan
        /// </summary>
        public struct GraphSettings
        {
            /// <summary>
            /// The 0 axis for the radio channel
            /// </summary>
            public double GraphMinXPos;

            /// <summary>
            /// The maximum axis of the radio channel
            /// </summary>
            public double GraphMaxXPos;

            /// <summary>
            /// The 0 axis for the level of the signal strength
            /// </summary>
            public double GraphMinYPos;

            /// <summary>
            /// The maximum axis of the level of the signal strength
            /// </summary>
            public double GraphMaxYPos;

            /// <summary>
            /// For each X axis what the step size is in pixels
            /// </summary>
            public double XStepSize;

            /// <summary>
            /// For each Y axis what the step size is in pixels
            /// </summary>
            public double YStepSize;
        }

        /// <summary>
        /// A vertical bar to represent the signal strength on the pretty display of the TELLERA Config Tool
        /// </summary>
        public class ChannelScanBar
        {
            /// <summary>
            /// Copy of the layout computed in the owning constructor, used to turn dB values into
            /// pixel positions.
            /// </summary>
            private GraphSettings Settings;

            /// <summary>
            /// One-based channel number; it is also stored in BarObject.Tag for the mouse-over
            /// lookup.
            /// </summary>
            readonly int GraphChannelEntry;
            readonly Rectangle BarObject = new Rectangle();

            /// <summary>
            /// Rolling window of up to MaxAvCount raw samples whose mean becomes AverageValue.
            /// </summary>
            readonly List<double> AvValues = new List<double>();
            double BarHeight;
            double _AverageValue = MinimumRSSIValue;

            /// <summary>
            /// Once this many samples are held, each new one drops the oldest and raises
            /// AvgCountEvent.
            /// </summary>
            const int MaxAvCount = 3000;
            /// <summary>
            /// Divisor of the exponential smoothing applied to the displayed value.
            /// </summary>
            const int AverageSample = 10;

            /// <summary>
            /// Passes the label required to be highlighted green when the channel is one of the best
            /// </summary>
            public TextBlock AxisStepLabel;

            /// <summary>
            /// Will say whether the RSSI of the channel is currently in use
            /// </summary>
            public bool ChannelInUse;

            /// <summary>
            /// Raised when the averaging buffer of the channel is full
            /// </summary>
            public delegate void AvgValuesReachedDelegate();

            /// <summary>
            /// Raised when the averaging buffer of the channel is full
            /// </summary>
            public event AvgValuesReachedDelegate AvgCountEvent;

            /// <summary>
            /// Smoothed level used for drawing and returned by both getters; it starts at
            /// MinimumRSSIValue.
            /// </summary>
            double _Value;

            /// <summary>
            /// Minimum value of the RSSI
            /// </summary>
            public double MinValue
            {
                get { return MinimumRSSIValue; }
            }

            /// <summary>
            /// Gets the displayed signal strength of the channel
            /// </summary>
            public double DisplayedValue
            {
                get
                {
                    return _Value;
                }
            }

            /// <summary>
            /// The channel number
            /// </summary>
            public int Channel
            {
                get { return GraphChannelEntry; }
            }

            /// <summary>
            /// The signal stregth in dB 
            /// </summary>
            /// <remarks>
            /// In this the height of the bar is chnaged dynmaically with respect to the height of the overall graph 
            /// and hence this sets and gets that value after translating it to specific axis.
            /// </remarks>
            public double SignalStrength
            {
                get
                {
                    return _Value;
                }
                set
                {

                    // Left edge of this channel's column: the left axis plus (channel - 1) column
                    // widths.
                    double
                        Left = Settings.GraphMinXPos + XMarginLeft + (Settings.XStepSize * (GraphChannelEntry - 1));

                    // The event is raised for every sample added after the window first fills, not
                    // only once.
                    if ( AvValues.Count >= MaxAvCount)
                    {
                        AvValues.RemoveAt(0);

                        AvgCountEvent?.Invoke();
                    }
                    AvValues.Add(value);

                    // The mean is recomputed over the whole window on each sample.
                    double Sum = 0;

                    int NumVals = AvValues.Count;

                    if (NumVals > 0)
                    {
                        foreach (double Val in AvValues)
                        {
                            Sum += Val;
                        }

                        Sum /= NumVals;
                    }

                    AverageValue = Sum;

                    // Each sample moves the display one tenth of the way toward it: _Value = 0.9 ×
                    // _Value + value / 10. For example, -130 with a sample of -100 gives -117 - 10
                    // = -127.
                    _Value -= _Value / AverageSample; // reset average by less than 100 percent
                    _Value += value / AverageSample;

                    // Height in dB above the -130 floor, capped at the 110 dB span.
                    BarHeight = _Value - MinimumRSSIValue;

                    if (BarHeight > MaxStrength)
                    {
                        BarHeight = MaxStrength;
                    }

                    // Scales dB to pixels over the grid height, minus 1 so the bar stays under its
                    // marker lines. Anything at or below 1 dB draws nothing.
                    BarObject.Height = BarHeight > 1 ? ((Settings.GraphMaxYPos - Settings.GraphMinYPos - YMarginTop - YMarginBottom) * BarHeight / MaxStrength) - 1: 0;

                    // Colour goes from green through yellow to red. Red rises from 0 to 255 over
                    // the first 15 dB, and green stays at 255 until 15 dB, then falls to 0 at 25
                    // dB. For example, 20 dB gives red 255 and green (10 - 5) × 255 / 10 = 127.
                    double
                        Red = BarHeight > 15 ? 255 : (255 * BarHeight / 15),
                        Green = BarHeight < 15 ? 255 : (BarHeight > 25 ? 0 : (10 - (BarHeight - 15)) * 255 / 10);

                    BarObject.Fill = new SolidColorBrush(Color.FromRgb((byte)Red, (byte)Green, 0));

                    Canvas.SetLeft(BarObject, Left + 1);
                    // The bar's top is set so its bottom sits on the baseline and it grows upward.
                    Canvas.SetTop(BarObject, Settings.GraphMaxYPos - YMarginBottom - BarObject.Height);

                    // Put behind the grid paths and the marker lines at z-index 100.
                    Panel.SetZIndex(BarObject, -100);
                }
            }

            /// <summary>
            /// Get and set the average value of the channel bar
            /// </summary>
            public double AverageValue
            {
                get
                {
                    return _AverageValue;
                }
                set
                {
                    _AverageValue = value;
                }
            }

            /// <summary>
            /// True when the label is highlighed green
            /// </summary>
            public bool OneOfBestChannel
            {
                // Derived from the label's background brush; only the exact Brushes.Green instance
                // counts as selected.
                get
                {
                    return AxisStepLabel.Background == Brushes.Green;
                }

                set
                {
                    if (value == true)
                    {
                        AxisStepLabel.Background = Brushes.Green;
                    }
                    else
                    {
                        AxisStepLabel.Background = Brushes.Transparent;
                    }
                }
            }

            /// <summary>
            /// The constructor
            /// </summary>
            /// <param name="Settings">The settings of the graph</param>
            /// <param name="GraphChannelEntry">The associated channel of the graph</param>
            public ChannelScanBar(GraphSettings Settings, int GraphChannelEntry)
            {
                this.Settings = Settings;

                this.GraphChannelEntry = GraphChannelEntry;

                BarObject.Width = Settings.XStepSize - 2;

                _Value = MinimumRSSIValue;

                AverageValue = MinimumRSSIValue;

                BarObject.MouseEnter += BarObject_MouseEnter;

                // The tag carries the one-based channel number used by the mouse-over lookup.
                BarObject.Tag = GraphChannelEntry;
            }

            /// <summary>
            /// Builds the tooltip when the pointer enters, so it shows values as of that moment,
            /// for example "Chan 5: Max = -97.3dB, Avg = -110.2dB".
            /// </summary>
            private void BarObject_MouseEnter(object sender, MouseEventArgs e)
            {
                Rectangle
                    TheBarObject = sender as Rectangle;

                if (TheBarObject != null)
                {
                    int
                        TheChannelBarNumber = (int)TheBarObject.Tag;

                    // Finds the scan view through the main form's current view rather than through
                    // the owner, so no tooltip is set when another view is current.
                    TELLERAChannelScan
                        TheChanScan = Form1.TheForm1.CurrentView as TELLERAChannelScan;

                    if (TheChanScan != null)
                    {
                        ChannelScanBar
                            Bar = TheChanScan.Channels[TheChannelBarNumber - 1];

                        ChannelScanMaxLine
                            MaxLine = TheChanScan.ChannelMaxLine[TheChannelBarNumber - 1];

                        string
                            Message = "Chan " + TheChannelBarNumber.ToString() + ": Max = " + MaxLine.SignalStrength.ToString("F1") + "dB, Avg = " + Bar.AverageValue.ToString("F1") + "dB";

                        TheBarObject.ToolTip = Message;
                    }
                }
            }

            /// <summary>
            /// Conversion of a Bar object to its underline off the WPF object
            /// </summary>
            /// <param name="TheScanBar">The bar we wish to get the underlying object of</param>
            /// <returns>The WPF object associated with the Bar of the channel display</returns>
            public static implicit operator UIElement(ChannelScanBar TheScanBar)
            {
                return TheScanBar.BarObject;
            }
        }

        /// <summary>
        /// The maximum line of the signal strength
        /// </summary>
        /// <remarks>
        /// This is done via another object because there may be situation whereby we want to not draw this or something
        /// and it is easier to specify the permiter of control from the this object.
        /// </remarks>
        public class ChannelScanMaxLine
        {
            private GraphSettings Settings;

            double LineHeight;
            /// <summary>
            /// One-based channel number; AssignButton_Click writes it into the CIE radio slots.
            /// </summary>
            public int GraphChannelEntry;

            readonly Line LineObject = new Line();

            double _Value;
            /// <summary>
            /// Stores the raw value given and redraws a horizontal red line across this channel's
            /// column at that level. It uses the same dB-to-pixel scaling as the bar.
            /// </summary>
            public double SignalStrength
            {
                get
                {
                    return _Value;
                }

                set
                {
                    double
                        Left = Settings.GraphMinXPos + XMarginLeft + (Settings.XStepSize * (GraphChannelEntry - 1));

                    _Value = value;

                    LineHeight = _Value - MinimumRSSIValue;

                    if (LineHeight > MaxStrength)
                    {
                        LineHeight = MaxStrength;
                    }

                    // The same 110 dB scaling as ChannelScanBar; levels at or below 1 dB over the
                    // floor sit on the baseline.
                    LineHeight = LineHeight > 1 ? ((Settings.GraphMaxYPos - Settings.GraphMinYPos - YMarginTop - YMarginBottom) * LineHeight / MaxStrength) - 1: 0;

                    LineObject.X1 = Left + 1;
                    // The line spans the column with 1 pixel left clear at each side.
                    LineObject.X2 = Left + (Settings.XStepSize - 1);
                    // The extra -1 lifts the line one pixel above the top of a bar of equal level.
                    LineObject.Y1 = LineObject.Y2 = Settings.GraphMaxYPos - YMarginBottom - 1 - LineHeight;

                    Panel.SetZIndex( LineObject, 100);
                }
            }

            /// <summary>
            /// Starts at the floor value without drawing; the first SignalStrength assignment
            /// positions the line.
            /// </summary>
            public ChannelScanMaxLine(GraphSettings Settings, int GraphChannelEntry)
            {
                this.Settings = Settings;

                this.GraphChannelEntry = GraphChannelEntry;

                LineObject.StrokeThickness = 2;
                LineObject.Stroke = Brushes.Red;

                _Value = MinimumRSSIValue;
            }
            /// <summary>
            /// Lets the marker be added to the canvas as its Line.
            /// </summary>
            public static implicit operator UIElement(ChannelScanMaxLine TheScanBar)
            {
                return TheScanBar.LineObject;
            }
        }

        /// <summary>
        /// The average line of the signal strength
        /// </summary>
        /// <remarks>
        /// This is done via another object because there may be situation whereby we want to not draw this or something
        /// and it is easier to specify the permiter of control from the this object.
        /// </remarks>
        public class ChannelScanAvgLine
        {
            private GraphSettings Settings;

            double LineHeight;
            public int GraphChannelEntry;

            double _Value;

            readonly Line LineObject = new Line();

            /// <summary>
            /// Stores the level as given, usually the bar's window mean, and draws a blue line in
            /// the column with the same geometry as the max line.
            /// </summary>
            public double SignalStrength
            {
                get
                {
                    return _Value;
                }

                set
                {
                    double
                        Left = Settings.GraphMinXPos + XMarginLeft + (Settings.XStepSize * (GraphChannelEntry - 1));

                    _Value = value;

                    LineHeight = _Value - MinimumRSSIValue;

                    if (LineHeight > MaxStrength)
                    {
                        LineHeight = MaxStrength;
                    }

                    // The same 110 dB scaling as the bar and max line.
                    LineHeight = LineHeight > 1 ? ((Settings.GraphMaxYPos - Settings.GraphMinYPos - YMarginTop - YMarginBottom) * LineHeight / MaxStrength) - 1: 0;

                    LineObject.X1 = Left + 1;
                    LineObject.X2 = Left + (Settings.XStepSize - 1);
                    LineObject.Y1 = LineObject.Y2 = Settings.GraphMaxYPos - YMarginBottom - 1 - LineHeight;

                    // Kept above the bars, which sit at -100.
                    Panel.SetZIndex( LineObject, 100);
                }
            }

            /// <summary>
            /// The blue stroke tells this marker apart from the red max line drawn in the same
            /// column.
            /// </summary>
            public ChannelScanAvgLine(GraphSettings Settings, int GraphChannelEntry)
            {
                this.Settings = Settings;

                this.GraphChannelEntry = GraphChannelEntry;

                LineObject.StrokeThickness = 2;
                LineObject.Stroke = Brushes.Blue;

                _Value = MinimumRSSIValue;
            }
            /// <summary>
            /// Lets the marker be added to the canvas as its Line.
            /// </summary>
            public static implicit operator UIElement(ChannelScanAvgLine TheScanBar)
            {
                return TheScanBar.LineObject;
            }
        }
    }
}
