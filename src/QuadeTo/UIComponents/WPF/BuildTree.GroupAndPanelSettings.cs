/*
 * Builds WPF tree headers for a fire or info group, and the editable general-settings section of a
 * CIE device. It uses the shared indent field, widths derived from _TheWidth, and the loaded
 * configuration. Each builder computes indent from the level it is given and creates a header
 * sized to the remaining width. It then leaves indent one level deeper, so child rows built
 * afterwards line up beneath that header. The edit builder attaches identity, software-package and
 * front-screen rows, wiring their change and validation events to this class and to the
 * configuration.
 */
using CaldaTia;
using System.Collections.Generic;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Controls;
using System.Windows.Shell;
using System.Windows.Threading;

namespace QuadeTo.UIComponents.WPF
{
    public partial class BuildTree
    {
        #region Build Group Tree
        public HeaderTreeViewItem BuildGroupTree(int indent_level, FireInfoType type)
        {
            // The shared indent field narrows the header: if indent_size were 10 and indent_level
            // 2, the header width would be _TheWidth - 20.
            indent = indent_level * indent_size;
            HeaderTreeViewItem tree = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            // Any type other than Fire or Info leaves Text and Name unset on the returned header.
            switch (type)
            {
                case FireInfoType.Fire:
                    tree.Text = Properties.Resources.PanelGroupTabs_Fire;
                    tree.Name = "PanelGroupTabs_Fire";
                    break;
                case FireInfoType.Info:
                    tree.Text = Properties.Resources.PanelGroupTabs_Info;
                    tree.Name = "PanelGroupTabs_Info";
                    break;
            }
            // indent_level is passed by value, so only the indent field carries the deeper level
            // on to code that adds children next.
            indent_level++;
            indent = indent_level * indent_size;
            return tree;
        }
        #endregion
        #region Build Panel Settings Tree
        #region Build Panel Settings Tree for Edit
        public HeaderTreeViewItem BuildPanelSettingsTreeEdit(int indent_level, object _parent = null)
        {
            InfoTreeViewItem value;
            IdentTreeViewItem ident;
            LCDTreeViewItem lcd;
            // Only a BuildTree argument replaces TheBuildTree; null or any other object keeps the
            // current value.
            if (_parent is BuildTree v)
                TheBuildTree = v;

            TheCIE = _TheConfig.GetCIEDevice();
            List<string> packages = new List<string>();
            foreach (BasicDescriptionLookup<SoftwarePackages>.ValueClass package_value in BasicDescriptionLookup<SoftwarePackages>.Choices)
            {
                int fi_tot = 0;
                int fi_av = 0;
                int fi_sys = 0;
                int info_tot = 0;
                int info_av = 0;
                _TheConfig.GetPackDimensions((SoftwarePackages)package_value.Value, ref fi_tot, ref fi_av,
                    ref fi_sys, ref info_tot, ref info_av);
                // A package is collected only when its value is non-zero, its fi_tot reaches the
                // highest used Fire address and its fi_sys reaches the highest used Info address.
                if ((package_value.Value != 0) &&
                    (fi_tot >= _TheConfig.GetHighestUsedAddress(FireInfoType.Fire, false)) &&
                    (fi_sys >= _TheConfig.GetHighestUsedAddress(FireInfoType.Info, false)))
                {
                    packages.Add(package_value.Description);
                }
            }
            indent = indent_level * indent_size;
            HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Properties.Resources.CIE_General_Tab,
                Name = "CIE_General_Tab"
            };
            indent_level++;
            indent = indent_level * indent_size;

            // Rows below the header use the deeper indent computed just above, so each is one
            // indent_size narrower than the header.
            ident = new IdentTreeViewItem(_TheWidth - indent, TheCIE)
            {
                Tag = indent_level
            };
            ident.DataContext = TheCIE;
            ident.Property.Text = Properties.Resources.Device_Edit_002;
            ident.Name = "CIE_General_SystemIdent";
            ident.Text = TheCIE.GetIdent();
            ident.CanEdit = true;
            ident.ParentNodeName = HeaderTreeItem.Name;
            ident.OnNodeChanged += TreeItem_OnNodeChanged;
            // Identity edits are also passed to the configuration's validation handler, besides
            // raising node changes here.
            ident.OnValidate += _TheConfig.Ident_OnValidate;
            HeaderTreeItem.Items.Add(ident);

            value = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            value.Property.Text = Properties.Resources.CIE_General_SoftwarePack;
            value.Value.Text = TheCIE.Software_Package.Description;
            value.Name = "CIE_General_SoftwarePack";
            HeaderTreeItem.Items.Add(value);

            lcd = new LCDTreeViewItem(_TheWidth - indent, 2u, 20u)
            {
                Tag = indent_level
            };
            lcd.Property.Text = Properties.Resources.CIE_General_FrontScreen;
            // The front-screen row edits the first location text; LocationIndex and the
            // OnTextChanged subscription both refer to index 0, so they must change together.
            lcd.Text = TheCIE.LocationTexts[0];
            lcd.LocationIndex = 0;
            lcd.Name = "CIE_General_FrontScreen";
            lcd.CanEdit = true;
            lcd.ParentNodeName = HeaderTreeItem.Name;
            lcd.OnTextChanged += TheCIE.LocationTexts[0].OnTextChanged;
            lcd.OnNodeChanged += TreeItem_OnNodeChanged;
            lcd.SetupUIComponent(_TheConfig, TheCIE);
            HeaderTreeItem.Items.Add(lcd);
            return HeaderTreeItem;
        }
        #endregion
        #endregion
    }
}
