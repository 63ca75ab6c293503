using System.Linq;

namespace QuadeTo
{
    /// <summary>
    /// The bill of materials of the configuration: description, variation, quantity and product
    /// code of the panel, its software and every device type (the lines of FlattenBOM, whose
    /// columns are separated by '`').
    /// </summary>
    public partial class TELLERA_ProductCodeView : TELLERAWorkArea
    {
        public TELLERA_ProductCodeView()
        {
            InitializeComponent();
        }

        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            ProductCodeGrid.ItemsSource = RequiredConfiguration.FlattenBOM()
                .Select(line => (line.Text + "```").Split('`')).ToList();
        }
    }
}
