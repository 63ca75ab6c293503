/*
 * Defines a detector input that has a detection type, smoke and heat sensitivity, and a detector
 * state. Setting the detection type also rewrites the first two characters of the owning device's
 * PointAllocations string, so the owner's point usage follows the detector's channels. The full
 * constructor picks the disable text from the detection type and index, and picks the sensor type
 * from the index. The XML methods add the type, sensitivities and state before the base Name. The
 * base import then uses the Type attribute to rename the heat and smoke channels.
 */
using System;
using System.Xml;
using SELTETIA;
using CaldaTia;
using QuadeTo;

namespace CaldaTia
{
    [EMSIO(2)]
    public class Input_Detector : Input
    {
        /// <summary>
        /// Index 0 is the heat channel and index 1 is the smoke channel. The constructors and
        /// Input's import renaming use the same numbering.
        /// </summary>
        public const int HeatInput = 0;
        public const int SmokeInput = 1;
        /// <summary>
        /// The owner is null when the parameterless constructor is used. In that case the detection
        /// type setter changes no allocations.
        /// </summary>
        private readonly TELLERABasicDevice _owner;
        public DetectionTypeSetting InputDetectionType
        {
            get { return inputdetectionType; }
            set
            {
                inputdetectionType = value;
                if (_owner != null)
                {
                    switch (inputdetectionType.Value)
                    {
                        case DetectionTypes.SmokeAndHeat:
                            // The first two characters mark heat and smoke in use, and characters
                            // 2–3 are kept. For example, with "1100" and HeatOnly the result is
                            // "10" + "00" = "1000". PointAllocations needs at least four
                            // characters.
                            _owner.PointAllocations = "11" + _owner.PointAllocations.Substring(2, 2);
                            break;
                        case DetectionTypes.HeatOnly:
                            _owner.PointAllocations = "10" + _owner.PointAllocations.Substring(2, 2);
                            break;
                        case DetectionTypes.SmokeOnly:
                            _owner.PointAllocations = "01" + _owner.PointAllocations.Substring(2, 2);
                            break;
                        // Any other detection type leaves the owner's allocations as they are.
                        default:
                            break;
                    }
                }
            }
        }
        public InputSensorTypeSetting InputSensorType;
        public SmokeSetting SmokeSenseSet = SmokeSettings.Normal;
        public HeatSetting HeatSensSet = HeatSettings.A2;
        private DetectionTypeSetting inputdetectionType;

        public Input_Detector_State State
        {
            get { return _State; }
            set { _State = value; }
        }
        private Input_Detector_State _State = new Input_Detector_State();

        public Input_Detector()
            : base("Detector", 0, 0)
        {
            // With no owner, this only records the type and does not touch any allocation string.
            InputDetectionType = DetectionTypes.SmokeAndHeat;
            _Input_Type = InputTypes.Input_Detector;
        }

        public Input_Detector(string NewName, DetectionTypes Val, int index, int point, TELLERABasicDevice owner)
            : base(NewName, index, point)
        {
            _owner = owner;
            _Input_Type = InputTypes.Input_Detector;
            // Assigning through the property, rather than the field, also updates the owner's
            // PointAllocations.
            InputDetectionType = Val;
            switch (Val)
            {
                case DetectionTypes.SmokeAndHeat:
                    // With both sensors, index 0 gets the heat text and index 1 gets the smoke
                    // text. Any other index leaves DisableText null.
                    switch (index)
                    {
                        case 0:
                            DisableText = QuadeTo.Properties.Resources.FaultStateHeatDis;
                            break;

                        case 1:
                            DisableText = QuadeTo.Properties.Resources.FaultStateSmokeDis;
                            break;
                    }
                    break;

                case DetectionTypes.SmokeOnly:
                    DisableText = QuadeTo.Properties.Resources.FaultStateSmokeDis;
                    break;

                case DetectionTypes.HeatOnly:
                    DisableText = QuadeTo.Properties.Resources.FaultStateHeatDis;
                    break;
            }
            // InputSensorType depends only on the index, not on the detection type. Indexes other
            // than 0 and 1 leave it unset.
            switch (Index)
            {
                case 0:
                    InputSensorType = InputSensorTypes.Heat;
                    break;

                case 1:
                    InputSensorType = InputSensorTypes.Smoke;
                    break;
            }
        }

        protected override void WriteXMLDetails(XmlTextWriter XMLOutput)
        {
            // The Type attribute is also what Input.ImportDetailsFromXML reads to rename the
            // channels.
            XMLOutput.WriteAttributeString("Type", Enum.GetName(typeof(DetectionTypes), InputDetectionType.Value));
            XMLOutput.WriteAttributeString("SmokeSensitivity", Enum.GetName(typeof(SmokeSettings), SmokeSenseSet.Value));
            XMLOutput.WriteAttributeString("Heat", Enum.GetName(typeof(HeatSettings), HeatSensSet.Value));
            XMLOutput.WriteAttributeString("State", Enum.GetName(typeof(Input_Detector_States), _State.Value));
            base.WriteXMLDetails(XMLOutput);
        }
        public override void ImportDetailsFromXML(Configuration TheConfig, XmlTextReader XMLInput)
        {
            string Attribute = XMLInput.GetAttribute("Type");
            // The setter runs here too, so loading a detector rewrites its owner's allocation
            // string.
            if (Attribute != null) { InputDetectionType = (DetectionTypes)Enum.Parse(typeof(DetectionTypes), Attribute); }
            Attribute = XMLInput.GetAttribute("SmokeSensitivity");
            if (Attribute != null) 
            {
                // Only the smoke sensitivity has a fallback. An unknown name is logged and
                // replaced with Normal, while bad values in the other attributes throw.
                try
                {
                    SmokeSenseSet = (SmokeSettings)Enum.Parse(typeof(SmokeSettings), Attribute);
                }
                catch (Exception NewEx)
                {
                    Helpers.WriteErrorLog(NewEx, "");
                    SmokeSenseSet = SmokeSettings.Normal;
                }
            }
            Attribute = XMLInput.GetAttribute("Heat");
            if (Attribute != null) { HeatSensSet = (HeatSettings)Enum.Parse(typeof(HeatSettings), Attribute); }
            Attribute = XMLInput.GetAttribute("State");
            // The enum value becomes an Input_Detector_State through its implicit conversion.
            if (Attribute != null) { _State = (Input_Detector_States)Enum.Parse(typeof(Input_Detector_States), Attribute); }
            // The base import runs last, after Type has been read, and may overwrite Name.
            base.ImportDetailsFromXML(TheConfig, XMLInput);
        }

    }
}
