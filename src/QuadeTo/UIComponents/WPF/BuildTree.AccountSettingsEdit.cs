/*
 * Builds the editable account-settings branch of the tree: a root header holding six section
 * headers, each filled with rows created from the CIE device configuration returned by
 * _TheConfig.GetCIEDevice(). The location rows and the panel IP, gateway and netmask rows are
 * editable text items. Their change events are handed to the matching configuration field objects.
 * Installer IDs, IP and GPRS connection details and the other panel details appear as read-only
 * info items. Every per-panel value appears twice, under an internal and an external sub-header,
 * by indexing the setting with InternalExternalType.Int or Ext. The fields indent and
 * HeaderTreeItem are shared with the rest of BuildTree and are overwritten by each call, and each
 * item's width is _TheWidth minus indent at the moment the item is constructed.
 */
using QuadeTo.UIComponents.WPF;
using CaldaTia;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Controls;
using QuadeTo.Properties;

namespace QuadeTo.UIComponents.WPF
{
    public partial class BuildTree
    {
        #region Generated Code for Account Settings Tree
        /// <summary>
        /// Returns the root header for the account tab with all sections attached. indent_level is
        /// the depth of that root, and the items below it reach up to three further levels, each
        /// shifted by indent_size. indent_level is a value parameter, so the increments and
        /// decrements inside are local bookkeeping only, while the width of each item depends on
        /// the shared indent field being recomputed after every change of level.
        /// </summary>
        public HeaderTreeViewItem BuildAccountSettingsTreeEdit(int indent_level, object _parent = null)
        {
            // _parent is optional, and only a BuildTree replaces TheBuildTree. A null or any other
            // object leaves the current value in place, because the is test is false for both.
            if (_parent is BuildTree) TheBuildTree = _parent as BuildTree;
            // Every row below reads from this one configuration object, and the read-only rows
            // copy their values from it once, at build time.
            CaldaTia.CIE TheCIEConfig = _TheConfig.GetCIEDevice();

            // Scratch references reused for every section and row. Each item is finished and added
            // to its parent before the next assignment replaces the reference, so reusing the
            // variables loses nothing.
            HeaderTreeViewItem header;
            HeaderTreeViewItem child;
            InfoTreeViewItem infoChild;
            TextTreeViewItem textChild;

            // Example with an assumed indent_size of 10 and _TheWidth of 300, called with
            // indent_level 0: the root is 300 wide, section headers 290, location rows and Int/Ext
            // sub-headers 280, and the rows under those sub-headers 270.
            indent = indent_level * indent_size;
            // Creates the root and stores it in the shared HeaderTreeItem field, replacing any
            // tree built by an earlier call. Tag carries the depth, and every item below records
            // its own depth the same way.
            HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.CIE_Account_Tab, Name = "CIE_Account_Tab" };

            #region CIE_Account_Tab_indent_level
            // Section headers sit one level below the root, so the level and the indent are raised
            // before the first one is built.
            indent_level++;
            indent = indent_level * indent_size;

            #region Account_gbLocation
            // Each section header is created before indent_level is raised, so it takes the width
            // of its own level and its rows take the next one.
            header = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Account_gbLocation, Name = "Account_gbLocation" };
            indent_level++;
            indent = indent_level * indent_size;

            #region Account_Company
            // Location rows are editable text items: Property.Text holds the localized label and
            // Text holds the current value read from AccountSettings.
            textChild = new TextTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            textChild.Property.Text = Properties.Resources.Account_Company;
            textChild.Text = TheCIEConfig.AccountSettings.Company;
            textChild.Name = "Account_Company";
            // CanEdit set to true, together with the handler subscribed below, is what separates
            // these rows from the read-only InfoTreeViewItem rows in later sections.
            textChild.CanEdit = true;
            // Subscribes the Company field object's own OnTextChanged method to the item's event,
            // so that field is notified when this row changes. Each editable row is wired to the
            // same field it was filled from; a mismatch would send edits to a different setting
            // than the one displayed.
            textChild.OnTextChanged += new StructuredText.TextChanged(TheCIEConfig.AccountSettings.Company.OnTextChanged);
            // Rows are added in the order they should appear under the section header.
            header.Items.Add(textChild);
            #endregion // Account_Company

            #region Account_Address1
            textChild = new TextTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            textChild.Property.Text = Properties.Resources.Account_Address1;
            textChild.Text = TheCIEConfig.AccountSettings.AddressLine1;
            textChild.Name = "Account_Address1";
            textChild.CanEdit = true;
            textChild.OnTextChanged += new StructuredText.TextChanged(TheCIEConfig.AccountSettings.AddressLine1.OnTextChanged);
            header.Items.Add(textChild);
            #endregion // Account_Address1

