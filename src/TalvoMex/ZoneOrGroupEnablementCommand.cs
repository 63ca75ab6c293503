/*
 * Runs a chain of packets that writes zone or group enablement settings to the panel and then
 * reads each one back into the configuration. Items to write wait in a control queue, and each
 * item sent is added to a get-state queue. The event handler of each reply sends the next packet.
 * Once the control queue is empty, the handlers read back the queued items, updating the matching
 * configuration entries from the returned data. When both queues are empty, the comms port is
 * closed and OnComplete fires. In fetch-only mode, the zone list goes straight into the get-state
 * queue and only reads are made.
 */
using static TalvoMex.CIEComms;
using TalvoMex;
using SELTETIA;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CaldaTia;
using System.ComponentModel.Design;
using System.Diagnostics.SymbolStore;

namespace TalvoMex
{
    public class ZoneOrGroupEnablementCommand : CIEComms
    {
        public delegate void CompletionDelegate();
        /// <summary>
        /// Group runs never set JobDone, so for them only handlers attached before completion are
        /// called.
        /// </summary>
        public event CompletionDelegate OnComplete
        {
            add { _OnComplete += value; if (JobDone) value(); }
            remove { _OnComplete -= value; }
        }
        private CompletionDelegate _OnComplete;

        /// <summary>
        /// Set when ZoneEnable_OnEvent finds both zone queues empty, and never reset. A handler
        /// attached to OnComplete once it is set is called at once.
        /// </summary>
        private bool JobDone;

        /// <summary>
        /// This is the zone being handled right now; the constructors and every zone handler share
        /// it, and each dequeue overwrites it.
        /// </summary>
        private TELLERA_System.TELLERA_System_Structure.Zone TheZone;
        /// <summary>
        /// These are the zones still to be written. In write mode this is the caller's own queue,
        /// so the caller's queue is drained as zones are sent.
        /// </summary>
        private readonly ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone> _TheZoneControlList;
        /// <summary>
        /// These are the zones to read back. Each zone that is written is added here, and in
        /// fetch-only mode this is the caller's queue itself.
        /// </summary>
        private readonly ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone> _TheZoneGetStateList;

        private TELLERA_System.TELLERA_System_Structure.Group TheGroup;
        private readonly ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Group> _TheGroupControlList;
        private readonly ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Group> _TheGroupGetStateList;

        private readonly ICommsStream _TheComms;
        private readonly QuadeTo.Configuration _TheConfig;

        /// <summary>
        /// The domain is recomputed from each item's type before every packet and shared across
        /// calls.
        /// </summary>
        private MessageElement<DomainCodes> Domain;
        private EnableDisableSettings TheSetting;
        /// <summary>
        /// This value is never changed, so every group packet carries zero minutes.
        /// </summary>
        private TimeSpan ZoneTime = new TimeSpan(0);

        private readonly IProgress _ProgressBar;

