/*
 * Acts as the base class for a device output point. It holds a name capped at 40 characters, an
 * index and point fixed at construction, an enabled setting, a disable time and text, and group
 * membership fields that the subclasses save. ExportDetailsToXML writes one Output element and
 * lets subclasses add attributes through WriteXMLDetails. Import reads only the Name. Clone makes
 * a member-wise copy and then applies CopyInto.
 */
using System;
using System.Xml;
using SELTETIA;
using TELLERA_System.TELLERA_System_Structure;
using QuadeTo;

namespace CaldaTia
{
    public class Output : BasicPointElements
    {
        public enum OutputType
        {
            Output_Sounder,
            Output_Beacon,
            Output_Output
        }

        private string _Name = "";
        private readonly int _Index;
        private readonly int _Point;
        private const int maxlength = 40;
        private TimeSpan _DisableTime;
        protected OutputType _Output_Type;
        /// <summary>
        /// When InGroupID is null the output belongs to no group, and the subclasses then skip the
        /// group attributes.
        /// </summary>
        public Group InGroupID;
        public Group.GroupType InGroupType;

        /// <summary>
        /// Truncation is repeated here because ImportDetailsFromXML assigns _Name directly, which
        /// bypasses the constructor's check.
        /// </summary>
        public string Name { get { if (_Name.Length >= maxlength) { _Name = _Name.Substring(0, maxlength); } return _Name; } }
        public int Index { get { return _Index; } }
        public int Point { get { return _Point; } }
        public OutputType Output_Type { get { return _Output_Type; } }

        public Output(string NewName, int index, int point)
        {
            if (NewName.Length > maxlength)
            {
                NewName = NewName.Substring(0, maxlength);
            }
            _Name = NewName;
            _Index = index;
            _Point = point;
            // Outputs start enabled. _Output_Type is not set here, so each subclass constructor
            // must assign it.
            OutputEnabled = EnableDisableSettings.Enabled;
        }

        private EnableDisableSetting _OutputEnabled;
        public EnableDisableSetting OutputEnabled
        {
            get { return _OutputEnabled; }
            set { _OutputEnabled = value; }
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
            XMLOutput.WriteStartElement("Output");
            // The caller's Index is written, not _Index.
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
            // Unlike Input, the import does no renaming. Name is taken as stored.
            _Name = XMLInput.GetAttribute("Name");
        }

        public virtual Output Clone()
        {
            // The shallow copy shares references such as InGroupID with the original until
            // CopyInto runs.
            Output clone = (Output)MemberwiseClone();
            CopyInto(clone);
            return clone;
        }
    }
}