            #region Account_Address2
            textChild = new TextTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            textChild.Property.Text = Properties.Resources.Account_Address2;
            textChild.Text = TheCIEConfig.AccountSettings.AddressLine2;
            textChild.Name = "Account_Address2";
            textChild.CanEdit = true;
            textChild.OnTextChanged += new StructuredText.TextChanged(TheCIEConfig.AccountSettings.AddressLine2.OnTextChanged);
            header.Items.Add(textChild);
            #endregion // Account_Address2

            #region Account_Town
            textChild = new TextTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            textChild.Property.Text = Properties.Resources.Account_Town;
            textChild.Text = TheCIEConfig.AccountSettings.Town;
            textChild.Name = "Account_Town";
            textChild.CanEdit = true;
            textChild.OnTextChanged += new StructuredText.TextChanged(TheCIEConfig.AccountSettings.Town.OnTextChanged);
            header.Items.Add(textChild);
            #endregion // Account_Town

            #region Account_PostCode
            textChild = new TextTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            textChild.Property.Text = Properties.Resources.Account_PostCode;
            textChild.Text = TheCIEConfig.AccountSettings.PostCode;
            textChild.Name = "Account_PostCode";
            textChild.CanEdit = true;
            textChild.OnTextChanged += new StructuredText.TextChanged(TheCIEConfig.AccountSettings.PostCode.OnTextChanged);
            header.Items.Add(textChild);
            #endregion // Account_PostCode

            #region Account_Country
            textChild = new TextTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            textChild.Property.Text = Properties.Resources.Account_Country;
            textChild.Text = TheCIEConfig.AccountSettings.Country;
            textChild.Name = "Account_Country";
            textChild.CanEdit = true;
            textChild.OnTextChanged += new StructuredText.TextChanged(TheCIEConfig.AccountSettings.Country.OnTextChanged);
            header.Items.Add(textChild);
            #endregion // Account_Country

            // Back to the section level before the header is attached, so the next section header
            // is built at the same width as this one.
            indent_level--;
            indent = indent_level * indent_size;
            // The section is attached to the root only after all of its rows are in place.
            HeaderTreeItem.Items.Add(header);
            #endregion // Account_gbLocation