        /// <summary>
        /// This overload is chosen only when a progress object is passed; a call without one
        /// matches the next constructor, which needs no default argument filled in.
        /// </summary>
        public ZoneOrGroupEnablementCommand(ICommsStream TheComms, QuadeTo.Configuration TheConfig,
            ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone> TheZoneList, bool fetchonly, IProgress ProgressBar = null)
        {
            this._TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
            this._TheConfig = TheConfig;
            this._ProgressBar = ProgressBar;

            _TheZoneControlList = new ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone>();
            _TheZoneGetStateList = new ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone>();

            if (fetchonly == true)
            {
                _TheZoneGetStateList = TheZoneList;
                // Reading starts inside the constructor. With an empty queue, the port is closed
                // and the job done before the caller can attach a handler, which is then called
                // as it is attached. The control list is empty in this case, so the block below
                // does nothing.
                ZoneEnable_OnEvent(null);
            }
            else
            {
                _TheZoneControlList = TheZoneList;
            }

            // In write mode this sends the first zone, and its reply calls ZoneEnable_OnEvent,
            // which keeps the chain going.
            if (_TheZoneControlList.Count > 0)
            {
                if (_TheZoneControlList.TryDequeue(out TheZone))
                {
                    if (TheZone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire)
                    {
                        Domain = DomainCodes.FIRE_ZONE;
                    }
                    else if (TheZone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info)
                    {
                        Domain = DomainCodes.INFO_ZONE;
                    }
                    else
                    {
                        // For any other zone type nothing is sent, so no reply arrives to continue
                        // the chain from here.
                        return;
                    }
                    MessageElementStandard<ZoneIdType> ZoneAddress = TheZone.ID;

                    // A non-timed zone has its DisableTime cleared on the zone object itself
                    // before sending, so the configuration entry changes too.
                    if (TheZone.Enabled.Value != EnableDisableSettings.Timed)
                    {
                        TheZone.DisableTime = new System.TimeSpan(0);
                    }

                    // Here the zone's own Enabled value is passed as it is, while
                    // ZoneEnable_OnEvent maps it first.
                    SetZoneDisablementPacket ZonePacket = new SetZoneDisablementPacket(Domain, ZoneAddress, TheZone.Enabled.Value, TheZone.DisableTime);
                    ZonePacket.SetEvent(ZoneEnable_OnEvent);
                    // The zone is queued for read-back before the send, so it is already waiting
                    // when the reply handler switches to reads.
                    _TheZoneGetStateList.Enqueue(TheZone);
                    _TheComms.SendPacketWriteMode(ZonePacket);
                }
            }
        }

        /// <summary>
        /// Same flow as the previous constructor but with no progress object; fetchonly defaults to
        /// true.
        /// </summary>
        public ZoneOrGroupEnablementCommand(ICommsStream TheComms, QuadeTo.Configuration TheConfig,
            ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone> TheZoneList, bool fetchonly = true)
        {
            this._TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
            this._TheConfig = TheConfig;

            _TheZoneControlList = new ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone>();
            _TheZoneGetStateList = new ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone>();

            if (fetchonly == true)
            {
                _TheZoneGetStateList = TheZoneList;
                // With fetchonly true this starts the reads at once, as in the other zone
                // constructor.
                ZoneEnable_OnEvent(null);
            }
            else
            {
                _TheZoneControlList = TheZoneList;
            }

            if (_TheZoneControlList.Count > 0)
            {
                if (_TheZoneControlList.TryDequeue(out TheZone))
                {
                    if (TheZone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire)
                    {
                        Domain = DomainCodes.FIRE_ZONE;
                    }
                    else if (TheZone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info)
                    {
                        Domain = DomainCodes.INFO_ZONE;
                    }
                    else
                    {
                        return;
                    }
                    MessageElementStandard<ZoneIdType> ZoneAddress = TheZone.ID;

                    if (TheZone.Enabled.Value != EnableDisableSettings.Timed)
                    {
                        TheZone.DisableTime = new System.TimeSpan(0);
                    }

                    SetZoneDisablementPacket ZonePacket = new SetZoneDisablementPacket(Domain, ZoneAddress, TheZone.Enabled.Value, TheZone.DisableTime);
                    ZonePacket.SetEvent(ZoneEnable_OnEvent);
                    _TheZoneGetStateList.Enqueue(TheZone);
                    _TheComms.SendPacketWriteMode(ZonePacket);
                }
            }
        }

