using System;
using System.Windows;
using TELLERA_System;


/// <summary>
/// Class to represent a Zonex IO Output
/// </summary>
namespace CaldaTia
{
	/// <summary>
	/// Output kinds are told apart by this type tag, and the two constructors below set the same
	/// one.
	/// </summary>
	[EMSIO(1u)]
	public class Output_Output : Output
	{
        #region Constants

        public const Int32 Output1 = 0;
        public const Int32 Output2 = 1;

        #endregion Constants

        #region Properties
		
        /// <summary>
        /// Gets/Sets the reset behaviour of this output
        /// </summary>
        public IOOutputBehaviourTypeSetting ResetBehaviour = new IOOutputBehaviourTypeSetting(IOOutputBehaviourType.ClearOnResetButton);

        /// <summary>
        /// Gets/Sets the event that turns the output off
        /// </summary>
        public OutputOffTypeSetting OutputOff = (OutputOffTypeSetting)OutputOffType.ResetEvent;

        /// <summary>
        /// Gets/Sets IndividualOutputDelay.
        /// </summary>
        private EnableDisableSetting _IndividualOutputDelay = new EnableDisableSetting(EnableDisableSettings.Disabled);
        public EnableDisableSetting IndividualOutputDelay
        {
            get
            {
                return _IndividualOutputDelay;
            }
            set
            {
                _IndividualOutputDelay = value;
            }
        }

        /// <summary>
        /// Gets/Sets Output Burn Fire Mode
        /// </summary>
        public FireFaultTypeSetting OutputFireFaultType = (FireFaultTypeSetting)FireFaultType.AnyFire;

        /// <summary>
        /// Gets/Sets Output Burn Alert Mode
        /// </summary>
        public AlertFaultTypeSetting OutputAlertFaultType = (AlertFaultTypeSetting)AlertFaultType.AnyAlert;
        #endregion Properties

        #region Methods
        /// <summary>
        /// Used for the output of a user configurable output. These are used internally by the TELLERA_Config_Device object when it is created.
        /// </summary>
        /// <param name="index">The output channel for the device</param>
        /// <param name="point">The point on the element the output is located on (0 or 1)</param>
        public Output_Output(Int32 index, Int32 point) : base("Output", index, point)
        {
            _Output_Type = OutputType.Output_Output;
        }

        /// <summary>
        /// Constructor used by the configuration editor. Sets the disable text for the identified output.
        /// </summary>
        /// <param name="_outno">The output number identified</param>
        /// <param name="NewName">The name of the output</param>
        /// <param name="index">The output channel number for the output</param>
        /// <param name="point">The point on the element the output is located on (0 or 1)</param>
        public Output_Output(Output_Number _outno, String NewName, Int32 index, Int32 point)
            : base(NewName, index, point)
        {
            _Output_Type = OutputType.Output_Output;
            // Any Output_Number other than Output1 or Output2 leaves DisableText at whatever the
            // base constructor set.
            switch (_outno)
            {
                case Output_Number.Output1:
                    DisableText = QuadeTo.Properties.Resources.FaultStateOut1Dis;
                    break;
                case Output_Number.Output2:
                    DisableText = QuadeTo.Properties.Resources.FaultStateOut2Dis;
                    break;
            }
        }


        /// <summary>
        /// Attribute names and stored enum names must match those read in ImportDetailsFromXML.
        /// Renaming an enum member makes older files fail Enum.Parse on load.
        /// </summary>
        protected override void WriteXMLDetails(System.Xml.XmlTextWriter XMLOutput)
        {
            // Write output specific details
            XMLOutput.WriteAttributeString("ResetBehaviour", Enum.GetName(typeof(IOOutputBehaviourType), this.ResetBehaviour.Value));
            // Only the first location text is saved. The import reads it back into the same slot.
            XMLOutput.WriteAttributeString("Text", LocationTexts[0].ToString());
            XMLOutput.WriteAttributeString("OutputOff", Enum.GetName(typeof(OutputOffType), OutputOff.Value));
            XMLOutput.WriteAttributeString("IndividualOutputDelay", Enum.GetName(typeof(EnableDisableSettings), this.IndividualOutputDelay.Value));
            XMLOutput.WriteAttributeString("OutputFireFaultType", Enum.GetName(typeof(FireFaultType), OutputFireFaultType.Value));
            XMLOutput.WriteAttributeString("OutputAlertFaultType", Enum.GetName(typeof(AlertFaultType), OutputAlertFaultType.Value));
            // The group attributes are written only when a group is assigned. On load, a missing
            // InGroupID leaves InGroupID as it was.
            if (InGroupID != null)
            {
                XMLOutput.WriteAttributeString("InGroupType", InGroupID.TheType.ToString());
                XMLOutput.WriteAttributeString("InGroupID", InGroupID.ID.ToString());
            }
            base.WriteXMLDetails(XMLOutput);
        }

