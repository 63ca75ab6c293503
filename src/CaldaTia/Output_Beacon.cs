/*
 * Defines a beacon output with an enabled flag, an individual delay setting and an optional group.
 * The group is saved as a type and ID pair. On import, that pair is resolved back to a Group
 * object through the configuration's group list.
 */
using System;
using System.Xml;
using SELTETIA;
using TELLERA_System.TELLERA_System_Structure;
using QuadeTo;

namespace CaldaTia
{
    [EMSIO(1)]
    public class Output_Beacon : Output
    {
        /// <summary>
        /// This index matches the slot where InfoSounderBeacon places its beacon, which is
        /// Outputs[1].
        /// </summary>
        public const int BeaconOutput = 1;
        public bool BeaconEnabled = true;
        /// <summary>
        /// The individual beacon delay is off by default.
        /// </summary>
        public EnableDisableSetting IndividualBeaconDelay = EnableDisableSettings.Disabled;

        public Output_Beacon(int index, int point)
            : base("Beacon", index, point)
        {
            DisableText = QuadeTo.Properties.Resources.FaultStateBeaconDis;
            _Output_Type = OutputType.Output_Beacon;
        }
        public Output_Beacon(string NewName, int index, int point)
            : base(NewName, index, point)
        {
            DisableText = QuadeTo.Properties.Resources.FaultStateBeaconDis;
            _Output_Type = OutputType.Output_Beacon;
        }

        protected override void WriteXMLDetails(XmlTextWriter XMLOutput)
        {
            XMLOutput.WriteAttributeString("BeaconEnabled", BeaconEnabled.ToString());
            XMLOutput.WriteAttributeString("IndividualBeaconDelay", Enum.GetName(typeof(EnableDisableSettings), IndividualBeaconDelay.Value));
            // Group attributes are written only when the beacon belongs to a group.
            if (InGroupID != null)
            {
                XMLOutput.WriteAttributeString("InGroupType", InGroupID.TheType.ToString());
                XMLOutput.WriteAttributeString("InGroupID", InGroupID.ID.ToString());
            }
            base.WriteXMLDetails(XMLOutput);
        }
        public override void ImportDetailsFromXML(Configuration TheConfig, XmlTextReader XMLInput)
        {
            string Attribute = XMLInput.GetAttribute("BeaconEnabled");
            // bool.Parse accepts "True" and "False", which is what bool.ToString writes on export.
            if (Attribute != null) { BeaconEnabled = bool.Parse(Attribute); }
            Attribute = XMLInput.GetAttribute("IndividualBeaconDelay");
            if (Attribute != null) { IndividualBeaconDelay = (EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), Attribute); }
            uint tempUintInGroup;
            Group.GroupType tempTypeInGroup = Group.GroupType.Fire;
            Attribute = XMLInput.GetAttribute("InGroupID");
            // The group is resolved only when both InGroupID and InGroupType are present. An ID
            // without a type is parsed and then ignored. A non-numeric or negative ID makes
            // uint.Parse throw.
            if (Attribute != null)
            {
                tempUintInGroup = uint.Parse(Attribute);
                Attribute = XMLInput.GetAttribute("InGroupType");
                if (Attribute != null)
                {
                    tempTypeInGroup = (Group.GroupType)Enum.Parse(typeof(Group.GroupType), Attribute);
                    InGroupID = TheConfig.Groups.ParticularGroup(tempTypeInGroup, tempUintInGroup);
                }
            }
            base.ImportDetailsFromXML(TheConfig, XMLInput);
        }
    }
}