        /// <summary>
        /// Groups have only a write path: the caller's queue becomes the control list, and no
        /// fetch-only branch exists.
        /// </summary>
        public ZoneOrGroupEnablementCommand(ICommsStream TheComms, QuadeTo.Configuration TheConfig,
            ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Group> TheGroupList, bool fetchonly)
        {
            this._TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
            this._TheConfig = TheConfig;

            this._TheGroupControlList = TheGroupList;
            this._TheGroupGetStateList = new ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Group>();

            if (_TheGroupControlList.Count > 0)
            {
                if (_TheGroupControlList.TryDequeue(out TheGroup))
                {
                    if (TheGroup.TheType == TELLERA_System.TELLERA_System_Structure.Group.GroupType.Fire)
                    {
                        Domain = DomainCodes.FIRE_GROUP;
                    }
                    else if (TheGroup.TheType == TELLERA_System.TELLERA_System_Structure.Group.GroupType.Info)
                    {
                        Domain = DomainCodes.INFORMATION_GROUP;
                    }
                    else
                    {
                        return;
                    }
                    // Groups map true to Enabled and anything else to Disabled, so Timed is never
                    // sent for a group.
                    if (TheGroup.Enabled == true)
                    {
                        TheSetting = EnableDisableSettings.Enabled;
                    }
                    else
                    {
                        TheSetting = EnableDisableSettings.Disabled;
                    }
                    MessageElementStandard<GroupIdType> GroupAddress = TheGroup.ID;

                    // The group id is cast to uint so it fits the address parameter of the same
                    // packet type that zones use.
                    SetZoneDisablementPacket GroupPacket = new SetZoneDisablementPacket(Domain, (uint)GroupAddress, TheSetting, ZoneTime);
                    GroupPacket.SetEvent(GroupEnable_OnEvent);
                    _TheGroupGetStateList.Enqueue(TheGroup);
                    // The first group goes out in write mode, while later group packets use
                    // SendPacket.
                    _TheComms.SendPacketWriteMode(GroupPacket);
                }
            }
        }

        /// <summary>
        /// Moves the zone chain forward on every reply. While zones remain to write, it sends the
        /// next SET; otherwise it sends a GET for the next zone waiting for read-back. ReturnedData
        /// is not used. For example, with one zone queued for reading, the first call sends its
        /// GET, and that reply comes back here with both queues empty, which closes the port.
        /// </summary>
        private void ZoneEnable_OnEvent(object ReturnedData)
        {
            MessageElementStandard<ZoneIdType> ZoneAddress;

            // This is checked before any dequeue, so the call that takes the last item does not
            // finish the job; the call made by its reply does.
            if (_TheZoneControlList.Count == 0 && _TheZoneGetStateList.Count == 0)
            {
                JobDone = true;
            }

            if (_TheZoneControlList.Count > 0)
            {
                if (_TheZoneControlList.TryDequeue(out TheZone))
                {
                    if (TheZone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire)
                    {
                        Domain = DomainCodes.FIRE_ZONE;
                    }
                    else if (TheZone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info)
                    {
                        Domain = DomainCodes.INFO_ZONE;
                    }
                    else
                    {
                        return;
                    }

                    // Unlike the constructors, this maps the zone's Enabled value to a setting
                    // before sending.
                    if (TheZone.Enabled == true)
                    {
                        TheSetting = EnableDisableSettings.Enabled;
                    }
                    else if (TheZone.Enabled.Value == EnableDisableSettings.Timed)
                    {
                        TheSetting = EnableDisableSettings.Timed;
                    }
                    else
                    {
                        TheSetting = EnableDisableSettings.Disabled;
                    }

                    ZoneAddress = TheZone.ID;

                    // Only Timed sends the zone's DisableTime; the packet sends zero for the rest.
                    SetZoneDisablementPacket ZonePacket = new SetZoneDisablementPacket(Domain, ZoneAddress, TheSetting, TheZone.DisableTime);
                    ZonePacket.SetEvent(ZoneEnable_OnEvent);
                    _TheZoneGetStateList.Enqueue(TheZone);
                    _TheComms.SendPacketWriteMode(ZonePacket);
                }
                else
                {
                    // If the dequeue fails, the method calls itself again to retry.
                    ZoneEnable_OnEvent(null);
                }
            }
            else if (_TheZoneGetStateList.Count > 0)
            {
                // This reads back one zone; its reply goes to ZonePacket_OnEvent, which calls this
                // method again.
                if (_TheZoneGetStateList.TryDequeue(out TheZone))
                {
                    if (TheZone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire)
                    {
                        Domain = DomainCodes.FIRE_ZONE;
                    }
                    else if (TheZone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info)
                    {
                        Domain = DomainCodes.INFO_ZONE;
                    }
                    else
                    {
                        return;
                    }

                    ZoneAddress = TheZone.ID;

                    GetZoneDisablementIndividualPacket GetZonePacket = new GetZoneDisablementIndividualPacket((DomainCodes)Domain, (uint)ZoneAddress);
                    GetZonePacket.SetEvent(ZonePacket_OnEvent);
                    // Reads go through SendPacket, not the write-mode send used for SET packets.
                    _TheComms.SendPacket(GetZonePacket, false);
                }
            }

            // The comms port is closed before the completion handlers run.
            if (JobDone == true)
            { 
                _TheComms.CloseCommsPort(); 
                _OnComplete?.Invoke();
            }
        }

