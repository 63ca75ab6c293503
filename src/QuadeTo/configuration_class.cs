/*
 * Picks a free address for a new device from the slot map returned by BuildDeviceMap, and returns
 * filtered, optionally sorted snapshots of the device list held in AllDevices.
 * GetFirstFreeDeviceAddress counts filled and unused Fire and Info slots and notes the last used
 * and first and last free slot of each kind. It then chooses an address by the requested type, and
 * for Fire and Info by how free slots lie against used ones; firmware 6.0.0 and later allows extra
 * cross-type placements there. The getters copy AllDevices into a new list, filter by exact
 * runtime type or FireInfoType, and may sort it.
 */
#region Imported Namespaces.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;

using System.Data;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using System.Windows.Forms;

using USBClassLibrary;
using System.Linq;
using TELLERA_System.TELLERA_System_Structure;
using CaldaTia;

#endregion

namespace QuadeTo
{
    public partial class Configuration : DependencyObject, IDisposable
    {
        /// <summary>
        /// Returns 0 when no address can be chosen, and -1 or -2 from the firmware 6 branch when a
        /// free slot of the other kind does not lie after that kind's last used slot. The Fire and
        /// FireDetector cases return a slot Index, not an Address.
        /// </summary>
        private int GetFirstFreeDeviceAddress (FireInfoType DeviceType)
        {
            #region Setup

            // Only the gap search in the Info case of the firmware 6 branch uses this; it caps the
            // address that follows the last used Info device.
            uint MaximumInfoAddress = 64;

            // The slot references below stay null when no matching slot exists, and each branch
            // checks for null before reading them.
            SlotType FreeFire = null;

            SlotType LastUsedFire = null;

            SlotType FreeFireNoDependency = null;



            SlotType FreeInfo = null;

            SlotType LastUsedInfo = null;

            SlotType FreeInfoNoDependency = null;




            // A slot counts as Fire or Info by PossibleType, and as filled or unused by
            // ActualType; slots whose ActualType differs from both are counted in neither tally.
            int FireFilledSlots = 0;

            int FireUnusedSlots = 0;

            int InfoFilledSlots = 0;

            int InfoUnusedSlots = 0;



            // Built once here, so every count and lookup below works on the same snapshot of
            // slots.
            SlotType[] devicemap = BuildDeviceMap();


            #endregion Setup


            // Only PossibleType Fire or Info enter these four tallies, so FireDetector slots do
            // not appear in them.
            FireFilledSlots = devicemap.Where( dev => dev.PossibleType == FireInfoType.Fire && dev.ActualType == FireInfoType.Fire).ToList().Count;

            FireUnusedSlots = devicemap.Where(dev => dev.PossibleType == FireInfoType.Fire && dev.ActualType == FireInfoType.Unused).ToList().Count;


            InfoFilledSlots = devicemap.Where(dev => dev.PossibleType == FireInfoType.Info && dev.ActualType == FireInfoType.Info).ToList().Count;

            InfoUnusedSlots = devicemap.Where(dev => dev.PossibleType == FireInfoType.Info && dev.ActualType == FireInfoType.Unused).ToList().Count;







            #region Get available device locations.


            if (FireFilledSlots > 0)
            {
                // Ordered by Address before Last, so this is the highest addressed used Fire slot,
                // not the last one in map order.
                LastUsedFire = devicemap.Where(dev => dev.PossibleType == FireInfoType.Fire && dev.ActualType == FireInfoType.Fire).OrderBy(dev => dev.Address).Last();

            }

            if (FireUnusedSlots > 0)
            {
                // FreeFire is the first unused Fire slot in the map. FreeFireNoDependency is the
                // last one. They are the same slot when only one is unused.
                FreeFire = devicemap.Where(dev => dev.PossibleType == FireInfoType.Fire && dev.ActualType == FireInfoType.Unused).First();

                FreeFireNoDependency = devicemap.Where(dev => dev.PossibleType == FireInfoType.Fire && dev.ActualType == FireInfoType.Unused).Last();

            }


            if (InfoFilledSlots > 0)
            {
                // Same as for Fire: this is the used Info slot with the highest Address.
                LastUsedInfo = devicemap.Where(dev => dev.PossibleType == FireInfoType.Info && dev.ActualType == FireInfoType.Info).OrderBy(dev => dev.Address).Last();

            }

            if (InfoUnusedSlots > 0)
            {
                // FreeInfo is the first unused Info slot in map order and FreeInfoNoDependency the
                // last; they are the same slot when only one is unused.
                FreeInfo = devicemap.Where(dev => dev.PossibleType == FireInfoType.Info && dev.ActualType == FireInfoType.Unused).First();

                FreeInfoNoDependency = devicemap.Where(dev => dev.PossibleType == FireInfoType.Info && dev.ActualType == FireInfoType.Unused).Last();

            }


            #endregion Get available device locations.


            #region Check for a location matching the DeviceType


            // This first branch runs only when a slot whose PossibleType is the requested type is
            // still unused. The firmware 6 branch below is tried only when none is.
            if (devicemap.Where( dev => dev.ActualType == FireInfoType.Unused && dev.PossibleType == DeviceType).Count() > 0)
            {
                switch (DeviceType)
                {
                    case FireInfoType.Fire:

                        // FreeFire is set whenever an unused Fire slot exists, which the check
                        // above ensures for this case.
                        if (FreeFire != null)
                        {

                            return FreeFire.Index;
                        }

                        break;

                    case FireInfoType.FireDetector:

                        // Counts only slots both meant for and holding a FireDetector.
                        int CurrentFireDetectorCount = devicemap.Where(dev => dev.ActualType == FireInfoType.FireDetector && dev.PossibleType == FireInfoType.FireDetector).Count();

                        // Indexing [0] cannot fail here, because the check at the top already
                        // found an unused FireDetector slot.
                        SlotType TargetSlot = devicemap.Where(dev => dev.ActualType == FireInfoType.Unused && dev.PossibleType == FireInfoType.FireDetector).ToList()[0];

                        // The test is <=, so a slot is still returned when the count equals the
                        // limit; with MAXIMUM_DETECTORS 3 and 3 detectors present, the slot is
                        // returned.
                        if (TargetSlot != null && CurrentFireDetectorCount <= Project.CurrentPackage.MAXIMUM_DETECTORS)
                        {
                            return TargetSlot.Index;
                        }
                        break;




                    case FireInfoType.Info:
                        if (FreeInfo != null)
                        {
                            if (LastUsedInfo != null)
                            {
                                // Compares positions in the map, by Index, to decide whether the
                                // free slot comes after the last used Info slot.
                                if (FreeInfo.Index > LastUsedInfo.Index)
                                {
                                    // The free slot lies past the last used one, so the next
                                    // address follows it; a last used Info Address of 10 gives 11.
                                    return (LastUsedInfo.Address + 1);
                                }
                                else
                                {
                                    // The free slot lies before the last used one, so the address
                                    // is moved back by the Index gap; Address 10 at Index 12 with
                                    // a free slot at Index 9 gives 10 - (12 - 9) = 7.
                                    return ((LastUsedInfo.Address - ( LastUsedInfo.Index - FreeInfo.Index )));
                                }
                            }
                            else
                            {
                                // No Info device is in use yet, so numbering starts at 1.
                                return 1;
                            }

                        }

                        break;
                    default:
                        break;
                }
                // Reached when the matching case found nothing, or for any type other than Fire,
                // FireDetector and Info.
                return 0;
            }
            else if (TheCIEDevice.FirmwareLevel >= new FirmwareLevelType(6u, 0u, 0u, PanelTypeSettings.SmartCellCIE))
            {
                // Reached only when no unused slot of the requested type exists and the CIE
                // firmware is at least 6.0.0 for the SmartCellCIE panel type. Fire is then placed
                // using spare Info slots, and Info using spare Fire slots.
                switch (DeviceType)
                {
                    case FireInfoType.Fire:

                        // A Fire device can take spare Info room only if some Info slot is unused.
                        if (InfoUnusedSlots > 0)
                        {
                            if (LastUsedInfo != null)
                            {
                                // The last unused Info slot must lie after the last used Info slot
                                // in map order; otherwise -1 is returned.
                                if (FreeInfoNoDependency != null && FreeInfoNoDependency.Index > LastUsedInfo.Index)
                                {
                                    if (LastUsedFire != null)
                                    {
                                        return (LastUsedFire.Address + 1);
                                    }
                                    else
                                    {
                                        return 1;
                                    }
                                }
                                else
                                {
                                    return -1;
                                }
                            }
                            else if (LastUsedFire != null)
                            {
                                // No Info device is in use, so the Fire address follows the last
                                // used Fire device, or starts at 1 below.
                                return (LastUsedFire.Address + 1);
                            }
                            else
                            {
                                return 1;
                            }
                        }
                        break;

                    case FireInfoType.Info:
                        // An Info device can take spare Fire room only if some Fire slot is
                        // unused.
                        if (FireUnusedSlots > 0)
                        {
                            if (FreeFireNoDependency != null)
                            {
                                if (LastUsedFire != null)
                                {
                                    // The last unused Fire slot must lie after the last used Fire
                                    // slot; otherwise -2 is returned.
                                    if (FreeFireNoDependency.Index > LastUsedFire.Index)
                                    {
                                        if (LastUsedInfo != null)
                                        {
                                            return (LastUsedInfo.Address + 1);
                                        }
                                        else
                                        {
                                            return 1;
                                        }
                                    }
                                    else
                                    {
                                        return -2;
                                    }
                                }
                                else
                                {
                                    // No Fire device is in use, so the first gap in the used Info
                                    // addresses is searched, in ascending order.
                                    List<int> InfoDeviceAddresses = devicemap.Where(dev => dev.PossibleType == FireInfoType.Info && dev.ActualType == FireInfoType.Info).OrderBy(dev => dev.Address).Select(dev => dev.Address).ToList();

                                    // Walks neighbouring pairs; addresses 1, 2, 3, 5, 6 stop at i
                                    // = 2, where 3 is not 5 - 1, and return 4.
                                    for (int i = 0; i < ( InfoDeviceAddresses.Count - 1 ); i++)
                                    {
                                        if (InfoDeviceAddresses[i] != ( InfoDeviceAddresses[( i + 1 )] - 1 ))
                                        {
                                            return ( InfoDeviceAddresses[i] + 1 );
                                        }
                                    }

                                    // With no gap, the next address after the highest is used
                                    // while that address is below 64; addresses 1, 2, 3 give 4.
                                    if (LastUsedInfo != null && LastUsedInfo.Address < MaximumInfoAddress)
                                    {
                                        return ( LastUsedInfo.Address + 1 );
                                    }

                                    // Reached when no Info device is in use, or the highest Info
                                    // address is already 64 or more.
                                    return 0;
                                }
                            }
                        }
                        break;

                    default:
                        break;
                }

            }
            else
            {
                // Older firmware gets no placement when no unused slot of the requested type
                // exists.
                return 0;
            }


            #endregion


            // Reached when a case in the firmware 6 branch breaks, or for a type other than Fire
            // and Info there.
            return 0;
        }



