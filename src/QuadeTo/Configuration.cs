using CaldaTia;
using TELLERA_System;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using TELLERA_System.TELLERA_System_Structure;

namespace QuadeTo
{
    /// <summary>
    /// CIE / Fire Panel / Configurational file object (XML)
    /// </summary>
    public partial class Configuration : DependencyObject, IDisposable
    {
        /// <summary>
        /// Count all devices by type only, not including device's parents (Repeaters & Range Extenders)
        /// </summary>
        /// <param name="DeviceType">FireInfoType to count</param>
        /// <returns>Count of devices by type, ie fire or info, excluding parents</returns>
        public Int32 CountDevicesByTypeExcludeParents(FireInfoType DeviceType)
        {
            Int32
                DeviceCount = 0,        // Number of devices
                MaxDeviceAddress = 0,   // Maximum device address
                MaxParentAddress = 0;   // Maximum parent address

            foreach (TELLERABasicDevice d in GetAllDevices(true))
            {
                // Only child devices are counted; the CIE and repeaters are never counted.
                if (d.GetType() != typeof(CIE) && d.GetType() != typeof(RangeExtender))
                {
                    // Any other DeviceType falls through every case and leaves the count at 0.
                    switch (DeviceType)
                    {
                        // Matches on the zone types a device could take, not its current
                        // FireInfoType. A device able to be a fire detector is counted even while
                        // it is set to Info.
                        case FireInfoType.FireDetector: 
                            {
                                if (d.PossibleZoneTypes.Contains(DeviceType))
                                {
                                    ++DeviceCount;
                                    MaxDeviceAddress = Math.Max(MaxDeviceAddress, d.GetAddress());
                                }
                                break;
                            }
                        case FireInfoType.Fire:
                            {
                                if (d.FireInfoType.Value == FireInfoType.Fire)
                                {
                                    ++DeviceCount;
                                    MaxDeviceAddress = Math.Max(MaxDeviceAddress, d.GetAddress());
                                }
                                break;
                            }
                        case FireInfoType.Info:
                            {
                                if (d.FireInfoType.Value == FireInfoType.Info)
                                {
                                    ++DeviceCount;
                                    MaxParentAddress = Math.Max(MaxParentAddress, d.GetAddress());
                                }
                                break;
                            }
                    }
                }

            }

            return DeviceCount;
        }



        /// <summary>
        /// Get a collection of devices by 'Zone Type' only not including parents
        /// </summary>
        /// <param name="DeviceType">Device Zone Type to find</param>
        /// <returns>Matching devices</returns>
        public Collection<TELLERABasicDevice> GetDevicesByTypeExcludingParents(FireInfoType DeviceType)
        {
            List<TELLERABasicDevice>
                Temp = new List<TELLERABasicDevice>();

            // An empty AllDevices gives an empty collection.
            if (AllDevices.Count > 0)  // Must have entries in here to locate a unique device
            {
                // Any exception during the scan is swallowed, and the devices gathered before it
                // are returned.
                try
                {
                    foreach (TELLERABasicDevice d in AllDevices)
                    {
                        // Collection holds all devices, including fire/info and parents....ignore parents!
                        if (d.FireInfoType.Value == DeviceType && d.GetType() != typeof(CIE) && d.GetType() != typeof(RangeExtender))
                        {
                            Temp.Add(d);
                        }
                    }
                }
                catch { }
            }

            // The Collection wraps a new list, so callers cannot add to or remove from AllDevices
            // through it.
            return new Collection<TELLERABasicDevice>(Temp);
        }

        /// <summary>
        /// Get a collection of devices by 'Zone Type' only not including parents
        /// </summary>
        /// <param name="DeviceType">Device Zone Type to find</param>
        /// <param name="IsSorted">True to return in device, address order</param>
        /// <returns>Matching devices</returns>
        public Collection<TELLERABasicDevice> GetDevicesByTypeExcludingParents(FireInfoType DeviceType, bool IsSorted)
        {
            List<TELLERABasicDevice>
                OutputList = new List<TELLERABasicDevice>();

            if (AllDevices.Count > 0)  // Must have entries in here to locate a unique device
            {
                try
                {
                    foreach (TELLERABasicDevice d in AllDevices)
                    {
                        // Collection holds all devices, including fire/info and parents....ignore parents!
                        if (d.FireInfoType.Value == DeviceType && d.GetType() != typeof(CIE) && d.GetType() != typeof(RangeExtender))
                        {
                            OutputList.Add(d);
                        }
                    }

                    if (IsSorted && OutputList.Count > 0)
                    {
                        // Order is whatever SortByDeviceTypeAddress defines. Unsorted results
                        // follow AllDevices order.
                        OutputList.Sort(SortByDeviceTypeAddress);
                    }
                }
                catch { }
            }

            return new Collection<TELLERABasicDevice>(OutputList);
        }