            #region Account_gbInstallerID
            // Installer IDs are split into internal and external sub-headers, which adds one more
            // level of depth than the location rows have.
            header = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Account_gbInstallerID, Name = "Account_gbInstallerID" };
            indent_level++;
            indent = indent_level * indent_size;

            #region Account_InstallerID_Int
            // Sub-header for the internal side. Its label reuses the PanelDisables_IntComms
            // resource, and its Name follows the Communications_ pattern rather than the Account_
            // one.
            child = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = global::QuadeTo.Properties.Resources.PanelDisables_IntComms, Name = "Communications_Int_Ident" };
            indent_level++;
            indent = indent_level * indent_size;

            // Installer IDs are InfoTreeViewItem rows with a separate Value text, no CanEdit and
            // no handler, so they are display-only in this tree.
            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_InstallerID;
            // Indexed by InternalExternalType.Int; the matching external row below reads the same
            // setting with Ext.
            infoChild.Value.Text = TheCIEConfig.AccountSettings.InstallerID[global::CaldaTia.InternalExternalType.Int];
            infoChild.Name = "Account_InstallerID_Int";
            child.Items.Add(infoChild);

            // Here the sub-header is attached before the depth is restored, and in the Ext block
            // after it. Either order works, because Items.Add does not read indent; only item
            // construction does.
            header.Items.Add(child);

            // Restores the sub-header level so the Ext sub-header is built at the same width as
            // the Int one.
            indent_level--;
            indent = indent_level * indent_size;
            #endregion // Account_InstallerID_Int

            #region Account_InstallerID_Ext
            child = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = global::QuadeTo.Properties.Resources.PanelDisables_ExtComms, Name = "Communications_Ext_Ident" };
            indent_level++;
            indent = indent_level * indent_size;

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_InstallerID;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.InstallerID[global::CaldaTia.InternalExternalType.Ext];
            infoChild.Name = "Account_InstallerID_Ext";
            child.Items.Add(infoChild);

            indent_level--;
            indent = indent_level * indent_size;

            header.Items.Add(child);
            #endregion // Account_InstallerID_Ext

            // Returns from the sub-header level to the section level before the next section
            // header is built.
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(header);
            #endregion // Account_gbInstallerID

            #region Account_gbPanelIP
            // Panel IP section: unlike the installer IDs, its rows are editable, with three per
            // side for address, gateway and netmask.
            header = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Account_gbPanelIP, Name = "Account_gbPanelIP" };
            indent_level++;
            indent = indent_level * indent_size;

            #region Account_IP_Address_Int
            // Internal sub-header for the panel IP rows, which are built one level deeper.
            child = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = global::QuadeTo.Properties.Resources.PanelDisables_IntComms, Name = "Communications_Int_PanelIP" };
            indent_level++;
            indent = indent_level * indent_size;

            textChild = new TextTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            textChild.Property.Text = Properties.Resources.Account_IP_Address;
            // Text comes from the Int element of IP_Address_CIE, and the handler below is
            // subscribed on the same indexed element. Both must use the same index for an edit to
            // reach the value that was shown.
            textChild.Text = TheCIEConfig.AccountSettings.IP_Address_CIE[global::CaldaTia.InternalExternalType.Int];
            textChild.Name = "Account_IP_Address_Int";
            textChild.CanEdit = true;
            textChild.OnTextChanged += new StructuredText.TextChanged(TheCIEConfig.AccountSettings.IP_Address_CIE[global::CaldaTia.InternalExternalType.Int].OnTextChanged);
            child.Items.Add(textChild);

            // Gateway row under the same internal sub-header and at the same depth, so indent is
            // not recomputed between rows.
            textChild = new TextTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            textChild.Property.Text = Properties.Resources.Account_Gateway;
            textChild.Text = TheCIEConfig.AccountSettings.Default_Gateway[global::CaldaTia.InternalExternalType.Int];
            textChild.Name = "Account_Gateway_Int";
            textChild.CanEdit = true;
            textChild.OnTextChanged += new StructuredText.TextChanged(TheCIEConfig.AccountSettings.Default_Gateway[global::CaldaTia.InternalExternalType.Int].OnTextChanged);
            child.Items.Add(textChild);

            textChild = new TextTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            textChild.Property.Text = Properties.Resources.Account_Netmask;
            textChild.Text = TheCIEConfig.AccountSettings.Netmask[global::CaldaTia.InternalExternalType.Int];
            textChild.Name = "Account_Netmask_Int";
            textChild.CanEdit = true;
            textChild.OnTextChanged += new StructuredText.TextChanged(TheCIEConfig.AccountSettings.Netmask[global::CaldaTia.InternalExternalType.Int].OnTextChanged);
            child.Items.Add(textChild);

            // Leaves the row level before the Ext sub-header is created.
            indent_level--;
            indent = indent_level * indent_size;

            header.Items.Add(child);
            #endregion // Account_IP_Address_Int

            #region Account_IP_Address_Ext
            // The external side mirrors the internal block above, with every indexer switched to
            // InternalExternalType.Ext and every Name ending in _Ext.
            child = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = global::QuadeTo.Properties.Resources.PanelDisables_ExtComms, Name = "Communications_Ext_PanelIP" };
            indent_level++;
            indent = indent_level * indent_size;

            textChild = new TextTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            textChild.Property.Text = Properties.Resources.Account_IP_Address;
            textChild.Text = TheCIEConfig.AccountSettings.IP_Address_CIE[global::CaldaTia.InternalExternalType.Ext];
            textChild.Name = "Account_IP_Address_Ext";
            textChild.CanEdit = true;
            textChild.OnTextChanged += new StructuredText.TextChanged(TheCIEConfig.AccountSettings.IP_Address_CIE[global::CaldaTia.InternalExternalType.Ext].OnTextChanged);
            child.Items.Add(textChild);

            textChild = new TextTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            textChild.Property.Text = Properties.Resources.Account_Gateway;
            textChild.Text = TheCIEConfig.AccountSettings.Default_Gateway[global::CaldaTia.InternalExternalType.Ext];
            textChild.Name = "Account_Gateway_Ext";
            textChild.CanEdit = true;
            textChild.OnTextChanged += new StructuredText.TextChanged(TheCIEConfig.AccountSettings.Default_Gateway[global::CaldaTia.InternalExternalType.Ext].OnTextChanged);
            child.Items.Add(textChild);

            textChild = new TextTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            textChild.Property.Text = Properties.Resources.Account_Netmask;
            textChild.Text = TheCIEConfig.AccountSettings.Netmask[global::CaldaTia.InternalExternalType.Ext];
            textChild.Name = "Account_Netmask_Ext";
            textChild.CanEdit = true;
            textChild.OnTextChanged += new StructuredText.TextChanged(TheCIEConfig.AccountSettings.Netmask[global::CaldaTia.InternalExternalType.Ext].OnTextChanged);
            child.Items.Add(textChild);

            indent_level--;
            indent = indent_level * indent_size;

            header.Items.Add(child);
            #endregion // Account_IP_Address_Ext

            // Section level again before the IP connection header is built.
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(header);
            #endregion // Account_gbPanelIP

            #region Account_gbIPConn
            // IP connection section: an address and a port for each side, both shown as read-only
            // info rows.
            header = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Account_gbIPConn, Name = "Account_gbIPConn" };
            indent_level++;
            indent = indent_level * indent_size;

            #region <stringTable id="" desc="Account_IP_by_IP_Int" oldid="Account_IP_by_IP_Int" group="" index="-1" addto="false" Properties="False" numperrow="1">
            child = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = global::QuadeTo.Properties.Resources.PanelDisables_IntComms, Name = "Communications_Int_IP" };
            indent_level++;
            indent = indent_level * indent_size;

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_IP_by_IP;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.IP_Addresses_via_IP[global::CaldaTia.InternalExternalType.Int];
            infoChild.Name = "Account_IP_by_IP_Int";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_Port_by_IP;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.IP_Ports_via_IP[global::CaldaTia.InternalExternalType.Int];
            infoChild.Name = "Account_Port_by_IP_Int";
            child.Items.Add(infoChild);

            indent_level--;
            indent = indent_level * indent_size;
            header.Items.Add(child);
            #endregion // Account_IP_by_IP_Int
            #region <stringTable id="" desc="Account_IP_by_IP_Ext" oldid="Account_IP_by_IP_Ext" group="" index="-1" addto="false" Properties="False" numperrow="1">
            // External counterpart of the block above; the rows read the Ext element of the same
            // two settings.
            child = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = global::QuadeTo.Properties.Resources.PanelDisables_ExtComms, Name = "Communications_Ext_IP" };
            indent_level++;
            indent = indent_level * indent_size;

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_IP_by_IP;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.IP_Addresses_via_IP[global::CaldaTia.InternalExternalType.Ext];
            infoChild.Name = "Account_IP_by_IP_Ext";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_Port_by_IP;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.IP_Ports_via_IP[global::CaldaTia.InternalExternalType.Ext];
            infoChild.Name = "Account_Port_by_IP_Ext";
            child.Items.Add(infoChild);

            indent_level--;
            indent = indent_level * indent_size;
            header.Items.Add(child);
            #endregion // Account_IP_by_IP_Ext

            // Section level again before the GPRS header is built.
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(header);
            #endregion // Account_gbIPConn

            #region Account_gbGPRSConn
            // GPRS section: access point, IP address and port for each side, all as read-only info
            // rows.
            header = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Account_gbGPRSConn, Name = "Account_gbGPRSConn" };
            indent_level++;
            indent = indent_level * indent_size;

            #region Account_GPRS_Accesspoint_Int
            child = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = global::QuadeTo.Properties.Resources.PanelDisables_IntComms, Name = "Communications_Int_GPRS" };
            indent_level++;
            indent = indent_level * indent_size;

            // Access point, address and port are all read from the Int element of their settings,
            // matching the sub-header they sit under.
            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_GPRS_Accesspoint;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.GPRS_Accesspoint[global::CaldaTia.InternalExternalType.Int];
            infoChild.Name = "Account_GPRS_Accesspoint_Int";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_IP_by_GPRS;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.IP_Addresses_via_GPRS[global::CaldaTia.InternalExternalType.Int];
            infoChild.Name = "Account_IP_by_GPRS_Int";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_Port_by_GPRS;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.IP_Ports_via_GPRS[global::CaldaTia.InternalExternalType.Int];
            infoChild.Name = "Account_Port_by_GPRS_Int";
            child.Items.Add(infoChild);

            indent_level--;
            indent = indent_level * indent_size;
            header.Items.Add(child);
            #endregion // Account_GPRS_Accesspoint_Int

            #region Account_GPRS_Accesspoint_Ext
            // External GPRS sub-header, built at the same depth as the internal one because the
            // level was restored just before.
            child = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = global::QuadeTo.Properties.Resources.PanelDisables_ExtComms, Name = "Communications_Ext_GPRS" };
            indent_level++;
            indent = indent_level * indent_size;

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_GPRS_Accesspoint;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.GPRS_Accesspoint[global::CaldaTia.InternalExternalType.Ext];
            infoChild.Name = "Account_GPRS_Accesspoint_Ext";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_IP_by_GPRS;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.IP_Addresses_via_GPRS[global::CaldaTia.InternalExternalType.Ext];
            infoChild.Name = "Account_IP_by_GPRS_Ext";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_Port_by_GPRS;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.IP_Ports_via_GPRS[global::CaldaTia.InternalExternalType.Ext];
            infoChild.Name = "Account_Port_by_GPRS_Ext";
            child.Items.Add(infoChild);

            indent_level--;
            indent = indent_level * indent_size;
            header.Items.Add(child);
            #endregion // Account_GPRS_Accesspoint_Ext

            // Section level again before the last section header is built.
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(header);
            #endregion // Account_gbGPRSConn

            #region Account_gbOther
            // Last section, holding five read-only rows per side: paths list, MAC address, panel
            // type, SIM number and protocol version.
            header = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Account_gbOther, Name = "Account_gbOther" };
            indent_level++;
            indent = indent_level * indent_size;

            #region Account_PathsList_Int
            child = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = global::QuadeTo.Properties.Resources.PanelDisables_IntComms, Name = "Communications_Int_Other" };
            indent_level++;
            indent = indent_level * indent_size;

            // The paths list is assigned straight to Value.Text and is not split into separate
            // rows here.
            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_PathsList;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.PathsList[global::CaldaTia.InternalExternalType.Int];
            infoChild.Name = "Account_PathsList_Int";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_MACAddress;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.MAC_Address[global::CaldaTia.InternalExternalType.Int];
            infoChild.Name = "Account_MACAddress_Int";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_PanelType;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.PanelType[global::CaldaTia.InternalExternalType.Int];
            infoChild.Name = "Account_PanelType_Int";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_SIM_GSM_Number;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.SIM_GSM_Number[global::CaldaTia.InternalExternalType.Int];
            infoChild.Name = "Account_SIM_GSM_Number_Int";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_ProtocolVersion;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.ProtocolVersion[global::CaldaTia.InternalExternalType.Int];
            infoChild.Name = "Account_ProtocolVersion_Int";
            child.Items.Add(infoChild);

            // Back to the sub-header level so the Ext sub-header lines up with the Int one.
            indent_level--;
            indent = indent_level * indent_size;

            header.Items.Add(child);
            #endregion // Account_PathsList_Int

            #region Account_PathsList_Ext
            // External sub-header for the last section; its five rows mirror the internal ones
            // with the Ext index.
            child = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = global::QuadeTo.Properties.Resources.PanelDisables_ExtComms, Name = "Communications_Ext_Other" };
            indent_level++;
            indent = indent_level * indent_size;

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_PathsList;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.PathsList[global::CaldaTia.InternalExternalType.Ext];
            infoChild.Name = "Account_PathsList_Ext";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_MACAddress;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.MAC_Address[global::CaldaTia.InternalExternalType.Ext];
            infoChild.Name = "Account_MACAddress_Ext";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_PanelType;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.PanelType[global::CaldaTia.InternalExternalType.Ext];
            infoChild.Name = "Account_PanelType_Ext";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_SIM_GSM_Number;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.SIM_GSM_Number[global::CaldaTia.InternalExternalType.Ext];
            infoChild.Name = "Account_SIM_GSM_Number_Ext";
            child.Items.Add(infoChild);

            infoChild = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoChild.Property.Text = Properties.Resources.Account_ProtocolVersion;
            infoChild.Value.Text = TheCIEConfig.AccountSettings.ProtocolVersion[global::CaldaTia.InternalExternalType.Ext];
            infoChild.Name = "Account_ProtocolVersion_Ext";
            child.Items.Add(infoChild);

            // Depth is back at the sub-header level, and the finished Ext sub-header is attached
            // next.
            indent_level--;
            indent = indent_level * indent_size;

            header.Items.Add(child);
            #endregion // Account_PathsList_Ext

            // Attaching this header completes the sixth and last section of the root.
            HeaderTreeItem.Items.Add(header);
            #endregion // Account_gbOther

            #endregion // CIE_Account_Tab_indent_level

            // Returns the same object now held in HeaderTreeItem; where it is inserted is up to
            // the caller.
            return HeaderTreeItem;
        }
        #endregion
    }
}
