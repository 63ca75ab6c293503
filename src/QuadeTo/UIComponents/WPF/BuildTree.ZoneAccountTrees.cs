/*
 * Builds two WPF trees from configuration data: one lists fire and info zones, optionally with
 * each fire zone's devices, and one lists the CIE device's account settings in six groups, five of
 * them split into Int and Ext sub-headers. Both methods share the class members indent,
 * indent_size, _TheWidth, _TheConfig and HeaderTreeItem. At each depth, indent becomes
 * indent_level times indent_size, new items get width _TheWidth minus indent, and Tag holds the
 * level. Each call replaces HeaderTreeItem, so a caller must keep the returned root to hold an
 * earlier tree.
 */
using QuadeTo.Properties;
using System;

namespace QuadeTo.UIComponents.WPF
{
    public partial class BuildTree
    {
        /// <summary>
        /// Returns a root header at indent_level with two children, a fire-zone header and an
        /// info-zone header, each one level deeper and holding one info item per zone; when
        /// PopulateZones is true, each fire zone also gets one child per device in that zone, one
        /// more level down.
        /// </summary>
        public HeaderTreeViewItem BuildZoneOptionsTree(int indent_level, Boolean PopulateZones)
        {
            // Width shrinks with depth, e.g. with _TheWidth 400 and indent_size 20, a call with
            // indent_level 1 gives the root 380, the fire header 360, zone items 340 and device
            // items 320.
            indent = indent_level * indent_size;
            HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.CIE_Zone_Tab, Name = "CIE_Zone_Tab" };
            // indent_level is a by-value parameter used as a running depth counter; each increment
            // is matched by a later decrement so siblings built afterwards land back on the same
            // level.
            indent_level++;
            indent = indent_level * indent_size;

            // The fire header is created but only attached to the root after all its zone children
            // are added, at the step that follows the zone loop.
            HeaderTreeViewItem headerTreeViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelZoneTabs_Fire, Name = "PanelZoneTabs_Fire" };
            indent_level++;
            indent = indent_level * indent_size;
            InfoTreeViewItem infoTreeViewItem;
            // An empty FireList still yields the fire header, just with no children.
            foreach (var zone in _TheConfig.Zones.FireList)
            {
                infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
                infoTreeViewItem.Property.Text = Properties.Resources.Device_Edit_007 + " " + zone.ID.ToString();
                // TrimEnd(' ') strips trailing spaces only, so a stored name like "Hall   " shows
                // as "Hall" while tabs or leading spaces stay.
                infoTreeViewItem.Value.Text = zone.ZoneName.ToString().TrimEnd(' ');
                // The FZone_ prefix keeps a fire zone's Name distinct from an info zone with the
                // same ID, which uses IZone_.
                infoTreeViewItem.Name = "FZone_" + zone.ID.ToString();

                // Devices are only listed under fire zones; the info-zone loop further down has no
                // equivalent branch.
                if (PopulateZones)
                {
                    // The depth is raised only around the device loop, so the zone item itself
                    // keeps the level set before the loop.
                    indent_level++;
                    indent = indent_level * indent_size;
                    // Devices come from _TheConfig per zone ID, so each zone's children are
                    // whatever GetAllFireDevicesByZone returns for that ID, in that order.
                    foreach (var device in _TheConfig.GetAllFireDevicesByZone(zone.ID))
                    {
                        var Info_TreeItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
                        string FireInfo;
                        // The label prefix depends on the device's FireInfoType: Fire and Info
                        // each map to their own resource string.
                        switch (device.FireInfoType.Value)
                        {
                            case CaldaTia.FireInfoType.Fire:
                                FireInfo = Properties.Resources.Device_Edit_035;
                                break;
                            case CaldaTia.FireInfoType.Info:
                                FireInfo = Properties.Resources.Device_Edit_036;
                                break;
                            // Any other type gets an empty prefix, so the property text then
                            // starts with a space before the address.
                            default:
                                FireInfo = "";
                                break;
                        }

                        // The address appears both in the visible property text and in the item's
                        // Name.
                        Info_TreeItem.Property.Text = FireInfo + " " + device.GetAddress().ToString();
                        Info_TreeItem.Value.Text = device.GetLocation();
                        // The Name uses the device address alone, without the zone ID.
                        Info_TreeItem.Name = "FZone_Dev_" + device.GetAddress().ToString();
                        infoTreeViewItem.Items.Add(Info_TreeItem);
                    }
                    // Depth drops back to the zone level here so the next zone in the loop is
                    // built at the same width as this one.
                    indent_level--;
                    indent = indent_level * indent_size;
                }

                // The zone item is added to the fire header after its device children, whether or
                // not any were added.
                headerTreeViewItem.Items.Add(infoTreeViewItem);

            }
            // Returns to the level just under the root, so the info header below is a sibling of
            // the fire header.
            indent_level--;
            indent = indent_level * indent_size;

