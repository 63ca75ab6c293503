/*
 * Tone picker: ToneA lists the descriptions from BasicDescriptionLookup<ToneSettings>, and a
 * selection is mapped back to its key and reported through OnToneChange. The select button asks
 * the host, through OnRequirePageChange, to show a TELLERA_UI_ToneSelector2 page, remembers the
 * current view and switches back when that page closes. The parameterless constructor leaves the
 * list empty until SetupUIComponent runs.
 */
using System;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using CaldaTia;



namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    ///     Interaction logic for TELLERA_UI_ToneSelector.xaml
    /// </summary>
    public partial class TELLERA_UI_ToneSelector
    {
        public delegate void PageChangeDelegate(TELLERAWorkArea Page);

        public delegate void ToneChangeDelegate(int ToneNumber);

        private int CurrentlySelectedIndex;
        /// <summary>
        /// Guard for ToneA_SelectedIndexChanged; with the parameterless constructor it is still
        /// false when SetupUIComponent sets the first selection, so that selection raises no
        /// OnToneChange.
        /// </summary>
        private bool CurrentlySelectedIndexDefined;

        private readonly Output_Sounder SounderOutput;
        private readonly Configuration TheConfiguration;
        private TELLERAWorkArea CurrentView;
        private Configuration TheConfig;
        private readonly SoundPlayer soundPlayer;

        public event PageChangeDelegate OnRequirePageChange;

        public event ToneChangeDelegate OnToneChange;

        public TELLERA_UI_ToneSelector()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            if (soundPlayer != null)
            {
                soundPlayer.Stop();
                soundPlayer.Dispose();
            }
        }

        public TELLERA_UI_ToneSelector(ref Configuration CurrentProject, Output SounderSettings)
        {
            InitializeComponent();

            TheConfiguration = CurrentProject;
            // Exact type check, so subclasses of Output_Sounder are rejected too; on a mismatch
            // the list stays empty and the guard stays false.
            if (SounderSettings.GetType() != typeof(Output_Sounder))
                return;

            SounderOutput = (Output_Sounder)SounderSettings;

            ToneA.ItemsSource = BasicDescriptionLookup<ToneSettings>.Descriptions.Values.ToArray();
            CurrentlySelectedIndexDefined = true;
        }

        public void SetupUIComponent(ref Configuration TargetConfiguration, int ToneNumber)
        {
            ToneA.ItemsSource = BasicDescriptionLookup<ToneSettings>.Descriptions.Values.ToArray();

            ToneA.SelectedIndex = ToneNumber;
            CurrentlySelectedIndexDefined = true;
            CurrentlySelectedIndex = ToneNumber;

            TheConfig = TargetConfiguration;
        }

        private void ToneA_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (CurrentlySelectedIndexDefined == false)
                return;

            // The position in ToneA is turned back into a key by indexing Keys with the same
            // position used for Values; picking the third description reports Keys[2] cast to int.
            var newvalue = (int)BasicDescriptionLookup<ToneSettings>.Descriptions.Keys.ToArray()[ToneA.SelectedIndex];
            CurrentlySelectedIndex = newvalue;

            if (OnToneChange != null)
                OnToneChange(newvalue);
        }

        private void select_button_Click(object sender, EventArgs e)
        {
            // Captured before the page switch so Selector_onClose can return to it; the
            // configuration from SetupUIComponent is preferred over the constructor's.
            CurrentView = (TheConfig ?? TheConfiguration).CurrentView;
            var dialog = new TELLERA_UI_ToneSelector2();

            if (OnRequirePageChange != null)
                OnRequirePageChange(dialog);

            dialog.onSelect += Selector_onSelect;
            dialog.onClose += Selector_onClose;
        }

        private void Selector_onSelect(uint ToneNumber)
        {
            CurrentlySelectedIndex = (int)ToneNumber;
            ToneA.SelectedIndex = (int)ToneNumber;
            if (OnToneChange != null)
                OnToneChange((int)ToneNumber);
        }

        public void Selector_onClose()
        {
            if (OnRequirePageChange != null)
                OnRequirePageChange(CurrentView);
        }
    }
}