        /// <summary>
        ///  Return a collection of all devices by type that reside in High Zones 17 - 48 (first loop)
        /// </summary>
        /// <param name="DeviceType">Device Type (ie. Fire, Info)</param>
        /// <returns>Matching devices</returns>
        public Collection<TELLERABasicDevice> GetDevicesInHighZones(FireInfoType DeviceType)
        {
            List<TELLERABasicDevice>
                Temp = new List<TELLERABasicDevice>();

            if (AllDevices.Count > 0)  // Must have entries in here to locate a unique device
            {
                try
                {
                    foreach (TELLERABasicDevice d in AllDevices)
                    {
                        // Collection holds all devices, including fire/info and parents....ignore parents!
                        if (d.FireInfoType.Value == DeviceType && d.GetType() != typeof(CIE) && d.GetType() != typeof(RangeExtender))
                        {
                            Zone z = d.InZoneID;

                            // Zones 17 to 48 inclusive, which is 32 zones.
                            if (z.ID >= 17 && z.ID <= 48)
                            {
                                Temp.Add(d);
                            }
                        }
                    }
                }
                catch { }
            }

            return new Collection<TELLERABasicDevice>(Temp);
        }

        /// <summary>
        /// Get the Parent Extender (Repeater) device that has the first free address available
        /// used when determining 'new parent should I need one'
        /// </summary>
        /// <returns>Addres between 1 and 4 or 0 if all are used</returns>
        private Int32 GetFirstFreeParentAddress()
        {
            Int32
                Ndx;
            Boolean[]
                ParentAddress = new Boolean[5];     // By default assume nothing used

            for (Ndx = 0; Ndx < ParentAddress.Length; ParentAddress[Ndx++] = false);

            if (AllDevices.Count > 0)  // Must have entries in here to locate a unique device
            {
                try
                {
                    foreach (TELLERABasicDevice Device in AllDevices)
                    {
                        if (Device.GetType() == typeof(RangeExtender))
                        {
                            // Array index equals repeater address. An address above 4 throws
                            // inside the try, and the method then returns 0 as if none were free.
                            ParentAddress[Device.GetAddress()] = true;
                        }
                    }

                    // Scan and return 1st free parent repeater address available
                    for (Ndx = 1; Ndx < ParentAddress.Length; Ndx++)
                    {
                        if (!ParentAddress[Ndx]) return Ndx;
                    }
                }
                catch { }
            }

            // Also returned when AllDevices is empty, before any address is checked.
            return 0;   // NONE available
        }

        /// <summary>
        /// Get a list of device addresses available for assignment to the given device type
        /// </summary>
        /// <param name="AddressDeviceType">Device type (ie. Fire, Info)</param>
        /// <returns>List of available device addresses</returns>
        public List<Int32> GetAvailableDeviceAddressList(FireInfoType AddressDeviceType)
        {
            var Addresses = new List<Int32>();
            // Build device address map
            var DeviceAddresses = BuildDeviceMap();

            switch (AddressDeviceType)
            {
                case FireInfoType.Fire:
                    {
                        // Fire slot indices equal fire addresses, so free slot 5 is offered as
                        // fire address 5.
                        var AvailableAddresses = DeviceAddresses.Where(dev => dev.PossibleType == FireInfoType.Fire && dev.ActualType == FireInfoType.Unused).ToList();

                        // Any?...no slot for fire device available - this device cannot be loaded
                        if (AvailableAddresses != null)
                        {
                            Addresses = AvailableAddresses.Select(dev => dev.Index).ToList();
                        }

                        break;
                    }
                case FireInfoType.Info:
                    {
                        var AvailableAddresses = DeviceAddresses.Where(dev => dev.PossibleType == FireInfoType.Info && dev.ActualType == FireInfoType.Unused).ToList();
                        // This is the lowest-index slot still possible as Info. If fire devices
                        // have turned every slot to Fire, [0] throws and the exception reaches the
                        // caller, because there is no try here.
                        var FirstInfo = DeviceAddresses.Where(dev => dev.PossibleType == FireInfoType.Info).ToList()[0];

                        // Slot indices are turned into 1-based info addresses. With the first Info
                        // slot at 33, free slot 35 becomes info address 3.
                        if (AvailableAddresses != null)
                        {
                            // To determine a panel address (ie. 1-64) we need to adjust the index values based on first
                            // one - we normally assume that it is address one or 49 as shown above but it may not be so
                            Addresses = AvailableAddresses.Select(dev => (dev.Index - FirstInfo.Index) + 1).ToList();
                        }

                        break;
                    }
            }

            return Addresses;
        }

