/*
 * Decides whether a device is shown, using two pieces of static state: a visibility flag per
 * SlotType and a set of visible parent addresses. Both stay null until InitializeFilter, or the
 * two SetTotal methods, have run. Until then every IsVisible query returns false, and the per-item
 * setters change nothing but still raise DeviceFilterChanged. FilterFunction combines the two
 * tests: a device passes when it has no parent or its parent's address is listed, and its runtime
 * type matches a clause whose slot is visible. Every setter raises DeviceFilterChanged so
 * listeners can run the filter again.
 */
using System;
using System.Collections.Generic;
using CaldaTia;
using System.Linq;
using SELTETIA;

namespace QuadeTo
{
    partial class DeviceFilterConstructor
    {
        #region FLAGGED DEVICE METHODS AKA FILTERING
        /// <summary>
        /// A null device is judged by the Empty flag alone. For any other device, the parent test
        /// must pass before the type clauses are tried. The type clauses are ORed, so one visible
        /// matching clause is enough. The parent's address is cast to byte before it is looked up
        /// in _ParentAddresses.
        /// </summary>
        public static readonly Func<TELLERABasicDevice, bool> FilterFunction = device =>
        {
            // Check that the device is visible and should be displayed.
            if (device == null) return DeviceFilterConstructor.IsVisibleType(SlotType.Empty);

            TELLERABasicDevice parentDevice = device.GetParentDevice();
            return (parentDevice == null || DeviceFilterConstructor._ParentAddresses.Contains((byte)parentDevice.GetAddress())) && (
            (device is CIE && IsVisibleType(SlotType.CIE)) ||
            (device is RangeExtender && IsVisibleType(SlotType.RangeExtender)) ||
            (device is Callpoint && IsVisibleType(SlotType.Callpoint)) ||
            (device is InfoCallpoint && IsVisibleType(SlotType.WhiteCallpoint)) ||
            (device is Sounder && IsVisibleType(SlotType.Sounder)) ||
            (device is SounderBeacon && IsVisibleType(SlotType.SounderBeacon)) ||
            (device is InfoSounderBeacon && IsVisibleType(SlotType.InformationSounderBeacon)) ||
            (device is DualDetectorSounder && IsVisibleType(SlotType.SounderDetector)) ||
            (device is DualDetectorSounderBeacon && IsVisibleType(SlotType.SounderDetectorBeacon)) ||
            (device is DualDetector && IsVisibleType(SlotType.DualDetector)) ||
            (device is DualIOUnit && IsVisibleType(SlotType.DualIOUnit)) ||
            (device is RemoteIndicator && IsVisibleType(SlotType.RemoteIndicator)) ||
            (device is SmartDoor && IsVisibleType(SlotType.SmartDoor)) ||
            (device is SingleInputInformationDevice && IsVisibleType(SlotType.InformationDevice))
            );
        };

        /// <summary>
        /// Null until SetTotalSlotTypeVisibility runs; after that it holds a key for every
        /// SlotType, so the indexer reads in IsVisibleType find a value.
        /// </summary>
        private static Dictionary<SlotType, bool> _SlotVisibility = null;
        /// <summary>
        /// Null until SetTotalParentVisibility runs; after that it starts as the addresses 0 to 4.
        /// </summary>
        private static HashSet<Byte> _ParentAddresses = null;

        /// <summary>
        /// Replaces the map rather than editing it, so every earlier per-type choice is lost and
        /// all types become visible. Pass fireevent false when another event will follow, as
        /// InitializeFilter does.
        /// </summary>
        public static void SetTotalSlotTypeVisibility( bool fireevent = true)
        {
            _SlotVisibility = new Dictionary<SlotType, bool>();
            foreach (SlotType st in Enum.GetValues(typeof(SlotType)))
            {
                _SlotVisibility.Add(st, true);
            }
            if (fireevent == true)
            {
                DeviceFilterChanged?.Invoke();
            }
        }

        

        /// <summary>
        /// Returns false before initialization, so nothing is shown until the map exists.
        /// </summary>
        public static bool IsVisibleType(SlotType st)
        {
            return (_SlotVisibility != null)? _SlotVisibility[st] : false;
        }

        /// <summary>
        /// Setting through the indexer replaces the flag for that type. When the map is still null
        /// the value is dropped, but listeners are told of a change anyway.
        /// </summary>
        public static void SetSlotTypeVisibility(SlotType st, bool visibility)
        {
            if (_SlotVisibility != null)
            {
                _SlotVisibility[st] = visibility;
            }

            DeviceFilterChanged?.Invoke();
        }

        public static void SetTotalParentVisibility( bool fireevent = true) 
        {
            // Enumerable.Range(0, 5) yields 0, 1, 2, 3 and 4, so five parent addresses start
            // visible. Any other address stays hidden until SetParentVisibility adds it.
            _ParentAddresses = new HashSet<byte>(Enumerable.Range(0, 5).Select(i =>(byte)i));
            if (fireevent == true)
            {
                DeviceFilterChanged?.Invoke();
            }
        }

        /// <summary>
        /// Adding an address already present, or removing one that is absent, leaves the set as it
        /// was; the event is raised either way.
        /// </summary>
        public static void SetParentVisibility(byte parent, bool visible)
        {
            if (_ParentAddresses != null)
            {
                if (visible) _ParentAddresses.Add(parent);
                else _ParentAddresses.Remove(parent);
            }
            DeviceFilterChanged?.Invoke();
        }
        
        /// <summary>
        /// Same lookup that FilterFunction makes, but it answers false instead of using the set
        /// when the set is null.
        /// </summary>
        public static bool IsVisibleParent(byte address) 
        {
            return (_ParentAddresses != null)? _ParentAddresses.Contains(address) : false;
        }

        /// <summary>
        /// Both resets run silently, so listeners get exactly one event when fireevent is true, or
        /// none when it is false.
        /// </summary>
        public static void InitializeFilter(bool fireevent = true)
        {
            DeviceFilterConstructor.SetTotalSlotTypeVisibility(fireevent: false);
            DeviceFilterConstructor.SetTotalParentVisibility(fireevent: false);
            if (fireevent == true)
            {
                DeviceFilterChanged?.Invoke();
            }
        }
        #endregion
    }
}
