using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml;
using CaldaTia;

namespace TELLERA_System.TELLERA_System_Structure
{
    /// <summary>
    /// A fire or information zone of the system. Zone 0 of each type is the one devices are in
    /// until they are put into another; only the zones from 1 up can be edited.
    /// </summary>
    public class Zone
    {
        public enum ZoneType
        {
            Fire,
            Info
        }

        private const int ZONENAME_MAXLENGTH = 16;

        public delegate void ZoneChangedDelegate(Zone TheZone);
        public event ZoneChangedDelegate ZoneChangedEvent;

        public uint ID { get; private set; }
        public ZoneType TheType { get; private set; }
        public StructuredText ZoneName { get; set; }
        // The name as text, for the zone editor's grid; setting it goes through ZoneName's rules.
        public string Name { get { return ZoneName.ToString(); } set { ZoneName.SetString(value); } }
        private EnableDisableSetting _Enabled;
        /// <summary>
        /// Setting it to another state tells the ZoneChangedEvent listeners (the disable editor
        /// sends the zone's new state to the panel); the same state again tells nobody.
        /// </summary>
        public EnableDisableSetting Enabled
        {
            get { return _Enabled; }
            set
            {
                bool Changed = _Enabled != null && _Enabled.Value != value.Value;
                _Enabled = value;
                if (Changed) TriggerZoneChanged(this);
            }
        }
        public TimeSpan DisableTime { get; set; }
        public SounderOperationTypeSetting DefaultSounderMode { get; set; }
        public CoincidenceTypeSetting Coincidence { get; set; }

        /// <summary>
        /// Addresses of the remote indicators that follow this zone (at most four).
        /// </summary>
        public List<int> RIMTriggers { get; set; } = new List<int>();

        /// <summary>
        /// "Z1" for fire zone 1, "I1" for information zone 1.
        /// </summary>
        public string ShortName
        {
            get { return (TheType == ZoneType.Fire ? "Z" : "I") + ID.ToString(); }
        }

        internal Zone(ZoneType Type, uint Id)
        {
            TheType = Type;
            ID = Id;
            ZoneName = new StructuredText("", ZONENAME_MAXLENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
            Enabled = EnableDisableSettings.Enabled;
            DefaultSounderMode = SounderOperationType.Global;
            Coincidence = CoincidenceType.Off;
        }

        public void SetDisableControlHandler(ZoneChangedDelegate Handler)
        {
            ZoneChangedEvent += Handler;
        }

        public void RemoveDisableControlHandler(ZoneChangedDelegate Handler)
        {
            ZoneChangedEvent -= Handler;
        }

        public void TriggerZoneChanged(Zone TheZone)
        {
            ZoneChangedEvent?.Invoke(TheZone);
        }

        public void OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // A panel input zone combo has the CIE as DataContext and names the input in its
                // Tag (configuration tree) or its Name (panel editor); any other combo is a
                // device's zone.
                System.Windows.Controls.ComboBox combobox = (System.Windows.Controls.ComboBox)sender;
                string Input = (string)combobox.Tag ?? combobox.Name;
                if (Input == "PanelIOZone2" || Input == "cb_PanelIOZone2")
                    ((CIE)combobox.DataContext).PanelIOZone2 = (Zone)e.AddedItems[0];
                else if (Input == "PanelIOZone1" || Input == "cb_PanelIOZone1")
                    ((CIE)combobox.DataContext).PanelIOZone1 = (Zone)e.AddedItems[0];
                else
                    ((TELLERABasicDevice)combobox.DataContext).InZoneID = (Zone)e.AddedItems[0];
            }
        }

        public void WriteXMLDetails(XmlTextWriter XMLOutput)
        {
            XMLOutput.WriteStartElement("Zone");
            XMLOutput.WriteAttributeString("Type", TheType.ToString());
            XMLOutput.WriteAttributeString("ID", ID.ToString());
            XMLOutput.WriteAttributeString("Name", ZoneName.ToString());
            XMLOutput.WriteAttributeString("SounderMode", DefaultSounderMode.Value.ToString());
            XMLOutput.WriteAttributeString("Coincidence", Coincidence.Value.ToString());
            XMLOutput.WriteAttributeString("RIMTriggers", string.Join(",", RIMTriggers));
            XMLOutput.WriteEndElement();
        }

        /// <summary>
        /// Reads what WriteXMLDetails wrote, with the reader on the Zone element. Type and ID
        /// pick the zone and are not read here.
        /// </summary>
        public void ImportDetailsFromXML(XmlTextReader XMLInput)
        {
            string Attribute = XMLInput.GetAttribute("Name");
            if (Attribute != null) ZoneName.SetString(Attribute);
            Attribute = XMLInput.GetAttribute("SounderMode");
            if (Attribute != null) DefaultSounderMode = (SounderOperationType)Enum.Parse(typeof(SounderOperationType), Attribute);
            Attribute = XMLInput.GetAttribute("Coincidence");
            if (Attribute != null) Coincidence = (CoincidenceType)Enum.Parse(typeof(CoincidenceType), Attribute);
            Attribute = XMLInput.GetAttribute("RIMTriggers");
            if (!string.IsNullOrEmpty(Attribute)) RIMTriggers = Attribute.Split(',').Select(int.Parse).ToList();
        }

