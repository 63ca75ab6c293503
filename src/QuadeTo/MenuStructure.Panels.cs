using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using QuadeTo.UIComponents.WPF;

namespace QuadeTo
{
    /// <summary>
    /// The parts of the menu model that need the menu panels and the button control.
    /// </summary>
    public partial class MenuStructure
    {
        /// <summary>
        /// Adding devices is done from the tabbed menu; every other section lists its actions in
        /// the standard panel.
        /// </summary>
        partial void SetPanelTypes()
        {
            foreach (TELLERAMenuItem Section in Level1Items.SelectMany(Top => Top.SubItems))
                Section.MenuType = Section.ClickedEvent == MenuEvents.AddDevices ? typeof(TELLERA_UI_TabbedMenu) : typeof(MenuPanelLevel3Standard);
        }

        public partial class TELLERAMenuItem
        {
            partial void Draw(Color Colour, ref BitmapImage Face)
            {
                Face = TELLERAButton.CreateImage(Colour, Img_Button1.GetImage(), Img_Button1_overlay1.GetImage(), Image, default(Color));
            }
        }
    }
}
