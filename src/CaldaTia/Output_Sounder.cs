/*
 * Defines a sounder output with three tone slots, volume, an individual delay, self-sound mode, an
 * audible/visual mode and IS3218 mode. Only slot 0 is exposed, as StandAloneTone, and writes
 * through that property are range-checked. The XML methods write the stand-alone tone as an
 * integer and the other settings as enum names, plus group attributes when the sounder is in a
 * group. On import, the tone is read back through the checked setter, and the group is resolved
 * through the configuration's group list.
 */
using System;
using System.Xml;
using SELTETIA;
using TELLERA_System.TELLERA_System_Structure;
using QuadeTo;

namespace CaldaTia
{
    [EMSIO(1)]
    public class Output_Sounder : Output
    {
        /// <summary>
        /// The sounder always sits in output slot 0, as InfoSounderBeacon and SetAlertType expect.
        /// </summary>
        public const int SounderOutput = 0;

        public bool SounderEnabled = true;

        /// <summary>
        /// Three slots hold the A, B and C tones. Only slot 0 has a public accessor and is saved.
        /// </summary>
        public ToneSetting[] ToneSettingsArray = new ToneSetting[3];



        /// <summary>
        /// The range is inclusive, Tone0 to Tone32. An out-of-range tone throws ERROR_RANGE and
        /// leaves the slot unchanged.
        /// </summary>
        private void SetTone(int Index, ToneSetting value)
        {
            if (value.Value >= MINTONENUMBER.Value && value.Value <= MAXTONENUMBER.Value)
            {
                ToneSettingsArray[Index] = value;
            }
            else
            {
                throw new TELLERAError(ResultCode.ERROR_RANGE);
            }
        }
        public ToneSetting StandAloneTone
        {
            get { return ToneSettingsArray[0]; }
            set { SetTone(0, value); }
        }
        
        public VolumeTypeSetting Volume = VolumeType.High;

        /// <summary>
        /// These readonly bounds are set by field initializers, so they are in place before any
        /// call to SetTone.
        /// </summary>
        private readonly ToneSetting MINTONENUMBER = ToneSettings.Tone0;
        private readonly ToneSetting MAXTONENUMBER = ToneSettings.Tone32;
        public EnableDisableSetting IndividualSounderDelay = EnableDisableSettings.Disabled;
        public EnableDisableSetting SelfSoundMode = EnableDisableSettings.Disabled;
        /// <summary>
        /// New sounders default to sounder-and-beacon mode. SetAlertType can change this.
        /// </summary>
        public AudibleVisualTypeSetting AudVis = AudibleVisualType.SounderBeacon;
        public EnableDisableSetting IS3218Mode = EnableDisableSettings.Disabled;

        /// <summary>
        /// The previous tone is kept in memory only and is not written to XML.
        /// </summary>
        private ToneSetting _PreviousSounderTone = ToneSetting.TONE_A_DEFAULT;
        public ToneSetting PreviousSounderTone
        {
            get { return _PreviousSounderTone; }
            set { _PreviousSounderTone = value; }
        }

        public Output_Sounder(bool AllowStandalone, int index, int point)
            : base("Sounder", index, point)
        {
            // The default tones are assigned straight into the array, which bypasses SetTone's
            // range check.
            ToneSettingsArray[0] = ToneSetting.TONE_A_DEFAULT;
            ToneSettingsArray[1] = ToneSetting.TONE_B_DEFAULT;
            ToneSettingsArray[2] = ToneSetting.TONE_C_DEFAULT;
            DisableText = QuadeTo.Properties.Resources.FaultStateSounderDis;
            _Output_Type = OutputType.Output_Sounder;
        }

        protected override void WriteXMLDetails(XmlTextWriter XMLOutput)
        {
            XMLOutput.WriteAttributeString("SounderEnabled", SounderEnabled.ToString());
            XMLOutput.WriteAttributeString("VolumeSetting", Enum.GetName(typeof(VolumeType), Volume.Value));
            XMLOutput.WriteAttributeString("IndividualSounderDelay", Enum.GetName(typeof(EnableDisableSettings), IndividualSounderDelay.Value));
            XMLOutput.WriteAttributeString("SelfSoundMode", Enum.GetName(typeof(EnableDisableSettings), SelfSoundMode.Value));
            // The tone is written as a number, not a name, so the import uses int.Parse instead of
            // Enum.Parse.
            XMLOutput.WriteAttributeString("StandAloneTone", ((int)StandAloneTone.Value).ToString());
            XMLOutput.WriteAttributeString("AudVis", Enum.GetName(typeof(AudibleVisualType), AudVis.Value));
            XMLOutput.WriteAttributeString("IS3218Mode", Enum.GetName(typeof(EnableDisableSettings), IS3218Mode.Value));
            if (InGroupID != null)
            {
                XMLOutput.WriteAttributeString("InGroupType", InGroupID.TheType.ToString());
                XMLOutput.WriteAttributeString("InGroupID", InGroupID.ID.ToString());
            }
            base.WriteXMLDetails(XMLOutput);
        }
        public override void ImportDetailsFromXML(Configuration TheConfig, XmlTextReader XMLInput)
        {
            string Attribute = XMLInput.GetAttribute("SounderEnabled");
            if (Attribute != null) { SounderEnabled = bool.Parse(Attribute); }
            Attribute = XMLInput.GetAttribute("StandAloneTone");
            // The import goes through the checked setter. For example, a stored value above Tone32
            // throws ERROR_RANGE and stops the import.
            if (Attribute != null) { StandAloneTone = (ToneSetting)int.Parse(Attribute); }
            Attribute = XMLInput.GetAttribute("VolumeSetting");
            // Each missing attribute keeps its current value. An unknown name makes Enum.Parse
            // throw.
            if (Attribute != null) { Volume = (VolumeType)Enum.Parse(typeof(VolumeType), Attribute); }
            Attribute = XMLInput.GetAttribute("IndividualSounderDelay");
            if (Attribute != null) { IndividualSounderDelay = (EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), Attribute); }
            Attribute = XMLInput.GetAttribute("SelfSoundMode");
            if (Attribute != null) { SelfSoundMode = (EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), Attribute); }
            Attribute = XMLInput.GetAttribute("AudVis");
            if (Attribute != null) { AudVis = (AudibleVisualType)Enum.Parse(typeof(AudibleVisualType), Attribute); }
            Attribute = XMLInput.GetAttribute("IS3218Mode");
            if (Attribute != null) { IS3218Mode = (EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), Attribute); }
            uint tempUintInGroup;
            Group.GroupType tempTypeInGroup = Group.GroupType.Fire;
            Attribute = XMLInput.GetAttribute("InGroupID");
            // As with the beacon, the group is resolved only when both the ID and the type
            // attributes are present.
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
            // The base import runs last and reads Name.
            base.ImportDetailsFromXML(TheConfig, XMLInput);
        }
    }
}
