/*
 * A small clock face that counts up, or down to 0:00, once per second and draws the count as hands
 * or filled wedges. The constructor draws the tick marks around the centre at (TicOffset,
 * TicOffset) and creates a stopped one-second timer. Start sets the count and direction and
 * enables that timer, while Stop disables it. Each tick updates the text and replaces the two hand
 * paths held in arcPathSec and arcPathMin. When a countdown reaches 0:00, the tick also stops the
 * timer and raises OnTimeout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using QuadeTo.Resources;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for ClockWidget.xaml
    /// </summary>
    public partial class ClockWidget : UserControl
    {
        public delegate void ClockTimeout();
        /// <summary>
        /// Raised when a countdown reaches 0:00, after the timer has been stopped.
        /// </summary>
        public event ClockTimeout OnTimeout;

        /// <summary>
        /// Centre coordinate of the face on the canvas; every tick and hand is drawn relative to
        /// it.
        /// </summary>
        private const int TicOffset = 23;
        /// <summary>
        /// A Windows Forms timer; its Tick is raised through the UI thread's message loop, so the
        /// handler can update the WPF elements directly.
        /// </summary>
        private readonly System.Windows.Forms.Timer theTimer = null;
        private int Seconds;
        private int Minutes;

        private bool _IsGreen = false;
        public bool IsGreen
        {
            get { return _IsGreen; }
            set
            {
                _IsGreen = value;
                if (_IsGreen) ClockFace.Fill = Brushes.LightGreen;
                else ClockFace.Fill = Brushes.Gold;
            }
        }

        private bool _GoBackwards = false;
        public bool GoBackwards { get { return _GoBackwards; } set { _GoBackwards = value; } }

        public ClockWidget()
        {
            InitializeComponent();
            // Raises the dot and text above the tick lines and hand paths, which are added to the
            // canvas later at the default Z index.
            Panel.SetZIndex(Dot, 5);
            Panel.SetZIndex(textBlock, 5);

            // One tick every 6 degrees gives 60 marks; every fifth (angle divisible by 30) runs
            // from radius 21 in to 15, the rest only to 19. E.g. at 90 degrees the long tick runs
            // from (23, 44) to (23, 38), with Y growing downward.
            for (double angle = 0.0; angle < 360.0; angle += 6)
            {
                Line tics = new Line();
                double ConvAngle = DegreeToRadian(angle);
                tics.Stroke = Brushes.Black;
                if (angle % 30 == 0)
                {
                    tics.X1 = (21 * Math.Cos(ConvAngle)) + TicOffset;
                    tics.X2 = (15 * Math.Cos(ConvAngle)) + TicOffset;
                    tics.Y1 = (21 * Math.Sin(ConvAngle)) + TicOffset;
                    tics.Y2 = (15 * Math.Sin(ConvAngle)) + TicOffset;
                }
                else
                {
                    tics.X1 = (21 * Math.Cos(ConvAngle)) + TicOffset;
                    tics.X2 = (19 * Math.Cos(ConvAngle)) + TicOffset;
                    tics.Y1 = (21 * Math.Sin(ConvAngle)) + TicOffset;
                    tics.Y2 = (19 * Math.Sin(ConvAngle)) + TicOffset;
                }
                tics.HorizontalAlignment = HorizontalAlignment.Left;
                tics.VerticalAlignment = VerticalAlignment.Top;
                tics.StrokeThickness = 1;
                TheCanvas.Children.Add(tics);
            }
            // Created disabled; nothing moves until Start is called.
            theTimer = new System.Windows.Forms.Timer { Interval = 1000 };
            theTimer.Tick += TheTimer_Tick;
            theTimer.Enabled = false;

            ToolTip TheToolTip = new ToolTip { Content = MoreTextStrings.ChannelScan_HintText };
            this.ToolTip = TheToolTip;
        }

        private bool _DrawArc = false;
        public bool DrawArc { get { return _DrawArc; } set { _DrawArc = value; } }

        /// <summary>
        /// Advances the count by one second, then redraws both hands from scratch. Counting down, a
        /// seconds value of -1 borrows a minute, so 1:00 becomes 0:59.
        /// </summary>
        private void TheTimer_Tick(object sender, EventArgs e)
        {
            FirstLine.Visibility = Visibility.Hidden;
            if (GoBackwards)
            {
                Seconds--;
                if (Seconds < 0)
                {
                    Minutes--;
                    Seconds = 59;
                }
                textBlock.Text = Minutes.ToString() + ":" + Seconds.ToString("D2");
                if ((Minutes == 0) && (Seconds == 0))
                {
                    Stop();
                    OnTimeout?.Invoke();
                }
            }
            else
            {
                Seconds++;
                if (Seconds > 59)
                {
                    Minutes++;
                    Seconds = 0;
                }
                textBlock.Text = Minutes.ToString() + ":" + Seconds.ToString("D2");
            }

            // delete old seconds indicator path
            if (arcPathSec != null) TheCanvas.Children.Remove(arcPathSec);

            // delete old minute indicator path
            if (arcPathMin != null) TheCanvas.Children.Remove(arcPathMin);


            PathFigure pF1 = new PathFigure
            {
                StartPoint = new System.Windows.Point(TicOffset, TicOffset)
            };
            PathFigure pF2 = new PathFigure
            {
                StartPoint = new System.Windows.Point(TicOffset, TicOffset)
            };

            // Subtracting 90 degrees puts zero at the top of the face; e.g. 15 seconds gives 0
            // degrees, so pt1 lands at (44, 23), right of centre. Minutes use the same 6 degrees
            // per unit, so the minute hand turns once per 60 minutes.
            double secangle = DegreeToRadian((Seconds * 6) - 90);
            double minangle = DegreeToRadian((Minutes * 6) - 90);
            PathSegmentCollection pSc1 = new PathSegmentCollection();
            PathSegmentCollection pSc2 = new PathSegmentCollection();

            Point pt1 = new Point((21 * Math.Cos(secangle)) + TicOffset, (21 * Math.Sin(secangle)) + TicOffset);
            Point pt2 = new Point((14 * Math.Cos(minangle)) + TicOffset, (14 * Math.Sin(minangle)) + TicOffset);

            // Arc mode draws the seconds as a wedge: a line to the top of the circle at (23, 2), a
            // clockwise arc of radius 21 to pt1, then a line back to centre, filled yellow.
            if (_DrawArc)
            {
                LineSegment l1 = new LineSegment(new Point(TicOffset, 2), true);
                LineSegment l2 = new LineSegment(new Point(TicOffset, TicOffset), true);
                ArcSegment aS1 = new ArcSegment
                {
                    Point = pt1,
                    Size = new System.Windows.Size(21, 21),
                    SweepDirection = SweepDirection.Clockwise
                };
                // The clockwise sweep from the top passes 180 degrees once secangle reaches pi/2,
                // i.e. from 30 seconds on (30 * 6 - 90 = 90 degrees), and then the large-arc flag
                // makes the arc take the long way round.
                if (secangle >= Math.PI / 2) aS1.IsLargeArc = true;
                pSc1.Add(l1);
                pSc1.Add(aS1);
                pSc1.Add(l2);

                ArcSegment aS2 = new ArcSegment
                {
                    Point = pt2,
                    Size = new System.Windows.Size(18, 18),
                    SweepDirection = SweepDirection.Clockwise
                };
                if (minangle >= Math.PI / 2) aS2.IsLargeArc = true;
                pSc2.Add(aS2);
            }
            else
            {
                // Hand mode: straight lines from the centre, the seconds hand to radius 21 and the
                // minute hand to radius 14.
                LineSegment l1 = new LineSegment(pt1, true);
                pSc1.Add(l1);
                LineSegment l2 = new LineSegment(pt2, true);
                pSc2.Add(l2);
            }

            pF1.Segments = pSc1;
            PathFigureCollection PathFigureCollection1 = new PathFigureCollection
            {
                pF1
            };

            pF2.Segments = pSc2;
            PathFigureCollection PathFigureCollection2 = new PathFigureCollection
            {
                pF2
            };

            PathGeometry pG1 = new PathGeometry { Figures = PathFigureCollection1 };
            PathGeometry pG2 = new PathGeometry { Figures = PathFigureCollection2 };
            arcPathSec = new Path
            {
                Stroke = new SolidColorBrush(Colors.Red),
                StrokeThickness = 1,
                Data = pG1,
                Fill = new SolidColorBrush(Colors.Yellow)
            };
            arcPathMin = new Path
            {
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 1,
                Data = pG2,
                Fill = new SolidColorBrush(Colors.Transparent)
            };

            // The minute path is added first so the seconds path is drawn over it.
            TheCanvas.Children.Add(arcPathMin);
            TheCanvas.Children.Add(arcPathSec);
        }

        private double DegreeToRadian(double angle)
        {
            return (Math.PI * angle / 180.0);
        }

        /// <summary>
        /// Sets the starting count and direction and enables the timer; the display first changes
        /// one second later.
        /// </summary>
        public void Start(int minutes = 0, int seconds = 0, bool gobackwards = false)
        {
            Minutes = minutes;
            Seconds = seconds;
            GoBackwards = gobackwards;
            theTimer.Enabled = true;
        }

        /// <summary>
        /// Only pauses the timer; the count is kept until Start sets it again.
        /// </summary>
        public void Stop()
        {
            theTimer.Enabled = false;
        }

        /// <summary>
        /// The paths currently on the canvas, kept so the next tick can remove them before drawing
        /// new ones.
        /// </summary>
        Path arcPathSec = null;
        Path arcPathMin = null;
    }
}
