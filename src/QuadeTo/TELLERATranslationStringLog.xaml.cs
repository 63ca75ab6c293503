/*
 * Shows translation entries (key, English text and translated text) in a three-column DataGrid and
 * can write them to a tab-separated UTF-8 text file. SetConfiguration builds the columns.
 * LoadStringList copies the given entries into row objects and queues their binding on the
 * dispatcher. PrintResourceStrings picks the file name from the list's ResourceSet and writes one
 * line per row.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for TELLERATranslationStringLog.xaml
    /// </summary>
    public partial class TELLERATranslationStringLog : TELLERAWorkArea, IDisposable
    {
        /// <summary>
        /// Row object for the grid; the property names must match the binding paths Key, English
        /// and Translation in SetupStringDataGrid. It raises no change notifications.
        /// </summary>
        public class TranslationStruct
        {
            private string _Key;
            private string _English;
            private string _Translation;

            public string Key
            {
                get { return _Key; }
                set { _Key = value; }
            }

            public string English
            {
                get { return _English; }
                set { _English = value; }
            }

            public string Translation
            {
                get { return _Translation; }
                set { _Translation = value; }
            }

            public TranslationStruct(string key, string english, string translation)
            {
                _Key = key;
                _English = english;
                _Translation = translation;
            }
        }

        private Configuration TheConfiguration;

        /// <summary>
        /// Holds the source list as passed in; the grid is bound to the TranslationList copy
        /// instead.
        /// </summary>
        private List<TestStrings.TestStrings.Translation> Translations;
        private List<TranslationStruct> TranslationList; // assign to ItemsSource of DataGrid

        /// <summary>
        /// Created afresh by each PrintResourceStrings call and closed there or in Dispose.
        /// </summary>
        private StreamWriter OutFile;       // for debugging
        /// <summary>
        /// Chooses the output file: 0, 1 and 2 map to three fixed names.
        /// </summary>
        private int ResourceSet;

        public TELLERATranslationStringLog()
        {
            InitializeComponent();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Closes the writer only when disposing is true, which is the path Dispose() takes.
        /// </summary>
        public override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (OutFile != null)
                {
                    OutFile.Close();
                    OutFile.Dispose();
                }
            }
        }

        /// <summary>
        /// Each call appends another three columns to the grid.
        /// </summary>
        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            TheConfiguration = RequiredConfiguration;
            SetupStringDataGrid(TranslationGridView);
        }

        /// <summary>
        /// Rebuilds TranslationList from scratch, then queues UpdateGrid so that the ItemsSource
        /// assignment happens on the UI thread.
        /// </summary>
        public void LoadStringList(TestStrings.TestStrings stringlist)
        {
            Translations = stringlist.TranslationList;
            HeaderText.Text = stringlist.HeaderText;
            ResourceSet = stringlist.ResourceSet;
            TranslationList = new List<TranslationStruct>();
            foreach (var trans in Translations)
            {
                TranslationList.Add(new TranslationStruct(trans.Key, trans.English, trans.Translated));
            }
            Dispatcher.BeginInvoke(new UpdateGridDelegate(UpdateGrid));
        }

        public delegate void UpdateGridDelegate();

        /// <summary>
        /// Each file is opened with append false, so it is overwritten, at a relative path under
        /// the working directory. For any other ResourceSet no file is opened and OutFile keeps its
        /// earlier value.
        /// </summary>
        public void PrintResourceStrings()
        {
            try
            {
                switch (ResourceSet)
                {
                    case 0:
                        OutFile = new StreamWriter("ResourceStringsTest.txt",false,System.Text.Encoding.UTF8);
                        break;
                    case 1:
                        OutFile = new StreamWriter("MoreStringsTest.txt",false, System.Text.Encoding.UTF8);
                        break;
                    case 2:
                        OutFile = new StreamWriter("EventStringsTest.txt",false, System.Text.Encoding.UTF8);
                        break;
                }

                foreach (var trans in TranslationList)
                {
                    OutFile.WriteLine(GetText(trans));
                }

                if (OutFile != null)
                {
                    OutFile.Close();
                }
            }

            catch (System.Exception ex)
            {
                // Any exception, including one from a null list or writer, is reported through a
                // ModalDialog with its message.
                ModalDialog test = new ModalDialog(ex.Message, "Oops!");
            }
        }

        private string GetText(TranslationStruct ts)
        {
            // For example, key "A", English "Yes" and translation "Si" give "A\tYes\tSi".
            return ts.Key + "\t" + ts.English + "\t" + ts.Translation;
        }

        private void UpdateGrid()
        {
            // Binds a plain List, so rows added later appear only after it is assigned again.
            TranslationGridView.ItemsSource = TranslationList;
        }

        /// <summary>
        /// Builds the Key column at 250 and two wrapping text columns at 500 each, all in 14-pt
        /// text with bold headers. Only Key can be sorted.
        /// </summary>
        private void SetupStringDataGrid(DataGrid TheDataGrid)
        {
            var TextStyleCenter0 = new Style(typeof(TextBlock));
            TextStyleCenter0.Setters.Add(new Setter { Property = FrameworkElement.HorizontalAlignmentProperty, Value = HorizontalAlignment.Center });
            TextStyleCenter0.Setters.Add(new Setter { Property = Control.FontSizeProperty, Value = ((double)14) });

            var TextStyleLeft = new Style(typeof(TextBlock));
            TextStyleLeft.Setters.Add(new Setter { Property = FrameworkElement.HorizontalAlignmentProperty, Value = HorizontalAlignment.Left });
            TextStyleLeft.Setters.Add(new Setter { Property = Control.FontSizeProperty, Value = ((double)14) });
            TextStyleLeft.Setters.Add(new Setter { Property = TextBlock.TextWrappingProperty, Value = TextWrapping.Wrap });

            var HeaderStyle = new Style();
            HeaderStyle.Setters.Add(new Setter { Property = Control.FontSizeProperty, Value = ((double)14) });
            HeaderStyle.Setters.Add(new Setter { Property = Control.FontWeightProperty, Value = FontWeights.Bold });

            // Without this, the grid would also generate columns from TranslationStruct's
            // properties.
            TheDataGrid.AutoGenerateColumns = false;
            DataGridTextColumn HeaderColumn;
            HeaderColumn = new DataGridTextColumn { Header = "Key Name", HeaderStyle = HeaderStyle };
            var b1 = new System.Windows.Data.Binding("Key");
            HeaderColumn.Binding = b1;
            HeaderColumn.Width = new DataGridLength(250);
            HeaderColumn.CanUserSort = true;
            HeaderColumn.ElementStyle = TextStyleLeft;
            TheDataGrid.Columns.Add(HeaderColumn);

            HeaderColumn = new DataGridTextColumn { Header = "English String", HeaderStyle = HeaderStyle };
            var b2 = new System.Windows.Data.Binding("English");
            HeaderColumn.Binding = b2;
            HeaderColumn.Width = new DataGridLength(500);
            HeaderColumn.CanUserSort = false;
            HeaderColumn.ElementStyle = TextStyleLeft;
            TheDataGrid.Columns.Add(HeaderColumn);

            HeaderColumn = new DataGridTextColumn { Header = "Translated String", HeaderStyle = HeaderStyle };
            var b3 = new System.Windows.Data.Binding("Translation");
            HeaderColumn.Binding = b3;
            HeaderColumn.Width = new DataGridLength(500);
            HeaderColumn.CanUserSort = false;
            HeaderColumn.ElementStyle = TextStyleLeft;
            TheDataGrid.Columns.Add(HeaderColumn);
        }
    }
}