        /// <summary>
        /// Get a list of devices based by the parent type specified.
        /// </summary>
        /// <param name="Parent">Parent device type to find</param>
        /// <returns>List of child devices for the matching parent</returns>
        public Collection<TELLERABasicDevice> GetDevicesByParent(TELLERABasicDevice Parent)
        {
            var TempList = new List<TELLERABasicDevice>();

            if (AllDevices.Count > 0)  // Must have entries in here to locate a unique device
            {
                try
                {
                    TELLERABasicDevice[] Devices = AllDevices.ToArray();
                    // Devices without a parent are skipped. Parents are matched with IsEqualTo
                    // rather than by reference, over a snapshot array of AllDevices.
                    TempList.AddRange(Devices.Where(Device => Device.GetParentDevice() != null && Device.GetParentDevice().IsEqualTo(Parent)).ToList());
                }
                catch { }
            }

            return new Collection<TELLERABasicDevice>(TempList);
        }

        /// <summary>
        /// Get a list of devices based by the parent and device type specified.
        /// </summary>
        /// <param name="Parent">Parent device type to find</param>
        /// <param name="DeviceType">Specific zone type to return</param>
        /// <returns>List of child devices for the matching parent</returns>
        public Collection<TELLERABasicDevice> GetDevicesByParent(TELLERABasicDevice Parent, FireInfoType DeviceType)
        {
            List<TELLERABasicDevice>
                TempList = new List<TELLERABasicDevice>();

            if (AllDevices.Count > 0)  // Must have entries in here to locate a unique device
            {
                try
                {
                    TELLERABasicDevice[] Devices = AllDevices.ToArray();
                    TempList.AddRange(Devices.Where(Device => Device.GetParentDevice() != null && Device.GetParentDevice().IsEqualTo(Parent) && Device.FireInfoType.Value == DeviceType).ToList());
                }
                catch { }
            }

            return new Collection<TELLERABasicDevice>(TempList);
        }

        /// <summary>
        /// Get a list of devices based by the parent type specified.
        /// </summary>
        /// <param name="Parent">Parent device type to find</param>
        /// <param name="IsSorted">True to sort by type, then zone</param>
        /// <returns>List of child devices for the matching parent</returns>
        public Collection<TELLERABasicDevice> GetDevicesByParent(TELLERABasicDevice Parent, Boolean IsSorted)
        {
            var TempList = new List<TELLERABasicDevice>();

            if (AllDevices.Count > 0)  // Must have entries in here to locate a unique device
            {
                try
                {
                    // Same match as the unsorted overload, but the query runs over AllDevices
                    // directly, with no snapshot.
                    TempList = AllDevices.Where(Device => Device.GetParentDevice() != null && Device.GetParentDevice().IsEqualTo(Parent)).ToList();

                    if (IsSorted && TempList.Count > 0)
                    {
                        TempList.Sort(SortByDeviceTypeAddress);
                    }
                }
                catch { }
            }

            return new Collection<TELLERABasicDevice>(TempList);
        }

        /// <summary>
        /// The type must match exactly, so instances of subclasses of Device are not returned.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllDevicesByDeviceType(Type Device, FireInfoType DeviceType, Boolean IsSorted)
        {
            var TempList = new List<TELLERABasicDevice>();

            if (AllDevices.Count > 0)  // Must have entries in here to locate a unique device
            {
                try
                {
                    TempList = AllDevices.Where(device => device.GetType() == Device && device.FireInfoType.Value == DeviceType).ToList();

                    if (IsSorted && TempList.Count > 0)
                    {
                        TempList.Sort(SortByDeviceTypeAddress);
                    }
                }
                catch { }
            }

            return new Collection<TELLERABasicDevice>(TempList);
        }

