/*
 * Acts as the base class for a device input point. It holds a name capped at 40 characters, an
 * index and point fixed at construction, enabled and in-use settings, and a disable time and text.
 * ExportDetailsToXML writes one Input element with an Index attribute and calls the virtual
 * WriteXMLDetails, so subclasses can add their own attributes before the base Name.
 * ImportDetailsFromXML reads the name back and renames the two channels of smoke/heat detectors by
 * index. Clone makes a member-wise copy and then applies CopyInto.
 */
using System;
using System.Xml;
using SELTETIA;
using CaldaTia;
using QuadeTo;

namespace CaldaTia
{
    public class Input : BasicPointElements
    {
        /// <summary>
        /// InputEnd sits in the middle of the list, so the types after it still get higher values.
        /// Input_CallPoint is an alias with the same value as Input_Callpoint.
        /// </summary>
        public enum InputTypes
        {
            Input_Detector,
            Input_Callpoint,
            Input_Input,
            InputEnd,
            Input_Beacon,
            Input_CO,
            Input_EOL,
            Input_Monitor,
            Input_O2,
            Input_Sounder,
            Input_Tamper,
            Input_CallPoint = Input_Callpoint
        }

        private string _Name = "";
        private readonly int _Index;
        private readonly int _Point;
        private const int maxlength = 40;
        private TimeSpan _DisableTime;
        protected InputTypes _Input_Type;

        /// <summary>
        /// Truncation also happens here because ImportDetailsFromXML assigns _Name directly, which
        /// bypasses the constructor's length check.
        /// </summary>
        public string Name { get { if (_Name.Length > maxlength) { _Name = _Name.Substring(0, maxlength); } return _Name; } }
        public int Index { get { return _Index; } }
        public int Point { get { return _Point; } }
        public InputTypes Input_Type { get { return _Input_Type; } }

        public Input(string NewName, int index, int point)
        {
            // For example, a 45-character name keeps only its first 40 characters.
            if (NewName.Length > maxlength)
            {
                NewName = NewName.Substring(0, maxlength);
            }
            _Name = NewName;
            _Index = index;
            _Point = point;
            // New inputs start as both enabled and in use. Subclass constructors may override
            // these values.
            _InputEnabled = EnableDisableSettings.Enabled;
            _InputInUse = EnableDisableSettings.Enabled;
            _Input_Type = InputTypes.Input_Detector;
        }
        private EnableDisableSetting _InputEnabled;
        private EnableDisableSetting _InputInUse;
        public EnableDisableSetting InputEnabled
        {
            get { return _InputEnabled; }
            set { _InputEnabled = value; }
        }
        public EnableDisableSetting InputInUse
        {
            get { return _InputInUse; }
            set { _InputInUse = value; }
        }

        public TimeSpan DisableTime
        {
            get { return _DisableTime; }
            set { _DisableTime = value; }
        }
        private string _DisableText;
        public string DisableText
        {
            get { return _DisableText; }
            set { _DisableText = value; }
        }
        public virtual void ExportDetailsToXML(XmlTextWriter XMLOutput, int Index)
        {
            XMLOutput.WriteStartElement("Input");
            // The Index passed in is written, not the _Index field, so the caller decides the
            // numbering in the file.
            XMLOutput.WriteAttributeString("Index", Index.ToString());
            WriteXMLDetails(XMLOutput);
            XMLOutput.WriteEndElement();
        }
        protected virtual void WriteXMLDetails(XmlTextWriter XMLOutput)
        {
            XMLOutput.WriteAttributeString("Name", _Name);
        }
        public virtual void ImportDetailsFromXML(Configuration TheConfig, XmlTextReader XMLInput)
        {
            string Index = XMLInput.GetAttribute("Index");
            string Type = XMLInput.GetAttribute("Type");
            // The saved name is taken first and may be replaced below.
            _Name = XMLInput.GetAttribute("Name");

            // Type is written by Input_Detector. For detectors, index "0" is renamed Heat and
            // index "1" is renamed Smoke, and any other index keeps the imported name.
            if (Type == "SmokeAndHeat" || Type == "SmokeOnly" || Type == "HeatOnly")
            {
                switch (Index)
                {
                    case "0":
                        _Name = "Heat";
                        break;

                    case "1":
                        _Name = "Smoke";
                        break;
                }
            }
        }

        public virtual Input Clone()
        {
            // MemberwiseClone gives a shallow copy, so reference fields are shared until CopyInto
            // from the base class runs on the copy.
            Input clone = (Input)MemberwiseClone();
            CopyInto(clone);
            return clone;
        }
    }
}