        /// <summary>
        /// Matches the exact runtime types CIE and RangeExtender, so a subclass of either is not
        /// included. An exception while enumerating is swallowed, and the devices gathered up to
        /// that point are returned.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllPotentialParents()
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            Type TempType;

            if (this.AllDevices != null)
            {
                try
                {
                    foreach (TELLERABasicDevice CurrentDevice in AllDevices)
                    {
                        TempType = CurrentDevice.GetType();

                        if (TempType == typeof(CIE) || TempType == typeof(RangeExtender))
                        {
                            ReturnCollection.Add(CurrentDevice);
                        }
                    }
                }
                catch
                {

                }
            }

            // Wraps a list that only this call holds, so callers cannot change AllDevices through
            // the result.
            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        /// <summary>
        /// Unsorted. Devices are added as enumeration goes, so a failure part way returns those
        /// found so far.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllRangeExtenders()
        {
            Collection<TELLERABasicDevice> ReturnCollection = new Collection<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {
                    foreach (TELLERABasicDevice CurrentDevice in AllDevices)
                    {
                        if (CurrentDevice.GetType() == typeof(RangeExtender))
                        {
                            ReturnCollection.Add(CurrentDevice);
                        }
                    }
                }
                catch
                {

                }
            }

            return ReturnCollection;
        }