        /// <summary>
        /// Locate a device based on 'Ident' thus determines module address and if it is a fire or info device type process accordingly
        /// </summary>
        /// <param name="Ident">Module Ident 1-126</param>
        /// <returns>Matching device or CIE (device address 0, fire type)</returns>
        public TELLERABasicDevice GetDeviceByIdent(String Ident)
        {
            if (AllDevices.Count > 0)  // Must have entries in here to locate a unique device
            {
                try
                {
                    // Ident is compared as text. With no match, [0] throws and the catch leads to
                    // null. With several matches, the first in AllDevices order wins.
                    return AllDevices.Where(Device => Device.GetIdent().ToString() == Ident).ToList()[0];
                }
                catch { }
            }

            return null;
        }

        /// <summary>
        /// Device by address and device fire or info type
        /// </summary>
        /// <param name="Type">Type of device to locate fire or fail</param>
        /// <param name="Address">Device address</param>
        /// <returns>Device if found or null if not found or not relavent</returns>
        public TELLERABasicDevice GetDeviceByAddress(FireInfoType Type, Int32 Address)
        {
            List<TELLERABasicDevice>
                TempList = new List<TELLERABasicDevice>();

            if (AllDevices.Count > 0)  // Must have entries in here to locate a unique device
            {
                try
                {
                    // The CIE and repeaters are skipped, so only a child device can match. With
                    // duplicate addresses, the first in AllDevices order is returned.
                    TempList = AllDevices.Where(Device => Device.GetType() != typeof(CIE) && Device.GetType() != typeof(RangeExtender) && Device.FireInfoType.Value == Type && Device.GetAddress() == Address).ToList();
                    if (TempList.Count > 0) return TempList[0];
                }
                catch { }
            }

            return null;
        }

        /// <summary>
        /// Device by address and device fire or info type
        /// </summary>
        /// <param name="Type">Type of device to locate fire or fail</param>
        /// <param name="Address">Device address</param>
        /// <returns>Device if found or null if not found or not relavent</returns>
        public TELLERABasicDevice GetAnyDeviceByAddress(FireInfoType Type, Int32 Address)
        {
            if (AllDevices.Count > 0)  // Must have entries in here to locate a unique device
            {
                try
                {
                    // Unlike GetDeviceByAddress, the CIE and repeaters can match here if their
                    // FireInfoType equals Type.
                    return AllDevices.Where(Device => Device.FireInfoType.Value == Type && Device.GetAddress() == Address).FirstOrDefault();
                }
                catch { }
            }

            return null;
        }

        /// <summary>
        /// Get a list of available Parent Extenders (Repeaters) addresses avaialble for assignemts from 1 - 4
        /// </summary>
        /// <returns>List of Parent Extender (Repeaters) addresses avaialble</returns>
        public List<Int32> GetAvailableParentDeviceAddressList()
        {
            var AddressList = new List<Int32>();

            // With no devices at all, an empty list is returned rather than addresses 1-4.
            if (AllDevices.Count > 0)  // Must have entries in here to locate a unique device
            {
                try
                {
                    List<TELLERABasicDevice>
                        DeviceList = this.AllDevices;
                    Boolean[]
                        TempList = new Boolean[5];    // By default assume nothing used

                    for (Int32 Ndx = 0; Ndx < TempList.Length; TempList[Ndx++] = false);

                    foreach (TELLERABasicDevice Device in DeviceList)
                    {
                        if (Device.GetType() == typeof(RangeExtender))
                        {
                            // An address above 4 throws inside the try before the scan runs, so
                            // the list comes back empty.
                            TempList[Device.GetAddress()] = true;
                        }
                    }

                    // Scan and return 1st free parent repeater address available
                    for (Int32 Ndx = 1; Ndx < TempList.Length; Ndx++)
                    {
                        if (!TempList[Ndx]) AddressList.Add(Ndx);
                    }
                }
                catch { }
            }

            return AddressList;
        }

