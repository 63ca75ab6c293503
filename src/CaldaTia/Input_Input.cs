/*
 * Defines a general-purpose input with an activation type and a latching mode. The constructors
 * choose the disable text from which physical input it is: Input 1, Input 2, switch or magnet. The
 * third constructor also sets the enabled and in-use flags together. The XML methods save both
 * flags, the activation type, the latching mode and the first location text before the base Name.
 * The import parses each attribute only when it is present and then hands over to the base class.
 */
using System;
using System.Xml;
using SELTETIA;
using CaldaTia;
using QuadeTo;

namespace CaldaTia
{
    [EMSIO(1)]
    public class Input_Input : Input
    {
        /// <summary>
        /// These are the index values for the first and second inputs.
        /// </summary>
        public const int Input1 = 0;
        public const int Input2 = 1;

        public InputFireInfoTypeSetting InputActivationType { get { return _InputActivationType; } set { _InputActivationType = value; } }
        public InputLatchingTypeSetting InputLatching { get { return _InputLatching; } set { _InputLatching = value; } }

        /// <summary>
        /// New inputs default to Fire activation and Latching.
        /// </summary>
        private InputFireInfoTypeSetting _InputActivationType = InputFireInfoType.Fire;

        private InputLatchingTypeSetting _InputLatching = InputLatchingType.Latching;

        /// <summary>
        /// The parameterless constructor sets no DisableText, so it stays null.
        /// </summary>
        public Input_Input()
            : base("Input", 0, 0)
        {
            _Input_Type = InputTypes.Input_Input;
        }

        public Input_Input(Input_Number _inno, string NewName, int index, int point)
            : base(NewName, index, point)
        {
            _Input_Type = InputTypes.Input_Input;
            // Input_Number values not listed here leave DisableText null.
            switch (_inno)
            {
                case Input_Number.Input1:
                    DisableText = QuadeTo.Properties.Resources.FaultStateIn1Dis;
                    break;
                case Input_Number.Input2:
                    DisableText = QuadeTo.Properties.Resources.FaultStateIn2Dis;
                    break;
                case Input_Number.Switch:
                    DisableText = QuadeTo.Properties.Resources.FaultStateSwitchDis;
                    break;
                case Input_Number.Magnet:
                    DisableText = QuadeTo.Properties.Resources.FaultStateMagnetDis;
                    break;
                default:
                    break;
            }
        }

        public Input_Input(Input_Number _inno, string NewName, EnableDisableSettings Setting, int index, int point)
            : base(NewName, index, point)
        {
            _Input_Type = InputTypes.Input_Input;
            // One setting is applied to both flags, so a disabled input also starts as not in use.
            InputEnabled = Setting;
            InputInUse = Setting;
            switch (_inno)
            {
                case Input_Number.Input1:
                    DisableText = QuadeTo.Properties.Resources.FaultStateIn1Dis;
                    break;
                case Input_Number.Input2:
                    DisableText = QuadeTo.Properties.Resources.FaultStateIn2Dis;
                    break;
                case Input_Number.Switch:
                    DisableText = QuadeTo.Properties.Resources.FaultStateSwitchDis;
                    break;
                case Input_Number.Magnet:
                    DisableText = QuadeTo.Properties.Resources.FaultStateMagnetDis;
                    break;
                default:
                    break;
            }
        }

        protected override void WriteXMLDetails(XmlTextWriter XMLOutput)
        {
            XMLOutput.WriteAttributeString("InputEnabled", Enum.GetName(typeof(EnableDisableSettings), InputEnabled.Value));
            XMLOutput.WriteAttributeString("InputInUse", Enum.GetName(typeof(EnableDisableSettings), InputInUse.Value));
            XMLOutput.WriteAttributeString("InputType", Enum.GetName(typeof(InputFireInfoType), InputActivationType.Value));
            XMLOutput.WriteAttributeString("InputLatching", Enum.GetName(typeof(InputLatchingType), InputLatching.Value));
            // Only the first location text is saved, under the attribute name Text.
            XMLOutput.WriteAttributeString("Text", LocationTexts[0].ToString());
            base.WriteXMLDetails(XMLOutput);
        }
        public override void ImportDetailsFromXML(Configuration TheConfig, XmlTextReader XMLInput)
        {
            string Attribute = XMLInput.GetAttribute("InputEnabled");
            // Each missing attribute keeps its current value. Unknown names make Enum.Parse throw.
            if (Attribute != null) { InputEnabled = (EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), Attribute); }
            Attribute = XMLInput.GetAttribute("InputInUse");
            if (Attribute != null) { InputInUse = (EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), Attribute); }
            Attribute = XMLInput.GetAttribute("InputType");
            if (Attribute != null) { InputActivationType = (InputFireInfoType)Enum.Parse(typeof(InputFireInfoType), Attribute); }
            Attribute = XMLInput.GetAttribute("InputLatching");
            if (Attribute != null) { InputLatching = (InputLatchingType)Enum.Parse(typeof(InputLatchingType), Attribute); }
            Attribute = XMLInput.GetAttribute("Text");
            // The text is rebuilt as a StructuredText limited to MaxLocationTextLength, with no
            // validation delegate.
            if (Attribute != null) { LocationTexts[0] = new StructuredText(Attribute, MaxLocationTextLength, (StructuredText.ValidateText)null, ""); }
            // The base import runs last and reads Name.
            base.ImportDetailsFromXML(TheConfig, XMLInput);
        }
    }
}