        /// <summary>
        /// Moves the group chain forward. While groups remain to write, it sends the next SET, and
        /// in the same call, once the control queue is empty, it sends a GET for the next queued
        /// group. So the last SET and the first GET go out together. Completion is checked after
        /// both steps rather than on entry as in the zone path.
        /// </summary>
        private void GroupEnable_OnEvent(object ReturnedData)
        {
            MessageElementStandard<GroupIdType> GroupAddress;

            if (_TheGroupControlList.Count > 0)
            {
                if (_TheGroupControlList.TryDequeue(out TheGroup))
                {
                    if (TheGroup.TheType == TELLERA_System.TELLERA_System_Structure.Group.GroupType.Fire)
                    {
                        Domain = DomainCodes.FIRE_GROUP;
                    }
                    else if (TheGroup.TheType == TELLERA_System.TELLERA_System_Structure.Group.GroupType.Info)
                    {
                        Domain = DomainCodes.INFORMATION_GROUP;
                    }
                    else
                    {
                        return;
                    }

                    if (TheGroup.Enabled == true)
                    {
                        TheSetting = EnableDisableSettings.Enabled;
                    }
                    else
                    {
                        TheSetting = EnableDisableSettings.Disabled;
                    }

                    GroupAddress = TheGroup.ID;

                    SetZoneDisablementPacket ZonePacket = new SetZoneDisablementPacket(Domain, (uint)GroupAddress, TheSetting, ZoneTime);
                    ZonePacket.SetEvent(GroupEnable_OnEvent);
                    _TheGroupGetStateList.Enqueue(TheGroup);
                    _TheComms.SendPacket(ZonePacket, false);
                }
            }

            // This runs after the SET step, so it also fires in the same call that emptied the
            // control queue.
            if ((_TheGroupControlList.Count == 0) && (_TheGroupGetStateList.Count > 0))
            {
                if (_TheGroupGetStateList.TryDequeue(out TheGroup))
                {
                    if (TheGroup.TheType == TELLERA_System.TELLERA_System_Structure.Group.GroupType.Fire)
                    {
                        Domain = DomainCodes.FIRE_GROUP;
                    }
                    else if (TheGroup.TheType == TELLERA_System.TELLERA_System_Structure.Group.GroupType.Info)
                    {
                        Domain = DomainCodes.INFORMATION_GROUP;
                    }
                    else
                    {
                        return;
                    }

                    // This setting is not sent with the GET; only the domain and id go into the
                    // request.
                    if (TheGroup.Enabled == true)
                    {
                        TheSetting = EnableDisableSettings.Enabled;
                    }
                    else
                    {
                        TheSetting = EnableDisableSettings.Disabled;
                    }

                    GroupAddress = TheGroup.ID;

                    // Groups are read with the zone disablement request, using the group domain
                    // and the group id as the address.
                    GetZoneDisablementIndividualPacket ZonePacket = new GetZoneDisablementIndividualPacket((DomainCodes)Domain, (uint)GroupAddress);
                    ZonePacket.SetEvent(GroupPacket_OnEvent);
                    _TheComms.SendPacket(ZonePacket, false);
                }
            }

            if ((_TheGroupControlList.Count == 0) && (_TheGroupGetStateList.Count == 0))
            {
                _TheComms.CloseCommsPort(); 
                _OnComplete?.Invoke();
            }
        }