            // Attaching here finishes the fire branch; headerTreeViewItem is then reused for the
            // info branch.
            HeaderTreeItem.Items.Add(headerTreeViewItem);

            // Same depth and width as the fire header, since indent was restored above.
            headerTreeViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelZoneTabs_Info, Name = "PanelZoneTabs_Info" };
            indent_level++;
            indent = indent_level * indent_size;
            // Info zones are listed with the same label and trimmed name as fire zones but never
            // get device children.
            foreach (var zone in _TheConfig.Zones.InfoList)
            {
                infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
                infoTreeViewItem.Property.Text = Properties.Resources.Device_Edit_007 + " " + zone.ID.ToString();
                infoTreeViewItem.Value.Text = zone.ZoneName.ToString().TrimEnd(' ');
                infoTreeViewItem.Name = "IZone_" + zone.ID.ToString();
                headerTreeViewItem.Items.Add(infoTreeViewItem);
            }
            indent_level--;
            indent = indent_level * indent_size;

            HeaderTreeItem.Items.Add(headerTreeViewItem);

            // Returns the same object now held in HeaderTreeItem.
            return HeaderTreeItem;

        }

        /// <summary>
        /// Returns a root header at indent_level whose six group headers sit one level down;
        /// Location holds six items directly, and each other group holds an Int and an Ext
        /// sub-header one level further, whose items sit one more level down.
        /// </summary>
        public HeaderTreeViewItem BuildAccountSettingsTree(int indent_level)
        {
            HeaderTreeViewItem headerTreeViewItem;
            HeaderTreeViewItem headerTreeViewItem2;
            InfoTreeViewItem infoTreeViewItem;

            // The CIE device is fetched once and every value below reads from its AccountSettings.
            CaldaTia.CIE cie = _TheConfig.GetCIEDevice();
            indent = indent_level * indent_size;
            // Root for this tree; assigning it replaces any tree previously held in
            // HeaderTreeItem, including one from BuildZoneOptionsTree.
            HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.CIE_Account_Tab, Name = "CIE_Account_Tab" };
            indent_level++;
            indent = indent_level * indent_size;

            // Location group: the only group whose values are not split into Int and Ext.
            headerTreeViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Account_gbLocation, Name = "Account_gbLocation" };
            indent_level++;
            indent = indent_level * indent_size;
            // The six location items share one depth and width, since indent is not changed
            // between them.
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_Company;
            infoTreeViewItem.Value.Text = cie.AccountSettings.Company.ToString();
            infoTreeViewItem.Name = "Account_Company";
            headerTreeViewItem.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_Address1;
            infoTreeViewItem.Value.Text = cie.AccountSettings.AddressLine1.ToString();
            infoTreeViewItem.Name = "Account_Address1";
            headerTreeViewItem.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_Address2;
            infoTreeViewItem.Value.Text = cie.AccountSettings.AddressLine2.ToString();
            infoTreeViewItem.Name = "Account_Address2";
            headerTreeViewItem.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_Town;
            infoTreeViewItem.Value.Text = cie.AccountSettings.Town.ToString();
            infoTreeViewItem.Name = "Account_Town";
            headerTreeViewItem.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_PostCode;
            infoTreeViewItem.Value.Text = cie.AccountSettings.PostCode.ToString();
            infoTreeViewItem.Name = "Account_PostCode";
            headerTreeViewItem.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_Country;
            infoTreeViewItem.Value.Text = cie.AccountSettings.Country.ToString();
            infoTreeViewItem.Name = "Account_Country";
            headerTreeViewItem.Items.Add(infoTreeViewItem);
            // Back to the group level before the next group header is created, so all groups share
            // one width.
            indent_level--;
            indent = indent_level * indent_size;

            HeaderTreeItem.Items.Add(headerTreeViewItem);

            // Installer ID group: one value per side, read by indexing InstallerID with
            // InternalExternalType.
            headerTreeViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Account_gbInstallerID, Name = "Account_gbInstallerID" };
            indent_level++;
            indent = indent_level * indent_size;

            // Every group's Int sub-header shows the same resource text, so the Name carries a
            // group-specific suffix (_Ident here) to tell them apart.
            headerTreeViewItem2 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelDisables_IntComms, Name = "Communications_Int_Ident" };
            indent_level++;
            indent = indent_level * indent_size;
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_InstallerID;
            // Int and Ext values come from the same indexed member; only the key differs.
            infoTreeViewItem.Value.Text = cie.AccountSettings.InstallerID[CaldaTia.InternalExternalType.Int];
            infoTreeViewItem.Name = "Account_InstallerID_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            headerTreeViewItem.Items.Add(headerTreeViewItem2);
            // Dropping to the sub-header level before building Ext makes the Ext header a sibling
            // of Int rather than its child.
            indent_level--;
            indent = indent_level * indent_size;
            // Ext sub-header, built at the same width as the Int one just above.
            headerTreeViewItem2 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelDisables_ExtComms, Name = "Communications_Ext_Ident" };
            indent_level++;
            indent = indent_level * indent_size;
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_InstallerID;
            infoTreeViewItem.Value.Text = cie.AccountSettings.InstallerID[CaldaTia.InternalExternalType.Ext];
            infoTreeViewItem.Name = "Account_InstallerID_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            indent_level--;
            indent = indent_level * indent_size;
            headerTreeViewItem.Items.Add(headerTreeViewItem2);
            // Returns to the group level so the next group header lines up with this one.
            indent_level--;
            indent = indent_level * indent_size;

            HeaderTreeItem.Items.Add(headerTreeViewItem);

            // Panel IP group: address, gateway and netmask for each side.
            headerTreeViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Account_gbPanelIP, Name = "Account_gbPanelIP" };
            indent_level++;
            indent = indent_level * indent_size;

            headerTreeViewItem2 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelDisables_IntComms, Name = "Communications_Int_PanelIP" };
            indent_level++;
            indent = indent_level * indent_size;
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_IP_Address;
            // These three values are converted with ToString, whereas most other groups assign the
            // indexed value straight to Text.
            infoTreeViewItem.Value.Text = cie.AccountSettings.IP_Address_CIE[CaldaTia.InternalExternalType.Int].ToString();
            infoTreeViewItem.Name = "Account_IP_Address_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_Gateway;
            infoTreeViewItem.Value.Text = cie.AccountSettings.Default_Gateway[CaldaTia.InternalExternalType.Int].ToString();
            infoTreeViewItem.Name = "Account_Gateway_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_Netmask;
            infoTreeViewItem.Value.Text = cie.AccountSettings.Netmask[CaldaTia.InternalExternalType.Int].ToString();
            infoTreeViewItem.Name = "Account_Netmask_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            // Back to sub-header level before the Ext side, as in every split group.
            indent_level--;
            indent = indent_level * indent_size;

            headerTreeViewItem.Items.Add(headerTreeViewItem2);

            // The _PanelIP suffix keeps this Ext header's Name apart from the other groups' Ext
            // headers.
            headerTreeViewItem2 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelDisables_ExtComms, Name = "Communications_Ext_PanelIP" };
            indent_level++;
            indent = indent_level * indent_size;

            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_IP_Address;
            infoTreeViewItem.Value.Text = cie.AccountSettings.IP_Address_CIE[CaldaTia.InternalExternalType.Ext].ToString();
            infoTreeViewItem.Name = "Account_IP_Address_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_Gateway;
            infoTreeViewItem.Value.Text = cie.AccountSettings.Default_Gateway[CaldaTia.InternalExternalType.Ext].ToString();
            infoTreeViewItem.Name = "Account_Gateway_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_Netmask;
            infoTreeViewItem.Value.Text = cie.AccountSettings.Netmask[CaldaTia.InternalExternalType.Ext].ToString();
            infoTreeViewItem.Name = "Account_Netmask_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            indent_level--;
            indent = indent_level * indent_size;

            headerTreeViewItem.Items.Add(headerTreeViewItem2);
            // Two decrements in a row close both the Ext sub-header level and the group level.
            indent_level--;
            indent = indent_level * indent_size;

            HeaderTreeItem.Items.Add(headerTreeViewItem);

            // IP connection group: the address and port values reached over IP for each side.
            headerTreeViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Account_gbIPConn, Name = "Account_gbIPConn" };
            indent_level++;
            indent = indent_level * indent_size;

            headerTreeViewItem2 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelDisables_IntComms, Name = "Communications_Int_IP" };
            indent_level++;
            indent = indent_level * indent_size;

            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_IP_by_IP;
            // Address and port are separate indexed members, each keyed by side.
            infoTreeViewItem.Value.Text = cie.AccountSettings.IP_Addresses_via_IP[CaldaTia.InternalExternalType.Int];
            infoTreeViewItem.Name = "Account_IP_by_IP_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_Port_by_IP;
            infoTreeViewItem.Value.Text = cie.AccountSettings.IP_Ports_via_IP[CaldaTia.InternalExternalType.Int];
            infoTreeViewItem.Name = "Account_Port_by_IP_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            indent_level--;
            indent = indent_level * indent_size;

            headerTreeViewItem.Items.Add(headerTreeViewItem2);
            // Ext side of the IP connection group, using the _IP suffix in its Name.
            headerTreeViewItem2 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelDisables_ExtComms, Name = "Communications_Ext_IP" };
            indent_level++;
            indent = indent_level * indent_size;
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_IP_by_IP;
            infoTreeViewItem.Value.Text = cie.AccountSettings.IP_Addresses_via_IP[CaldaTia.InternalExternalType.Ext];
            infoTreeViewItem.Name = "Account_IP_by_IP_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_Port_by_IP;
            infoTreeViewItem.Value.Text = cie.AccountSettings.IP_Ports_via_IP[CaldaTia.InternalExternalType.Ext];
            infoTreeViewItem.Name = "Account_Port_by_IP_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            indent_level--;
            indent = indent_level * indent_size;
            headerTreeViewItem.Items.Add(headerTreeViewItem2);
            indent_level--;
            indent = indent_level * indent_size;

            HeaderTreeItem.Items.Add(headerTreeViewItem);

            // GPRS connection group: access point, addresses and ports for each side, three items
            // per side.
            headerTreeViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Account_gbGPRSConn, Name = "Account_gbGPRSConn" };
            indent_level++;
            indent = indent_level * indent_size;

            headerTreeViewItem2 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelDisables_IntComms, Name = "Communications_Int_GPRS" };
            indent_level++;
            indent = indent_level * indent_size;

            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_GPRS_Accesspoint;
            // The access point is listed first, ahead of the GPRS address and port.
            infoTreeViewItem.Value.Text = cie.AccountSettings.GPRS_Accesspoint[CaldaTia.InternalExternalType.Int];
            infoTreeViewItem.Name = "Account_GPRS_Accesspoint_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_IP_by_GPRS;
            infoTreeViewItem.Value.Text = cie.AccountSettings.IP_Addresses_via_GPRS[CaldaTia.InternalExternalType.Int];
            infoTreeViewItem.Name = "Account_IP_by_GPRS_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_Port_by_GPRS;
            infoTreeViewItem.Value.Text = cie.AccountSettings.IP_Ports_via_GPRS[CaldaTia.InternalExternalType.Int];
            infoTreeViewItem.Name = "Account_Port_by_GPRS_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            indent_level--;
            indent = indent_level * indent_size;
            headerTreeViewItem.Items.Add(headerTreeViewItem2);

            headerTreeViewItem2 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelDisables_ExtComms, Name = "Communications_Ext_GPRS" };
            indent_level++;
            indent = indent_level * indent_size;
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_GPRS_Accesspoint;
            infoTreeViewItem.Value.Text = cie.AccountSettings.GPRS_Accesspoint[CaldaTia.InternalExternalType.Ext];
            infoTreeViewItem.Name = "Account_GPRS_Accesspoint_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_IP_by_GPRS;
            infoTreeViewItem.Value.Text = cie.AccountSettings.IP_Addresses_via_GPRS[CaldaTia.InternalExternalType.Ext];
            infoTreeViewItem.Name = "Account_IP_by_GPRS_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_Port_by_GPRS;
            infoTreeViewItem.Value.Text = cie.AccountSettings.IP_Ports_via_GPRS[CaldaTia.InternalExternalType.Ext];
            infoTreeViewItem.Name = "Account_Port_by_GPRS_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            indent_level--;
            indent = indent_level * indent_size;
            headerTreeViewItem.Items.Add(headerTreeViewItem2);
            indent_level--;
            indent = indent_level * indent_size;

            HeaderTreeItem.Items.Add(headerTreeViewItem);

            // Other group: the largest, with six items per side covering paths list, ARC config,
            // MAC address, panel type, SIM GSM number and protocol version.
            headerTreeViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Account_gbOther, Name = "Account_gbOther" };
            indent_level++;
            indent = indent_level * indent_size;

            headerTreeViewItem2 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelDisables_IntComms, Name = "Communications_Int_Other" };
            indent_level++;
            indent = indent_level * indent_size;

            // Items follow the same order on the Int and Ext sides, so matching entries line up in
            // both sub-headers.
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_PathsList;
            infoTreeViewItem.Value.Text = cie.AccountSettings.PathsList[CaldaTia.InternalExternalType.Int];
            infoTreeViewItem.Name = "Account_PathsList_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);

            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Communications_ARCName;
            infoTreeViewItem.Value.Text = cie.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Int];
            infoTreeViewItem.Name = "Account_ARCConfig_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_MACAddress;
            infoTreeViewItem.Value.Text = cie.AccountSettings.MAC_Address[CaldaTia.InternalExternalType.Int];
            infoTreeViewItem.Name = "Account_MACAddress_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_PanelType;
            infoTreeViewItem.Value.Text = cie.AccountSettings.PanelType[CaldaTia.InternalExternalType.Int];
            infoTreeViewItem.Name = "Account_PanelType_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_SIM_GSM_Number;
            infoTreeViewItem.Value.Text = cie.AccountSettings.SIM_GSM_Number[CaldaTia.InternalExternalType.Int];
            infoTreeViewItem.Name = "Account_SIM_GSM_Number_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_ProtocolVersion;
            infoTreeViewItem.Value.Text = cie.AccountSettings.ProtocolVersion[CaldaTia.InternalExternalType.Int];
            infoTreeViewItem.Name = "Account_ProtocolVersion_Int";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);

            indent_level--;
            indent = indent_level * indent_size;

            headerTreeViewItem.Items.Add(headerTreeViewItem2);
            // Ext header of the last group; its _Other suffix completes the set of distinct
            // sub-header Names.
            headerTreeViewItem2 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelDisables_ExtComms, Name = "Communications_Ext_Other" };
            indent_level++;
            indent = indent_level * indent_size;

            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_PathsList;
            infoTreeViewItem.Value.Text = cie.AccountSettings.PathsList[CaldaTia.InternalExternalType.Ext];
            infoTreeViewItem.Name = "Account_PathsList_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Communications_ARCName;
            infoTreeViewItem.Value.Text = cie.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Ext];
            infoTreeViewItem.Name = "Account_ARCConfig_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_MACAddress;
            infoTreeViewItem.Value.Text = cie.AccountSettings.MAC_Address[CaldaTia.InternalExternalType.Ext];
            infoTreeViewItem.Name = "Account_MACAddress_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_PanelType;
            infoTreeViewItem.Value.Text = cie.AccountSettings.PanelType[CaldaTia.InternalExternalType.Ext];
            infoTreeViewItem.Name = "Account_PanelType_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_SIM_GSM_Number;
            infoTreeViewItem.Value.Text = cie.AccountSettings.SIM_GSM_Number[CaldaTia.InternalExternalType.Ext];
            infoTreeViewItem.Name = "Account_SIM_GSM_Number_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            infoTreeViewItem = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            infoTreeViewItem.Property.Text = Properties.Resources.Account_ProtocolVersion;
            infoTreeViewItem.Value.Text = cie.AccountSettings.ProtocolVersion[CaldaTia.InternalExternalType.Ext];
            infoTreeViewItem.Name = "Account_ProtocolVersion_Ext";
            headerTreeViewItem2.Items.Add(infoTreeViewItem);
            // Only the item level is closed here; this is the final group, so no further items are
            // built at the group level.
            indent_level--;
            indent = indent_level * indent_size;

            headerTreeViewItem.Items.Add(headerTreeViewItem2);
            // The last group is attached after its Ext sub-header, completing the root's six
            // children.
            HeaderTreeItem.Items.Add(headerTreeViewItem);

            // Returns the root built at the start, the same object now held in HeaderTreeItem.
            return HeaderTreeItem;

        }
    }
}
