using System;
using System.Reflection;
using QuadeTo;

namespace CaldaTia
{
    /*
        The class BasicPointElements is the ancestor for all the classes that contain the information about an individual point in a given device.
        It provides basic text with a CIE maximum length constraint.
        It provides an indexed array of CIE point descriptive texts, one per point, each validated against the characters the CIE can display.
    */

    public class BasicPointElements
    {
        private readonly uint _MaxLocationTextLength = 40;
        public StructuredText[] LocationTexts;
        public uint MaxLocationTextLength
        {
            get { return _MaxLocationTextLength; }
        }

        private uint _NumberOfPoints;
        /// <summary>
        /// Write-only. Each assignment replaces LocationTexts with a new array and discards any
        /// existing texts; zero gives an empty array.
        /// </summary>
        private uint NumberOfPoints 
        {
            set
            {
                var ValidChars = new ValidCIECharacters().ValidChars; //get valid character set
                LocationTexts = new StructuredText[value]; //create array for number of points
                _NumberOfPoints = value; //store value

                //populate array elements with StructuredText objects with validation. Validation always refers to the validity of assigned text.
                for (int i = 0; i < _NumberOfPoints; i++)
                {
                    // Every point starts with empty text, with the 40 maximum length passed in.
                    LocationTexts[i] = new StructuredText("", _MaxLocationTextLength, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
                }
            }
        }

        /// <summary>
        /// If the first attribute is neither TELLERADeviceAttribute nor EMSIOAttribute,
        /// NumberOfPoints is never assigned and LocationTexts stays null.
        /// </summary>
        public BasicPointElements()
        {
            //the number of points is set by the EMSIOAttribute if it is applied to the descendent class
            object Attrs = this.GetAttributes();
            if (Attrs == null) { NumberOfPoints = 0;}
            else
            {
                if (Attrs.GetType() == typeof(TELLERADeviceAttribute) )
                {
                    TELLERADeviceAttribute EMDA =(TELLERADeviceAttribute)this.GetAttributes() ; //See if there is any definition of numer of points
                    if(EMDA == null){NumberOfPoints = 1;} //if not default to one
                    else{NumberOfPoints = EMDA.NumberOfPoints;}
                }
                else if (Attrs.GetType() == typeof(EMSIOAttribute) )
                {
                    EMSIOAttribute EMIO = (EMSIOAttribute)this.GetAttributes(); //See if there is any definition of numer of points
                    if (EMIO == null) { NumberOfPoints = 1; } //if not default to one
                    else { NumberOfPoints = EMIO.NumberOfPoints;}
                }
            }
        }

        /// <summary>
        /// Returns only the first custom attribute, inherited ones included; reflection does not
        /// guarantee their order, so a type with several attributes may not get the one that sizes
        /// its points.
        /// </summary>
        protected Object GetAttributes()
        {
            //helper function to get attributes.
            Type TheType = (Type)this.GetType();

            Object[] Attrs = null;
            // A type named CIE has its attributes read only when its DeviceType is set and equals
            // CIE; otherwise the result is null and it gets zero points.
            if (TheType.Name == "CIE" && ((CIE)this).DeviceType != null)
            {
                if (((CIE)this).DeviceType.Value == DeviceTypeSettings.CIE)
                {
                    Attrs = TheType.GetCustomAttributes(true);
                }
            }
            else
            {
                Attrs = TheType.GetCustomAttributes(true);
            }

            if (Attrs != null)
            {
                if (Attrs.Length == 0) { return null; }
                else { return Attrs[0]; }
            }
            else { return null; }
  
        }
        /// <summary>
        /// The target is resized first so its array matches this object's length and the loop
        /// indexes stay in range; this throws if LocationTexts is null.
        /// </summary>
        protected void CopyInto(BasicPointElements TargetClass)
        {
            //used to copy all the local data into a class that is inheriting from this one
            TargetClass.NumberOfPoints = this._NumberOfPoints;
            for (uint i = 0; i < this.LocationTexts.Length; i++)
            {
                TargetClass.LocationTexts[i] = this.LocationTexts[i];
            }
        }
    }
}
