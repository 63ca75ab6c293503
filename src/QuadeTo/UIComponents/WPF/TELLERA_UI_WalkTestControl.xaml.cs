using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using TalvoMex;
using static TalvoMex.CIEComms;
using Zone = TELLERA_System.TELLERA_System_Structure.Zone;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Walk test dialog: the fire zones picked here are put into walk test on the panel. Ending
    /// the dialog, by its button, the header bar or the time limit, takes those zones out of walk
    /// test again, closes the dialog and calls the caller's end action.
    /// </summary>
    public partial class TELLERA_UI_WalkTestControl : UserControl
    {
        private readonly Configuration TargetConfiguration;
        private readonly ICommsStream TheComms;
        private readonly Action OnWalkTestEnd;
        private readonly List<Zone> Zones;
        /// <summary>
        /// Holds only zones whose start request the panel confirmed. EndWalkTest takes exactly
        /// these out of walk test and then empties the list.
        /// </summary>
        private readonly List<uint> ZonesInTest = new List<uint>();
        private readonly DispatcherTimer TimeLimit;

        /// <summary>
        /// TimeoutMinutes of 0 sets no time limit.
        /// </summary>
        public TELLERA_UI_WalkTestControl(Configuration TargetConfiguration, ICommsStream TheComms, string Title, bool ShowOnTop,
            int TimeoutMinutes, Action OnWalkTestEnd, string Message)
        {
            InitializeComponent();
            this.TargetConfiguration = TargetConfiguration;
            this.TheComms = TheComms;
            this.OnWalkTestEnd = OnWalkTestEnd;
            HeaderBar.TheTitle = Title;
            HeaderBar.OnClose += EndWalkTest;
            MessageText.Text = Message;
            StartButton.Content = Properties.Resources.MessageBox_Ok;
            EndButton.Content = Properties.Resources.MessageBox_Cancel;

            Zones = TargetConfiguration.Zones.FireList;
            foreach (Zone zone in Zones)
            {
                ZoneList.Items.Add(zone.ID + "  " + zone.ZoneName);
            }

            // A zero or negative TimeoutMinutes leaves TimeLimit null, which is why EndWalkTest
            // stops it with ?.
            if (TimeoutMinutes > 0)
            {
                TimeLimit = new DispatcherTimer { Interval = TimeSpan.FromMinutes(TimeoutMinutes) };
                // EndWalkTest stops the timer first, so the limit ends the test once and does not
                // tick again.
                TimeLimit.Tick += (sender, e) => EndWalkTest();
                TimeLimit.Start();
            }

            TargetConfiguration.RequestOpenNotification(this, null, ShowOnTop);
        }

        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            if (ZoneList.SelectedItems.Count == 0)
            {
                new TELLERAMessageBox(TargetConfiguration, QuadeTo.Resources.MoreTextStrings.WalkTest_NoZone, QuadeTo.Resources.MoreTextStrings.WalkTest_ErrorTitle);
                return;
            }
            // Position i of ZoneList.Items matches Zones[i] only because the constructor adds the
            // items in Zones order. The two lists must stay in step.
            for (int i = 0; i < Zones.Count; i++)
            {
                if (!ZoneList.SelectedItems.Contains(ZoneList.Items[i]))
                    continue;
                uint zone = Zones[i].ID;
                if (ZonesInTest.Contains(zone))
                {
                    new TELLERAMessageBox(TargetConfiguration, QuadeTo.Resources.MoreTextStrings.WalkTest_AlreadySelected, QuadeTo.Resources.MoreTextStrings.WalkTest_ErrorTitle);
                    continue;
                }
                SetSystemWalkTest test = new SetSystemWalkTest(TheComms, zone, DomainCodes.FIRE_ZONE, true);
                // zone is declared inside the loop, so each callback keeps its own zone. The
                // result is moved onto the UI thread, where ZonesInTest is read and written.
                test.OnCompleted += result => Dispatcher.BeginInvoke(new Action(() => WalkTest_OnCompleted(zone, result)));
            }
        }

        private void WalkTest_OnCompleted(uint zone, bool result)
        {
            if (result)
            {
                // The Contains check keeps a zone listed once, even if it is confirmed twice.
                if (!ZonesInTest.Contains(zone))
                    ZonesInTest.Add(zone);
            }
            else
            {
                new TELLERAMessageBox(TargetConfiguration, QuadeTo.Resources.MoreTextStrings.WalkTest_Disallow, QuadeTo.Resources.MoreTextStrings.WalkTest_ErrorTitle);
            }
        }

        private void EndButton_Click(object sender, RoutedEventArgs e)
        {
            EndWalkTest();
        }

        private void EndWalkTest()
        {
            TimeLimit?.Stop();
            foreach (uint zone in ZonesInTest)
            {
                new SetSystemWalkTest(TheComms, zone, DomainCodes.FIRE_ZONE, false);
            }
            ZonesInTest.Clear();
            TargetConfiguration.RequestCloseNotification(this, null);
            OnWalkTestEnd?.Invoke();
        }
    }
}
