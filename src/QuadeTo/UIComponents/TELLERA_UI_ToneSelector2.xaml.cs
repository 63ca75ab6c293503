using System;
using System.Media;
using System.Windows;
using System.Windows.Input;
using CaldaTia;

namespace QuadeTo.UIComponents
{
    /// <summary>
    /// Page listing every sounder tone. A tone can be played, and picking one raises onSelect with
    /// its number and then onClose, so the caller returns to its own page.
    /// </summary>
    public partial class TELLERA_UI_ToneSelector2 : TELLERAWorkArea
    {
        public delegate void SelectToneDelegate(uint ToneNumber);
        public event SelectToneDelegate onSelect;
        public delegate void CloseEventDelegate();
        public event CloseEventDelegate onClose;

        private SoundPlayer soundPlayer;

        public TELLERA_UI_ToneSelector2()
        {
            InitializeComponent();
            ToneList.ItemsSource = BasicDescriptionLookup<ToneSettings>.Choices;
            SelectButton.Content = Properties.Resources.MessageBox_Ok;
            CloseButton.Content = Properties.Resources.MessageBox_Cancel;
        }

        public void Dispose()
        {
            if (soundPlayer != null)
            {
                soundPlayer.Stop();
                soundPlayer.Dispose();
                soundPlayer = null;
            }
        }

        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            Dispose();
            // Tone 0 is silent. The others play the same sound files as the panel editor's preview.
            if (ToneList.SelectedItem is BasicDescriptionLookup<ToneSettings>.ValueClass tone && tone.Value > 0)
            {
                soundPlayer = new SoundPlayer("sounds\\Sounder-tone " + tone.Value.ToString() + "b.wav");
                soundPlayer.LoadTimeout = 5000;
                soundPlayer.Play();
            }
        }

        private void Select()
        {
            if (ToneList.SelectedItem is BasicDescriptionLookup<ToneSettings>.ValueClass tone)
            {
                Dispose();
                onSelect?.Invoke((uint)tone.Value);
                onClose?.Invoke();
            }
        }

        private void SelectButton_Click(object sender, RoutedEventArgs e)
        {
            Select();
        }

        private void ToneList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Select();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Dispose();
            onClose?.Invoke();
        }
    }
}