        /// <summary>
        /// Overide of the DetailsFromXMLElement method - will get relevant
        /// output specific information and assign to the necessary properties.
        /// </summary>
        /// <param name="XMLInput">input stream of the information.</param>
        public override void ImportDetailsFromXML(QuadeTo.Configuration TheConfig, System.Xml.XmlTextReader XMLInput)
        {
            // Every attribute is optional. A missing one keeps the field's initial value.
            // Enum.Parse is case-sensitive and throws on an unknown name, which stops this import.
            String AttribString;
            // Read the attribute values
            AttribString = XMLInput.GetAttribute("ResetBehaviour");
            if (AttribString != null)
            {
                this.ResetBehaviour = (IOOutputBehaviourTypeSetting)(IOOutputBehaviourType)Enum.Parse(typeof(IOOutputBehaviourType), AttribString);
            }

            AttribString = XMLInput.GetAttribute("Text");
            if (AttribString != null)
            {
                LocationTexts[0].SetString(AttribString);
            }

            AttribString = XMLInput.GetAttribute("OutputOff");
            if (AttribString != null)
            {
                OutputOff = (OutputOffTypeSetting)(OutputOffType)Enum.Parse(typeof(OutputOffType), AttribString); // v1.1p1 feature 21/3/16 (IO Output Burning)
            }

            AttribString = XMLInput.GetAttribute("IndividualOutputDelay");
            if (AttribString != null)
            {
                IndividualOutputDelay = (EnableDisableSetting)((EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), AttribString));
            }

            AttribString = XMLInput.GetAttribute("OutputFireFaultType");
            if (AttribString != null) // v1.1p1 feature 21/3/16 (IO Output Burning)
            {
                // Files may hold the short names "Fire" or "Fault". These become "AnyFire" or
                // "AnyFault" before parsing, for example "Fire" gives FireFaultType.AnyFire. Any
                // other text is parsed as it stands.
                switch (AttribString) // Converts xml Output fire/fault type data to enum value //v1.2.115.12658 19-08-21 WO 59
                {
                    case "Fire": // For 1.x >
                        AttribString = "AnyFire";
                        break;
                    case "Fault":
                        AttribString = "AnyFault";
                        break;
                }
                this.OutputFireFaultType = (FireFaultTypeSetting)(FireFaultType)Enum.Parse(typeof(FireFaultType), AttribString);
            }

            AttribString = XMLInput.GetAttribute("OutputAlertFaultType");
            if (AttribString != null) // v1.1p1 feature 21/3/16 (IO Output Burning)
            {
                // Same mapping for alerts: "Alert" gives AnyAlert and "Fault" gives AnyFault.
                switch (AttribString) // Converts xml Output alert/fault type data to enum value //v1.2.123.12952 20-01-22
                {
                    case "Alert":
                        AttribString = "AnyAlert";
                        break;
                    case "Fault":
                        AttribString = "AnyFault";
                        break;
                }
                this.OutputAlertFaultType = (AlertFaultTypeSetting)(AlertFaultType)Enum.Parse(typeof(AlertFaultType), AttribString);
            }

            uint TheInGroupID;
            // Fire is only a starting value. The group is looked up only when InGroupType is
            // present, so an InGroupID without a type changes nothing.
            TELLERA_System.TELLERA_System_Structure.Group.GroupType TheInGroupType = TELLERA_System.TELLERA_System_Structure.Group.GroupType.Fire;

            AttribString = XMLInput.GetAttribute("InGroupID");
            if (AttribString != null)
            {
                // UInt32.Parse throws on empty, negative or non-numeric text.
                TheInGroupID = UInt32.Parse(AttribString);


                AttribString = XMLInput.GetAttribute("InGroupType");
                if (AttribString != null)
                {
                    TheInGroupType = (TELLERA_System.TELLERA_System_Structure.Group.GroupType)System.Enum.Parse(typeof(TELLERA_System.TELLERA_System_Structure.Group.GroupType), AttribString);
                    // The lookup uses TheConfig.Groups as it stands, so groups must already be
                    // loaded for the ID to resolve.
                    InGroupID = TheConfig.Groups.ParticularGroup(TheInGroupType, TheInGroupID);
                }
            }



            // The base reads its own attributes after this output's attributes are set.
            base.ImportDetailsFromXML(TheConfig, XMLInput);
        }

        #endregion Methods
    }
}
