/*
 * Defines a cell type that derives from the WPF Border and adds no members of its own. The using
 * aliases pick the WPF versions of names that System.Windows.Forms and System.Drawing also define.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using MessageBox = System.Windows.MessageBox;
using FontFamily = System.Windows.Media.FontFamily;
using Image = System.Windows.Controls.Image;
using TabControl = System.Windows.Controls.TabControl;
using TextBox = System.Windows.Controls.TextBox;
using TreeView = System.Windows.Controls.TreeView;
using MenuItem = System.Windows.Controls.MenuItem;
using ToolTip = System.Windows.Controls.ToolTip;
using System.Windows.Media.Effects;
using static System.Net.Mime.MediaTypeNames;
using System.Windows.Threading;

namespace QuadeTo
{
    // EMSCIECell :  Class for a CIE Cell.
    public class EMSCIECell : Border  //Inherits Border
    {
        /// <summary>
        /// Empty; only Border's parameterless constructor runs, so a new cell starts with no child
        /// and Border's default brushes and thickness.
        /// </summary>
        public EMSCIECell()
        {

        }
    }



}