        public override string ToString()
        {
            return ZoneName.ToString();
        }
    }

    /// <summary>
    /// The zones of a configuration: zone 0 to the given number of each type.
    /// </summary>
    public class ZoneCollection
    {
        private readonly List<Zone> _List = new List<Zone>();

        public ZoneCollection(int FireZones, int InfoZones)
        {
            for (uint i = 0; i <= FireZones; i++)
                _List.Add(new Zone(Zone.ZoneType.Fire, i));
            for (uint i = 0; i <= InfoZones; i++)
                _List.Add(new Zone(Zone.ZoneType.Info, i));
        }

        public List<Zone> List { get { return _List; } }
        public List<Zone> FireList { get { return _List.Where(z => z.TheType == Zone.ZoneType.Fire).ToList(); } }
        public List<Zone> InfoList { get { return _List.Where(z => z.TheType == Zone.ZoneType.Info).ToList(); } }

        public Collection<Zone> ListOnlyEditable(Zone.ZoneType Type)
        {
            return new Collection<Zone>(_List.Where(z => z.TheType == Type && z.ID != 0).ToList());
        }

        public Zone ParticularZone(Zone.ZoneType Type, uint Id)
        {
            return _List.FirstOrDefault(z => z.TheType == Type && z.ID == Id);
        }
    }

    /// <summary>
    /// A fire or information output group. Group 0 is "not grouped"; only the groups from 1 up
    /// can be edited.
    /// </summary>
    public class Group
    {
        public enum GroupType
        {
            Fire,
            Info
        }

        public delegate void GroupEnableChangedDelegate(Group TheGroup);
        public event GroupEnableChangedDelegate GroupChangedEvent;

        public uint ID { get; private set; }
        public GroupType TheType { get; private set; }
        public string GroupName { get; set; } = "";
        public EnableDisableSetting Delayed { get; set; }

        private EnableDisableSetting _Enabled = EnableDisableSettings.Enabled;
        /// <summary>
        /// Setting it to another state tells the GroupChangedEvent listeners (the disable editor
        /// sends the group's new state to the panel); the same state again, as the panel's
        /// read-back writes it, tells nobody.
        /// </summary>
        public EnableDisableSetting Enabled
        {
            get { return _Enabled; }
            set
            {
                bool Changed = _Enabled.Value != value.Value;
                _Enabled = value;
                if (Changed) GroupChangedEvent?.Invoke(this);
            }
        }

        internal Group(GroupType Type, uint Id)
        {
            TheType = Type;
            ID = Id;
            Delayed = EnableDisableSettings.Disabled;
        }

        public void WriteXMLDetails(XmlTextWriter XMLOutput)
        {
            XMLOutput.WriteStartElement("Group");
            XMLOutput.WriteAttributeString("Type", TheType.ToString());
            XMLOutput.WriteAttributeString("ID", ID.ToString());
            XMLOutput.WriteAttributeString("Name", GroupName);
            XMLOutput.WriteAttributeString("Delayed", Delayed.Value.ToString());
            XMLOutput.WriteEndElement();
        }

        /// <summary>
        /// Reads what WriteXMLDetails wrote, with the reader on the Group element.
        /// </summary>
        public void ImportDetailsFromXML(XmlTextReader XMLInput)
        {
            string Attribute = XMLInput.GetAttribute("Name");
            if (Attribute != null) GroupName = Attribute;
            Attribute = XMLInput.GetAttribute("Delayed");
            if (Attribute != null) Delayed = (EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), Attribute);
        }

        public override string ToString()
        {
            return GroupName;
        }
    }

    /// <summary>
    /// The groups of a configuration: group 0 to the given number of each type.
    /// </summary>
    public class GroupCollection
    {
        private readonly List<Group> _List = new List<Group>();

        public GroupCollection(int FireGroups, int InfoGroups)
        {
            for (uint i = 0; i <= FireGroups; i++)
                _List.Add(new Group(Group.GroupType.Fire, i));
            for (uint i = 0; i <= InfoGroups; i++)
                _List.Add(new Group(Group.GroupType.Info, i));
        }

        public List<Group> List { get { return _List; } }
        public List<Group> FireList { get { return _List.Where(g => g.TheType == Group.GroupType.Fire).ToList(); } }
        public List<Group> InfoList { get { return _List.Where(g => g.TheType == Group.GroupType.Info).ToList(); } }

        public List<Group> ListOnlyEditable(Group.GroupType Type)
        {
            return _List.Where(g => g.TheType == Type && g.ID != 0).ToList();
        }

        public Group ParticularGroup(Group.GroupType Type, uint Id)
        {
            return _List.FirstOrDefault(g => g.TheType == Type && g.ID == Id);
        }
    }
}