        /// <summary>
        /// Build a device type and address map
        /// </summary>
        /// <returns>SlotType array with slots on panel available</returns>
        private SlotType[] BuildDeviceMap()
        {
            Int32
                Idx;                    // Counter
            UInt32
                FireCount = 0,          // Count of fire devices
                MaxSlots = MAXIMUM_DEVICES;          // Maximum slots total available
            SlotType
                LastUnusedFireSlot = null,         // Last unused fire slot, taken by an info device that finds no room in the Info region
                FirstUnusedInfoSlot = null,  // First unused info slot; info addresses are offsets from it
                LastFireSlot = null;
            Int32
                UsedFireSlotCount = 0;

            // Dim -
            SlotType[] DeviceMap = new SlotType[MAXIMUM_DEVICES + 1];   // 0-63 (64)

            // Start with a clean slate: pre-populate with all relavent Fire/Info and CIE devices unused initially
            for (Idx = 0; Idx < DeviceMap.Length; Idx++)
            {
                // Slot 0 is the CIE, slots 1-32 start as possible Fire and the rest start as
                // possible Info. Each starts with ActualType Unused and device address 0.
                if (Idx == 0) // CIE
                {
                    DeviceMap[Idx] = new SlotType(Idx, 0, FireInfoType.Unused, FireInfoType.CIE);
                }
                else if (Idx < 33) // Fire Slot 0 - 32
                {
                    DeviceMap[Idx] = new SlotType(Idx, 0, FireInfoType.Unused, FireInfoType.Fire);
                }
                else // Info (Halo Only)
                {
                    DeviceMap[Idx] = new SlotType(Idx, 0, FireInfoType.Unused, FireInfoType.Info);
                }
            }

            // Essentially, at this point, we have a clean slate with - UNDEFINED zone types, which for the purpose of the
            // algorithm that follows, need to be treated as 33nd *fire* slot.  For that reason, they go at the end of the
            // order of preference (along with those that aren't... yet).  At this stage, we locate the first undefined slot
            // in our list which we refer to as the 'FirstInfoSlot'- important! for next step -
            if (DeviceMap.Where(dev => dev.PossibleType == FireInfoType.Info && dev.ActualType == FireInfoType.Unused).ToList().Count() > 0)
            {
                // This holds the lowest-index Info slot that is still Unused. With nothing loaded
                // yet, that is the first slot past 32.
                FirstUnusedInfoSlot = DeviceMap.Where(dev => dev.PossibleType == FireInfoType.Info && dev.ActualType == FireInfoType.Unused).First();
            }

            // 2) Now, we set 'possible slot' types based on device types...CIE, only allow CIE - Fire devices, only allow Fire, etc.
            foreach (TELLERABasicDevice d in GetAllDevices(true))
            {
                // Devices are placed in the order GetAllDevices(true) yields them. Each fire
                // device can shrink the Info region, so where an info device lands depends on
                // which fire devices came before it.
                Type t = d.GetType();

                if (t == typeof(CIE))       // Handle CIE
                {
                    // Marks the CIE slot as occupied so it is never offered as free.
                    DeviceMap[0] = new SlotType(0, 0, FireInfoType.CIE, FireInfoType.CIE);
                }
                else if (t == typeof(RangeExtender)) // ignore parents - should have no affect on counts
                {
                    // Repeaters get no slot of their own, but each one lowers the bound checked
                    // when info devices are placed.
                    --MaxSlots;             // Each repeater that is 'used' on the panel takes a 'panel slot'
                                            // basically used to reserve an address
                }
                else
                {
                    switch (d.FireInfoType.Value)
                    {
                        case FireInfoType.Fire:
                            {
                                var DevAddress = d.GetAddress();

                                // A fire device sits in the slot equal to its address. An address
                                // beyond the map throws, and nothing here catches it.
                                DeviceMap[d.GetAddress()] = new SlotType(DevAddress, DevAddress, d.FireInfoType.Value, d.FireInfoType.Value);

                                // Loop through devices sequentially, any open slot less than this device currently
                                // being assigned can serve as a fire slot with correct handling.
                                for (Int32 Ndx = 1; Ndx <= DevAddress; Ndx++)
                                {
                                    // Every slot from 1 up to this fire address becomes a possible
                                    // Fire slot, including slots above 32. A fire device at 40
                                    // turns slots 33-40 into Fire, so the Info region then starts
                                    // at 41. Only PossibleType changes; an Info device already
                                    // placed in one of those slots keeps its ActualType.
                                    DeviceMap[Ndx].PossibleType = FireInfoType.Fire;
                                }

                                // The Info region may just have shrunk, so the first unused Info
                                // slot is looked up again. If none is left, the earlier value is
                                // kept.
                                if (DeviceMap.Where(dev => dev.PossibleType == FireInfoType.Info && dev.ActualType == FireInfoType.Unused).ToList().Count() > 0)
                                {
                                    FirstUnusedInfoSlot = DeviceMap.Where(dev => dev.PossibleType == FireInfoType.Info && dev.ActualType == FireInfoType.Unused).First();
                                }
                                break;
                            }
                        case FireInfoType.Info:
                            {
                                var DevAddress = d.GetAddress();

                                if (DeviceMap.Where(dev => dev.PossibleType == FireInfoType.Info && dev.ActualType == FireInfoType.Unused).ToList().Count() > 0) // These are a)undefined  to be 'fire' type or b)not used yet
                                {   // Available Given Address - One or more undefined ActualType slots = also undefined PossibleType slots (this is important for the logic that follows)!!
                                    if (FirstUnusedInfoSlot != null)
                                    {
                                        // An info address is an offset from the first unused Info
                                        // slot. With that slot at 33, info address 5 maps to slot
                                        // 37.
                                        Int32
                                            IndexTest = FirstUnusedInfoSlot.Index + (DevAddress - 1);

                                        // MaxSlots is 64 less one per repeater, so with two
                                        // repeaters any target slot above 62 is not used. The
                                        // device then goes to an unused Fire slot instead.
                                        if (IndexTest <= MaxSlots)
                                        {
                                            DeviceMap[IndexTest] = new SlotType(IndexTest, DevAddress, d.FireInfoType.Value, d.FireInfoType.Value);
                                        }
                                        else
                                        {
                                            // If no unused Fire slot remains either, this info
                                            // device is left out of the map.
                                            if (DeviceMap.Where(dev => dev.PossibleType == FireInfoType.Fire && dev.ActualType == FireInfoType.Unused).ToList().Count() > 0)
                                            {
                                                // Last() picks the highest-index unused Fire slot.
                                                LastUnusedFireSlot = DeviceMap.Where(dev => dev.PossibleType == FireInfoType.Fire && dev.ActualType == FireInfoType.Unused).Last();

                                                DeviceMap[LastUnusedFireSlot.Index] = new SlotType(LastUnusedFireSlot.Index, DevAddress, d.FireInfoType.Value, d.FireInfoType.Value);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // No unused Info slot remains here, so an info device can only
                                    // borrow an unused Fire slot.
                                    if (DeviceMap.Where(dev => dev.PossibleType == FireInfoType.Fire && dev.ActualType == FireInfoType.Unused).ToList().Count() > 0)
                                    {
                                        LastUnusedFireSlot = DeviceMap.Where(dev => dev.PossibleType == FireInfoType.Fire && dev.ActualType == FireInfoType.Unused).Last();
                                    }

                                    // This is the number of occupied Fire slots, not a slot index.
                                    UsedFireSlotCount = DeviceMap.Where(dev => dev.PossibleType == FireInfoType.Fire && dev.ActualType == FireInfoType.Fire).ToList().Count();

                                    if (UsedFireSlotCount > 0)
                                    {
                                        LastFireSlot = DeviceMap.Where(dev => dev.PossibleType == FireInfoType.Fire && dev.ActualType == FireInfoType.Fire).Last();
                                    }

                                    // The info device takes the highest unused Fire slot only when
                                    // no fire device is placed yet, or when that slot lies above
                                    // the last occupied fire slot.
                                    if (UsedFireSlotCount == 0 || (UsedFireSlotCount > 0 && LastUnusedFireSlot.Index > LastFireSlot.Index))
                                    {
                                        // No real fire devices exist...or if some already exist...then use this device's address in place of the unused fire address
                                        // (ie. In a loop Range 17-48 repeater scenario we used addresses 49-61, however fire slots 17-48 go unused)
                                        // so we should move this device to the unused fire slot.  Pointless (will always be faster overall keeping same address)
                                        // but consistent
                                        DeviceMap[LastUnusedFireSlot.Index] = new SlotType(LastUnusedFireSlot.Index, DevAddress, d.FireInfoType.Value, d.FireInfoType.Value);
                                    }
                                }
                                break;
                            }
                    }
                    ++FireCount;        // Count and ignore RangeExender devices
                }

            }

            // Any slot whose ActualType is still Unused counts as free for its PossibleType.
            return DeviceMap;
        }
    }
}