        /// <summary>
        /// Applies one read-back result to the configuration, then continues the zone chain whether
        /// or not any data came back.
        /// </summary>
        private void ZonePacket_OnEvent(object ReturnedData)
        {
            // This is cleared so a reply with a domain that matches neither case leaves nothing to
            // update.
            TheZone = null;
            if (ReturnedData != null)
            {
                GetZoneDisablementIndividualPacket.ZoneDisablement TheData = (GetZoneDisablementIndividualPacket.ZoneDisablement)ReturnedData;

                // TheAddress is already an int, so this round trip through text succeeds for any
                // value.
                if (int.TryParse(TheData.TheAddress.ToString(), out int TempZoneAddress))
                {
                    switch(TheData.TheDomain)
                    {
                        case DomainCodes.FIRE_ZONE:
                            // This takes the first configured zone with this id and type;
                            // ToList()[0] throws if none matches.
                            TheZone = this._TheConfig.Zones.List.Where(zone => (int)zone.ID == TheData.TheAddress
                            && zone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire).ToList()[0];
                            break;
                        case DomainCodes.INFO_ZONE:
                            TheZone = this._TheConfig.Zones.List.Where(zone => (int)zone.ID == TheData.TheAddress 
                            && zone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info).ToList()[0];
                            break;
                    }

                    if (TheZone != null)
                    {
                        // Any non-zero time marks the zone Timed whatever the setting bit says.
                        // For example, 30 minutes gives Timed with a DisableTime of 30 min, while
                        // zero gives Enabled or Disabled from the bit.
                        if (TheData.TheTime == TimeSpan.Zero)
                        {
                            TheZone.Enabled = TheData.TheSetting == true ? EnableDisableSettings.Enabled : EnableDisableSettings.Disabled;
                        }
                        else
                        {
                            TheZone.Enabled = EnableDisableSettings.Timed;
                        }
                        TheZone.DisableTime = TheData.TheTime;
                    }
                }
                // Only replies that carried data are counted.
                if (_ProgressBar != null)
                {
                    _ProgressBar.PacketCountSoFar += 1;
                }
            }
            // This always continues, so a null reply still moves on to the next zone or to
            // completion.
            ZoneEnable_OnEvent(null);
        }

        /// <summary>
        /// Writes the returned setting into the first configured group with a matching id and type.
        /// Groups take only Enabled or Disabled, and the returned time is ignored. Like the zone
        /// lookup, ToArray()[0] throws when no group matches.
        /// </summary>
        private void GroupPacket_OnEvent(object ReturnedData)
        {
            if (ReturnedData != null)
            {
                GetZoneDisablementIndividualPacket.ZoneDisablement TheData = (GetZoneDisablementIndividualPacket.ZoneDisablement)ReturnedData;

                switch (TheData.TheDomain)
                {
                    case DomainCodes.FIRE_GROUP:
                        this._TheConfig.Groups.List.Where(GroupIteration => GroupIteration.ID == TheData.TheAddress
                        && GroupIteration.TheType == TELLERA_System.TELLERA_System_Structure.Group.GroupType.Fire).ToArray()[0].Enabled = (TheData.TheSetting == true ? EnableDisableSettings.Enabled : EnableDisableSettings.Disabled);
                        break;
                    case DomainCodes.INFORMATION_GROUP:
                        this._TheConfig.Groups.List.Where(GroupIteration => GroupIteration.ID == TheData.TheAddress
                        && GroupIteration.TheType == TELLERA_System.TELLERA_System_Structure.Group.GroupType.Info).ToArray()[0].Enabled = (TheData.TheSetting == true ? EnableDisableSettings.Enabled : EnableDisableSettings.Disabled);
                        break;
                }
            }
            // The chain continues only while reads remain; once the queue is empty,
            // GroupEnable_OnEvent has already closed the port and signalled completion.
            if (_TheGroupGetStateList.Count > 0)
            {
                GroupEnable_OnEvent(null);
            }
        }
    }
}
