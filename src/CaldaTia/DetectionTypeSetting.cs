/*
 * Holds a checked DetectionTypes choice for a detector. When a combo box selection changes it, the
 * new type is pushed into the first input of the dual device bound as the box's DataContext. The
 * first two characters of that device's PointAllocations are then rewritten to match. Building
 * from a value checks it against the enum and throws TELLERAError for undefined values, and the
 * implicit conversion goes through the same check. Only the value constructor fills the
 * description table.
 */
using System;
using System.Windows.Controls;

namespace CaldaTia
{
    /// <summary>
    /// Maps each DetectionTypes value to a text key in Descriptions; the parameterless constructor
    /// sets SmokeAndHeat without touching Descriptions.
    /// </summary>
    public class DetectionTypeSetting : BasicDescriptionLookup<DetectionTypes>
    {
        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public DetectionTypeSetting(DetectionTypes Val)
        {
            // Descriptions is assigned only while it is null, so a table that already exists is
            // kept as it is.
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { DetectionTypes.SmokeAndHeat, "DetectorType_SmokeAndHeat" },
                    { DetectionTypes.SmokeOnly, "DetectorType_SmokeOnly" },
                    { DetectionTypes.HeatOnly, "DetectorType_HeatOnly" },
                };
            }

            // A number cast into DetectionTypes that has no named member fails Enum.IsDefined, and
            // the constructor throws TELLERAError with ERROR_INVALID_OPTION instead of storing it.
            if (Enum.IsDefined(typeof(DetectionTypes), Val) == true)
            {
                _Value = Val;
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }

            _Value = Val;
        }

        /// <summary>
        /// Constructor that sets the first valid value from setup. 
        /// </summary>
        public DetectionTypeSetting()
        {
            _Value = DetectionTypes.SmokeAndHeat;
        }

        /// <summary>
        /// Builds a new instance through the checking constructor, so assigning an undefined
        /// DetectionTypes throws; OnSelectionChanged uses this conversion to build the value it
        /// stores on the input.
        /// </summary>
        public static implicit operator DetectionTypeSetting(DetectionTypes Val)
        {
            return new DetectionTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var retVal = false;
            // When nothing was added, for example when the selection is cleared, the handler does
            // nothing.
            if (e.AddedItems.Count > 0)
            {
                // The as cast turns an added item that is not a ValueClass into a no-op rather
                // than an exception.
                var item = e.AddedItems[0] as BasicDescriptionLookup<DetectionTypes>.ValueClass;
                if (item != null)
                {
                    var selection = (BasicDescriptionLookup<DetectionTypes>.ValueClass)item;
                    // _Value is updated before the DataContext is examined, so it changes even
                    // when the box is not bound to a dual device.
                    _Value = (DetectionTypes)selection.Value;
                    if (sender is ComboBox comboBox)
                    {
                        // The three dual device types are tried in turn; on a match, Inputs[0] is
                        // cast to Input_Detector and given a new DetectionTypeSetting built from
                        // _Value, and retVal records the match.
                        DualDetector? dualDetector = comboBox.DataContext as DualDetector;
                        if (dualDetector is not null)
                        {
                            retVal = true;
                            ((Input_Detector)dualDetector.Inputs[0]).InputDetectionType = (DetectionTypeSetting)_Value;
                        }
                        else
                        {
                            DualDetectorSounder? dualDetectorSounder = comboBox.DataContext as DualDetectorSounder;
                            if (dualDetectorSounder is not null)
                            {
                                retVal = true;
                                ((Input_Detector)dualDetectorSounder.Inputs[0]).InputDetectionType = (DetectionTypeSetting)_Value;
                            }
                            else
                            {
                                DualDetectorSounderBeacon? dualDetectorSounderBeacon = comboBox.DataContext as DualDetectorSounderBeacon;
                                if (dualDetectorSounderBeacon is not null)
                                {
                                    retVal = true;
                                    ((Input_Detector)dualDetectorSounderBeacon.Inputs[0]).InputDetectionType = (DetectionTypeSetting)_Value;
                                }
                            }
                        }

                        // PointAllocations is rewritten only when a dual device matched and its
                        // DataContext is also an TELLERABasicDevice.
                        if (retVal == true)
                        {
                            //Something has changed.

                            if (comboBox.DataContext is TELLERABasicDevice basic)
                            {
                                // Each case keeps the characters at index 2 and 3 and drops
                                // anything after them, so the result is four characters long;
                                // PointAllocations must be at least four long or Substring throws.
                                // Example: "0011" with SmokeOnly becomes "01" + "11" = "0111".
                                switch(_Value)
                                {
                                    case DetectionTypes.SmokeAndHeat:
                                        basic.PointAllocations = "11" + basic.PointAllocations.Substring(2, 2);//This has to make it reserved as(16 points)
                                        break;

                                    case DetectionTypes.SmokeOnly:
                                        basic.PointAllocations = "01" + basic.PointAllocations.Substring(2, 2);//This has to make it reserved as(15 points)
                                        break;

                                    case DetectionTypes.HeatOnly:
                                        basic.PointAllocations = "10" + basic.PointAllocations.Substring(2, 2);//This has to make it reserved as(15 points)
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