        /// <summary>
        /// With IsSorted true the extenders are ordered by SortByDeviceTypeAddress. If that
        /// comparison throws, the catch returns the list in whatever order Sort left it.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllRangeExtenders(bool IsSorted)
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {
                    foreach (TELLERABasicDevice CurrentDevice in AllDevices)
                    {
                        if (CurrentDevice.GetType() == typeof(RangeExtender))
                        {
                            ReturnCollection.Add(CurrentDevice);
                        }
                    }

                    if (IsSorted && ReturnCollection.Count > 0)
                    {
                        ReturnCollection.Sort(SortByDeviceTypeAddress);
                    }
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        /// <summary>
        /// Same filter as GetAllPotentialParents, but the Collection is filled directly rather than
        /// built over a list.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllParents()
        {
            Collection<TELLERABasicDevice> ReturnCollection = new Collection<TELLERABasicDevice>();

            Type TempType;

            if (this.AllDevices != null)
            {
                try
                {
                    foreach (TELLERABasicDevice CurrentDevice in AllDevices)
                    {
                        TempType = CurrentDevice.GetType();

                        if (TempType == typeof(RangeExtender) || TempType == typeof(CIE))
                        {
                            ReturnCollection.Add(CurrentDevice);
                        }
                    }
                }
                catch
                {

                }
            }

            return ReturnCollection;
        }

        /// <summary>
        /// Sorted counterpart of GetAllParents, ordered by SortByDeviceTypeAddress when IsSorted is
        /// true.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllParents(bool IsSorted)
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            Type TempType;

            if (this.AllDevices != null)
            {
                try
                {
                    foreach (TELLERABasicDevice CurrentDevice in AllDevices)
                    {
                        TempType = CurrentDevice.GetType();

                        if (TempType == typeof(RangeExtender) || TempType == typeof(CIE))
                        {
                            ReturnCollection.Add(CurrentDevice);
                        }
                    }

                    if (IsSorted && ReturnCollection.Count > 0)
                    {
                        ReturnCollection.Sort(SortByDeviceTypeAddress);
                    }
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        /// <summary>
        /// Returns a shallow copy of AllDevices: a new list holding the same device objects, empty
        /// when AllDevices is null.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllDevices()
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {
                    List<TELLERABasicDevice> Devices = AllDevices;

                    ReturnCollection.AddRange(Devices.Select(Device => Device).ToList());
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        /// <summary>
        /// Drops only objects whose exact type is CIE; range extenders stay in.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllDevicesExcludingCIE(bool Sorted)
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {

                    List<TELLERABasicDevice> Devices = AllDevices;


                    ReturnCollection.AddRange(Devices.Where(Device => (Device.GetType() != typeof(CIE))).ToList());

                    if (Sorted && ReturnCollection.Count > 0)
                    {
                        ReturnCollection.Sort(SortByDeviceTypeAddress);
                    }
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }


        /// <summary>
        /// This overload sorts with SortByDeviceTypeAddressNat, while the other getters here use
        /// SortByDeviceTypeAddress.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllDevices(bool Sorted)
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {
                    List<TELLERABasicDevice> Devices = AllDevices;


                    ReturnCollection.AddRange(Devices.Select(Device => Device).ToList());

                    if (Sorted && ReturnCollection.Count > 0)
                    {
                        ReturnCollection.Sort(SortByDeviceTypeAddressNat);
                    }
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        /// <summary>
        /// Counts through the sorted path of GetAllDevicesAndCIE, so the total covers the CIE
        /// entry, range extenders, and non-parent Fire and Info devices.
        /// </summary>
        public int TotalDeviceCount => GetAllDevicesAndCIE(true).Count;

        /// <summary>
        /// The sorted result is assembled in a fixed order: CIE first, then range extenders, then
        /// Fire devices, then Info devices. The unsorted result is a plain copy of AllDevices.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllDevicesAndCIE(bool Sorted = false)
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();


            // This path has no null check on AllDevices and no try block, so any exception from
            // the calls below reaches the caller.
            if (Sorted)
            {
                ReturnCollection.Add(GetCIEDevice());

                ReturnCollection.AddRange(GetAllRangeExtenders(Sorted));

                // Only Fire and Info are requested, so devices of any other FireInfoType are left
                // out of the sorted result.
                ReturnCollection.AddRange(GetDevicesByTypeExcludingParents(FireInfoType.Fire, Sorted));
                ReturnCollection.AddRange(GetDevicesByTypeExcludingParents(FireInfoType.Info, Sorted));
            }
            else if (this.AllDevices != null)
            {
                try
                {

                    // Any failure leaves ReturnCollection as the empty list it started as, since
                    // the assignment happens only after ToList finishes.
                    ReturnCollection = AllDevices.Select(Device => Device).ToList();
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        /// <summary>
        /// Excludes the exact types CIE and RangeExtender and keeps every other device whatever its
        /// FireInfoType.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllDevicesExcludingParents()
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {

                    List<TELLERABasicDevice> Devices = AllDevices;


                    ReturnCollection.AddRange(Devices.Where(Device => Device.GetType() != typeof(CIE) && Device.GetType() != typeof(RangeExtender)).ToList());
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        /// <summary>
        /// The filtered list is built in one step, so an exception during filtering returns an
        /// empty result, not a partial one.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllDevicesExcludingParents(bool Sorted)
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {

                    ReturnCollection = AllDevices.Where(Device => Device.GetType() != typeof(CIE) && Device.GetType() != typeof(RangeExtender)).ToList();

                    if (Sorted && ReturnCollection.Count > 0)
                    {
                        ReturnCollection.Sort(SortByDeviceTypeAddress);
                    }
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        /// <summary>
        /// Keeps non-parent devices whose FireInfoType value is Fire. If reading FireInfoType.Value
        /// throws for any device, the catch leaves the whole result empty.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllFireDevices()
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {

                    List<TELLERABasicDevice> Devices = AllDevices;


                    ReturnCollection.AddRange(Devices.Where(Device => Device.GetType() != typeof(CIE) && Device.GetType() != typeof(RangeExtender) && Device.FireInfoType.Value == FireInfoType.Fire).ToList());
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        /// <summary>
        /// Matches the exact type RemoteIndicator with no FireInfoType test, and always sorts.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllRIMDevices()
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {

                    ReturnCollection = AllDevices.Where(Device => Device.GetType() == typeof(RemoteIndicator)).ToList();



                    if (ReturnCollection.Count > 0)
                    {
                        ReturnCollection.Sort(SortByDeviceTypeAddress);
                    }
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        public Collection<TELLERABasicDevice> GetAllFireDevices(bool Sorted)
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {

                    ReturnCollection = AllDevices.Where(Device => Device.GetType() != typeof(CIE) && Device.GetType() != typeof(RangeExtender) && Device.FireInfoType.Value == FireInfoType.Fire).ToList();

                    if (Sorted && ReturnCollection.Count > 0)
                    {
                        ReturnCollection.Sort(SortByDeviceTypeAddress);
                    }
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        /// <summary>
        /// Unlike the parameterless overload, this one also requires FireInfoType Fire, so it can
        /// return fewer remote indicators.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllRIMDevices(bool Sorted)
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {

                    ReturnCollection = AllDevices.Where(Device => Device.GetType() == typeof(RemoteIndicator) && Device.FireInfoType.Value == FireInfoType.Fire).ToList();

                    if (Sorted && ReturnCollection.Count > 0)
                    {
                        ReturnCollection.Sort(SortByDeviceTypeAddress);
                    }
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        /// <summary>
        /// Matches the zone by its numeric ID, so any Zone object with that ID qualifies.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllFireDevicesByZone(uint zone)
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {
                    List<TELLERABasicDevice> Devices = AllDevices;


                    ReturnCollection.AddRange(Devices.Where(Device => Device.GetType() != typeof(CIE) && Device.GetType() != typeof(RangeExtender) && Device.FireInfoType.Value == FireInfoType.Fire && Device.InZoneID.ID == zone).ToList());
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        /// <summary>
        /// Uses == on Zone objects, which compares references unless Zone defines its own equality
        /// operator.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllFireDevicesByZone(TELLERA_System.TELLERA_System_Structure.Zone zone)
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {
                    ReturnCollection = AllDevices.Where(Device => Device.GetType() != typeof(CIE) && Device.GetType() != typeof(RangeExtender) && Device.FireInfoType.Value == FireInfoType.Fire && Device.InZoneID == zone).ToList(); ;
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }

        /// <summary>
        /// Keeps Fire devices in the given zone whose exact type is DualDetector, Callpoint,
        /// DualDetectorSounder or DualDetectorSounderBeacon. Any other device type in the zone is
        /// left out.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllFireDetectorsZone(TELLERA_System.TELLERA_System_Structure.Zone zone)
        {
            List<TELLERABasicDevice> ReturnCollection = new List<TELLERABasicDevice>();

            if (this.AllDevices != null)
            {
                try
                {
                    List<TELLERABasicDevice> Devices = AllDevices;


                    ReturnCollection.AddRange(Devices.Where(Device => Device.GetType() != typeof(CIE) && Device.GetType() != typeof(RangeExtender) && Device.FireInfoType.Value == FireInfoType.Fire && Device.InZoneID == zone && (Device.GetType() == typeof(DualDetector) || Device.GetType() == typeof(Callpoint) || Device.GetType() == typeof(DualDetectorSounder) || Device.GetType() == typeof(DualDetectorSounderBeacon))).ToList());
                }
                catch
                {

                }
            }

            return new Collection<TELLERABasicDevice>(ReturnCollection);
        }






    }
}
