/*
 * Splash window that closes itself after a minimum display time, or earlier when CloseSplash is
 * called. Either way it stops the timer first and raises OnSplashClose.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SELTETIA;
using TalvoMex;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for SplashForm.xaml
    /// </summary>
    public partial class SplashForm : Window
    {
        public delegate void SplashCloseDelegate();
        public event SplashCloseDelegate OnSplashClose;

        private DispatcherTimer timer1 = new DispatcherTimer();
        private TimeSpan interval = new TimeSpan(0, 0, 1);

        private UInt32 TimeCount = 0;
        const UInt32 MINIMUM_DISPLAY_TIME = 2;

        public SplashForm()
        {
            InitializeComponent();
            timer1.Interval = interval;
            timer1.Tick += timer1_Tick;
            timer1.Start();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            TimeCount++;

            // The timer ticks once a second, so with MINIMUM_DISPLAY_TIME of 2 the first tick sets
            // TimeCount to 1 and the second tick, about two seconds in, closes the window.
            if (TimeCount >= MINIMUM_DISPLAY_TIME)
            {
                timer1.Stop();
                timer1.Tick -= timer1_Tick;
                // Here the window closes before OnSplashClose is raised, the reverse of
                // CloseSplash, which raises the event first.
                Close();
                if (OnSplashClose != null)
                {
                    OnSplashClose();
                }
            }
        }

        public void CloseSplash()
        {
            // Stopping and unhooking the timer first keeps a later tick from closing the window
            // and raising OnSplashClose again.
            timer1.Stop();
            timer1.Tick -= timer1_Tick;
            if (OnSplashClose != null)
            {
                OnSplashClose();
            }
            Close();
        }
    }
}
