/*
 * Builds request packets that read or write per-zone, per-group and per-address configuration
 * values, and decodes the replies to them. Each constructor joins an operating code, a variable
 * code and the addressing fields into one command. It adds that command to Payload, records TheOp
 * and TheJob, and subscribes its own handler to OnResponse. The get handlers walk the reply with a
 * running index, check the op, the variable code and the echoed identifier and domain, and then
 * raise the event with either the decoded value or null. Most set handlers ignore the reply and
 * raise null, but the individual-delay setter passes the reply packet on to subscribers.
 */
using System.Linq;
using static TalvoMex.CIEComms;
using CaldaTia;
using SELTETIA;


namespace TalvoMex
{
    #region "ZONE OPERATION MODE"

    /// <summary>
    /// Ties this class to RETURN and SET replies for ZONEOPERATIONMODE, but the handler below
    /// decodes only RETURN, so a SET reply reaches the null-event branch.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.ZONEOPERATIONMODE)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.ZONEOPERATIONMODE)]
    public class GetZoneOperationModePacket : Packet
    {
        /// <summary>
        /// The zone and domain from the request are kept so that the handler can reject a reply
        /// describing a different zone or domain.
        /// </summary>
        private readonly MessageElementStandard<ZoneIdType> SentZoneId;
        private readonly MessageElement<DomainCodes> SentDomain;

        public GetZoneOperationModePacket(MessageElementStandard<ZoneIdType> ZoneId, MessageElement<DomainCodes> Domain)
        {
            SentZoneId = ZoneId;
            SentDomain = Domain;

            // Unlike the other get packets in this file, this one is marked not ackable.
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> Op = OperatingCodes.GET;
            MessageElement<VariableCodes> Job = VariableCodes.ZONEOPERATIONMODE;

            OnResponse += GetZoneOperationModePacket_OnResponse;

            // The wire order is op, variable, zone, domain, and the reply handler reads the zone
            // and domain back in that same order after the op and variable codes.
            var Command = (ByteString) (byte[]) Op + (byte[]) Job + (byte[]) ZoneId + (byte[]) Domain;
            Payload.Add((byte[]) Command);
            // TheOp and TheJob hold the plain enum values that were sent, separate from the
            // encoded payload bytes.
            TheOp = (OperatingCodes) Op;
            TheJob = (VariableCodes) Job;
        }

        public void GetZoneOperationModePacket_OnResponse(Packet TheResponse)
        {
            // Each field below is cast from the bytes left after CurrentIndex, so the fields must
            // be read in wire order or every later field shifts.
            var TheResponseCommand = TheResponse.Payload.GetCommand().ToList();

            int CurrentIndex = 0;

            var Op = (MessageElement<OperatingCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
            // The index advances by the decoded element's own Width, so per-type widths are
            // respected. For example, if the op is one byte, the variable code is read starting at
            // index 1.
            CurrentIndex += Op.Width;
            if ((OperatingCodes) Op == OperatingCodes.RETURN)
            {
                var Job = (MessageElement<VariableCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                CurrentIndex += Job.Width;

                if ((VariableCodes) Job == VariableCodes.ZONEOPERATIONMODE)
                {
                    var Zone = (MessageElementStandard<ZoneIdType>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                    CurrentIndex += Zone.Width;

                    var Domain = (MessageElement<DomainCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                    CurrentIndex += Domain.Width;

                    // Both identifiers must echo the request. A reply for another zone or domain
                    // leaves Finished false and falls through to the null event.
                    if (SentZoneId == Zone && SentDomain == Domain)
                    {
                        // Sounder mode and coincidence mode follow the domain in that order. The
                        // last field is not followed by an index advance because nothing is read
                        // after it.
                        var SounderMode = (MessageElement<ZoneSounderModeCodes>) TheResponseCommand.Skip(CurrentIndex)
                            .ToArray();
                        CurrentIndex += SounderMode.Width;

                        var CoincideMode = (MessageElement<ZoneCoincidenceCodes>) TheResponseCommand.Skip(CurrentIndex)
                            .ToArray();

                        // The response keeps the parsed elements rather than plain enum values, so
                        // subscribers cast them as needed.
                        Response Response = new Response { ZoneId = Zone, Domain = Domain, SounderMode = SounderMode, CoincideMode = CoincideMode };

                        TriggerEvent(Response);

                        Finished = true;
                    }
                }
            }

            // This is reached with Finished still false when the op is not RETURN, the variable
            // code differs, or the zone or domain do not match. Subscribers then receive null
            // instead of a Response.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }

        /// <summary>
        /// Decoded zone operation mode reply as handed to subscribers through TriggerEvent.
        /// </summary>
        public struct  Response
        {
            public MessageElementStandard<ZoneIdType> ZoneId;
            public MessageElement<DomainCodes> Domain;
            public MessageElement<ZoneSounderModeCodes> SounderMode;
            public MessageElement<ZoneCoincidenceCodes> CoincideMode;
        }
    }

    #endregion

    #region "GROUP DELAYS"

    /// <summary>
    /// Writes one group's delay mode. The command carries group, domain and mode after the SET and
    /// GROUPDELAY codes.
    /// </summary>
    public class SetGroupDelayPacket : Packet
    {
        public SetGroupDelayPacket(MessageElementStandard<GroupIdType> GroupId, MessageElement<DomainCodes> Domain,
            MessageElement<GroupDelayCodes> Mode)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> Op = OperatingCodes.SET;
            MessageElement<VariableCodes> Job = VariableCodes.GROUPDELAY;

            OnResponse += SetGroupDelayPacket_OnResponse;

            var Command = (ByteString) (byte[]) Op + (byte[]) Job + (byte[]) GroupId + (byte[]) Domain +
                          (byte[]) Mode;
            Payload.Add((byte[]) Command);
            TheOp = (OperatingCodes) Op;
            TheJob = (VariableCodes) Job;
        }

        /// <summary>
        /// The reply content is not read: any reply raises a null event and finishes the packet.
        /// </summary>
        private void SetGroupDelayPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }


    /// <summary>
    /// Paired with RETURN and SET replies for GROUPDELAY. Only a RETURN reply carrying the sent
    /// group and domain yields a value.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.GROUPDELAY)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.GROUPDELAY)]
    public class GetGroupDelayPacket : Packet
    {
        /// <summary>
        /// Request identifiers that are compared against the group and domain echoed in the reply.
        /// </summary>
        private readonly MessageElement<DomainCodes> SentDomain;
        private readonly MessageElementStandard<GroupIdType> SentGroupId;

        public GetGroupDelayPacket(MessageElementStandard<GroupIdType> GroupId, MessageElement<DomainCodes> Domain)
        {
            SentDomain = Domain;
            SentGroupId = GroupId;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> Op = OperatingCodes.GET;
            MessageElement<VariableCodes> Job = VariableCodes.GROUPDELAY;

            OnResponse += GetGroupDelayPacket_OnResponse;

            var Command = (ByteString) (byte[]) Op + (byte[]) Job + (byte[]) GroupId + (byte[]) Domain;
            Payload.Add((byte[]) Command);
            TheOp = (OperatingCodes) Op;
            TheJob = (VariableCodes) Job;
        }

        private void GetGroupDelayPacket_OnResponse(Packet TheResponse)
        {
            var TheResponseCommand = TheResponse.Payload.GetCommand().ToList();
            int CurrentIndex = 0;

            var Op = (MessageElement<OperatingCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
            CurrentIndex += Op.Width;

            if ((OperatingCodes) Op == OperatingCodes.RETURN)
            {
                var Job = (MessageElement<VariableCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                CurrentIndex += Job.Width;

                if ((VariableCodes) Job == VariableCodes.GROUPDELAY)
                {
                    var GroupID = (MessageElementStandard<GroupIdType>) TheResponseCommand.Skip(CurrentIndex)
                        .ToArray();
                    CurrentIndex += GroupID.Width;

                    var Domain = (MessageElement<DomainCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                    CurrentIndex += Domain.Width;

                    // A mismatch on either identifier leaves Finished false, so the null event
                    // below is raised instead.
                    if (GroupID == SentGroupId && Domain == SentDomain)
                    {
                        // The delay mode is the last field, so the raw element itself is passed to
                        // subscribers rather than a struct.
                        var Mode = (MessageElement<GroupDelayCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();

                        TriggerEvent(Mode);

                        Finished = true;
                    }
                }
            }

            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }

    #endregion

    #region "INDIVIDUAL DELAYS"

    public class SetIndividualDelayPacket : Packet
    {
        /// <summary>
        /// Writes the two output delay codes for one address and domain, in the order OD1 then OD2.
        /// </summary>
        public SetIndividualDelayPacket(MessageElementStandard<AddressType> Address, MessageElement<DomainCodes> Domain,
            MessageElement<OutputDelayCodes> OD1, MessageElement<OutputDelayCodes> OD2)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> Op = OperatingCodes.SET;
            MessageElement<VariableCodes> Job = VariableCodes.INDIVIDUALDELAYS;

            OnResponse += SetIndividualDelayPacket_OnResponse;

            var Command = (ByteString) (byte[]) Op + (byte[]) Job + (byte[]) Address + (byte[]) Domain +
                          (byte[]) OD1 + (byte[]) OD2;
            Payload.Add((byte[]) Command);
            TheOp = (OperatingCodes) Op;
            TheJob = (VariableCodes) Job;
        }

        private void SetIndividualDelayPacket_OnResponse(Packet TheResponse)
        {
            // Unlike the other setters here, Finished is set before the event, and the reply
            // packet itself is handed to subscribers instead of null.
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }


    /// <summary>
    /// Paired with RETURN and SET replies for INDIVIDUALDELAYS. Only a RETURN reply for the sent
    /// address and domain is decoded.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.INDIVIDUALDELAYS)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.INDIVIDUALDELAYS)]
    public class GetIndividualOutputDelayPacket : Packet
    {
        private readonly MessageElement<DomainCodes> SentDomain;
        /// <summary>
        /// Stored as MessageElement while the reply address is parsed as MessageElementStandard,
        /// which is why the comparison below goes through int.
        /// </summary>
        private readonly MessageElement<AddressType> SentAddress;

        public GetIndividualOutputDelayPacket(MessageElement<AddressType> Address, MessageElement<DomainCodes> Domain)
        {
            SentDomain = Domain;
            SentAddress = Address;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> Op = OperatingCodes.GET;
            MessageElement<VariableCodes> Job = VariableCodes.INDIVIDUALDELAYS;

            OnResponse += GetIndividualOutputDelayPacket_OnResponse;
            var Command = (ByteString) (byte[]) Op + (byte[]) Job + (byte[]) Address + (byte[]) Domain;
            Payload.Add((byte[]) Command);
            TheOp = (OperatingCodes) Op;
            TheJob = (VariableCodes) Job;
        }

        private void GetIndividualOutputDelayPacket_OnResponse(Packet TheResponse)
        {
            var TheResponseCommand = TheResponse.Payload.GetCommand().ToList();
            int CurrentIndex = 0;

            var Op = (MessageElement<OperatingCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
            CurrentIndex += Op.Width;

            if ((OperatingCodes) Op == OperatingCodes.RETURN)
            {
                var Job = (MessageElement<VariableCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                CurrentIndex += Job.Width;

                if ((VariableCodes) Job == VariableCodes.INDIVIDUALDELAYS)
                {
                    var Address = (MessageElementStandard<AddressType>) TheResponseCommand.Skip(CurrentIndex)
                        .ToArray();
                    CurrentIndex += Address.Width;

                    var Domain = (MessageElement<DomainCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                    CurrentIndex += Domain.Width;

                    // Addresses are compared as ints because the two sides are different element
                    // types, while the domains share a type and are compared directly.
                    if ((int) Address == (int) SentAddress && Domain == SentDomain)
                    {
                        var OD1 = (MessageElement<OutputDelayCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                        CurrentIndex += OD1.Width;
                        var OD2 = (MessageElement<OutputDelayCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();

                        Response Response = new Response();
                        Response.Address = (int) Address;
                        Response.Domain = (int) Domain;
                        // Each flag is true only when its code equals Delayed. Every other code,
                        // including an unexpected one, yields false.
                        Response.OD1 = (OutputDelayCodes) OD1 == OutputDelayCodes.Delayed;
                        Response.OD2 = (OutputDelayCodes) OD2 == OutputDelayCodes.Delayed;

                        TriggerEvent(Response);

                        Finished = true;
                    }
                }
            }

            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }

        /// <summary>
        /// Plain copy of one address's two delay flags, with the address and domain reduced to
        /// ints.
        /// </summary>
        public struct Response
        {
            public int Address;
            public int Domain;
            public bool OD1;
            public bool OD2;
        }
    }

    /// <summary>
    /// Requests the delay settings of every address at once. It sends no address or domain, so
    /// replies are not matched against any request identifier.
    /// </summary>
    public class GetAllIndividualOutputDelayPacket : Packet
    {
        public GetAllIndividualOutputDelayPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> Op = OperatingCodes.GET;
            MessageElement<VariableCodes> Job = VariableCodes.INDIVIDUALDELAYS;
            // ALL is an operating code placed after the variable code as a sub-operation, making
            // the command op, variable, ALL.
            MessageElement<OperatingCodes> SubOp = OperatingCodes.ALL;

            OnResponse += GetAllIndividualOutputDelayPacket_OnResponse;

            var Command = (ByteString) (byte[]) Op + (byte[]) Job + (byte[]) SubOp;
            Payload.Add((byte[]) Command);
            TheOp = (OperatingCodes) Op;
            TheJob = (VariableCodes) Job;
        }

        private void GetAllIndividualOutputDelayPacket_OnResponse(Packet TheResponse)
        {
            var TheResponseCommand = TheResponse.Payload.GetCommand().ToList();
            int CurrentIndex = 0;

            var Op = (MessageElement<OperatingCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
            CurrentIndex += Op.Width;

            // Only RETURN is handled here. Any other op drops to the finishing code after the
            // switch.
            switch ((OperatingCodes) Op)
            {
                case OperatingCodes.RETURN:
                {
                    var Job = (MessageElement<VariableCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                    CurrentIndex += Job.Width;

                    if ((VariableCodes) Job == VariableCodes.INDIVIDUALDELAYS)
                    {
                        // There is no identifier check here: any INDIVIDUALDELAYS record is
                        // accepted, since the request named no address.
                        var Address = (MessageElementStandard<AddressType>) TheResponseCommand.Skip(CurrentIndex)
                            .ToArray();
                        CurrentIndex += Address.Width;

                        var Domain = (MessageElement<DomainCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                        CurrentIndex += Domain.Width;

                        var OD1 = (MessageElement<OutputDelayCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                        CurrentIndex += OD1.Width;

                        var OD2 = (MessageElement<OutputDelayCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();

                        Response Response = new Response();
                        Response.Address = (int) Address;
                        Response.Domain = (int) Domain;
                        Response.OD1 = (OutputDelayCodes) OD1 == OutputDelayCodes.Delayed;
                        Response.OD2 = (OutputDelayCodes) OD2 == OutputDelayCodes.Delayed;

                        TriggerEvent(Response);
                        // Returning without setting Finished leaves the packet open, so each
                        // record reply raises its own event. This handler finishes the packet only
                        // when a reply that is not an INDIVIDUALDELAYS RETURN arrives.
                        return;
                    }

                    break;
                }
            }

            // Reached for any non-RETURN op or for a RETURN carrying another variable code. Here
            // Finished is set before the null event is raised.
            Finished = true;
            TriggerEvent(null);
        }

        /// <summary>
        /// One decoded record from the get-all reply stream, with the same shape as the
        /// single-address response.
        /// </summary>
        public struct Response
        {
            public int Address;
            public int Domain;
            public bool OD1;
            public bool OD2;
        }
    }
    #endregion

    #region "DualAuxOutputType"

    public class SetDualAuxOutputTypePacket : Packet
    {
        /// <summary>
        /// Writes the output type for one address and domain. The reply to it is not decoded.
        /// </summary>
        public SetDualAuxOutputTypePacket(MessageElementStandard<AddressType> Address, MessageElement<DomainCodes> Domain,
            MessageElement<OutputTypeCodes> OutputType)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> Op = OperatingCodes.SET;
            MessageElement<VariableCodes> Job = VariableCodes.OUTPUTTYPE;

            OnResponse += SetDualAuxOutputTypePacket_OnResponse;

            var Command = (ByteString) (byte[]) Op + (byte[]) Job + (byte[]) Address + (byte[]) Domain +
                          (byte[]) OutputType;
            Payload.Add((byte[]) Command);
            TheOp = (OperatingCodes) Op;
            TheJob = (VariableCodes) Job;
        }

        private void SetDualAuxOutputTypePacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }

    /// <summary>
    /// Paired with RETURN and SET replies for OUTPUTTYPE. Only a RETURN reply for the sent address
    /// and domain produces a result.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.OUTPUTTYPE)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.OUTPUTTYPE)]
    public class GetDualAuxOutputTypePacket : Packet
    {
        private readonly MessageElement<DomainCodes> SentDomain;
        private readonly MessageElement<AddressType> SentAddress;


        public GetDualAuxOutputTypePacket(MessageElement<AddressType> Address, MessageElement<DomainCodes> Domain)
        {
            SentDomain = Domain;
            SentAddress = Address;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> Op = OperatingCodes.GET;
            MessageElement<VariableCodes> Job = VariableCodes.OUTPUTTYPE;

            OnResponse += GetDualAuxOutputTypePacket_OnResponse;
            var Command = (ByteString) (byte[]) Op + (byte[]) Job + (byte[]) Address + (byte[]) Domain;
            Payload.Add((byte[]) Command);
            TheOp = (OperatingCodes) Op;
            TheJob = (VariableCodes) Job;
        }

        private void GetDualAuxOutputTypePacket_OnResponse(Packet TheResponse)
        {
            var TheResponseCommand = TheResponse.Payload.GetCommand().ToList();
            int CurrentIndex = 0;

            var Op = (MessageElement<OperatingCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
            CurrentIndex += Op.Width;

            if ((OperatingCodes) Op == OperatingCodes.RETURN)
            {
                var Job = (MessageElement<VariableCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                CurrentIndex += Job.Width;

                if ((VariableCodes) Job == VariableCodes.OUTPUTTYPE)
                {
                    var Addr = (MessageElementStandard<AddressType>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                    CurrentIndex += Addr.Width;

                    var Domain = (MessageElement<DomainCodes>) TheResponseCommand.Skip(CurrentIndex).ToArray();
                    CurrentIndex += Domain.Width;


                    // Addresses are compared as ints because the stored element and the parsed
                    // element are different types.
                    if ((int) SentAddress == (int) Addr && SentDomain == Domain)
                    {
                        var OutputType = (MessageElement<OutputTypeCodes>) TheResponseCommand.Skip(CurrentIndex)
                            .ToArray();

                        var Result = new Response();
                        Result.Address = (int) Addr;
                        Result.Domain = (int) Domain;
                        // Only Sounder maps to SounderType. The default branch turns every other
                        // code, known or not, into GeneralType.
                        switch ((OutputTypeCodes) OutputType)
                        {
                            default:

                                Result.OutputType = DualAuxOutputType.GeneralType;
                                break;

                            case OutputTypeCodes.Sounder:

                                Result.OutputType = DualAuxOutputType.SounderType;
                                break;
                        }

                        TriggerEvent(Result);
                        Finished = true;
                    }
                }
            }

            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }

        /// <summary>
        /// Decoded output type reply, with the address and domain reduced to ints and the code
        /// mapped to DualAuxOutputType.
        /// </summary>
        public struct Response
        {
            public int Address;
            public int Domain;
            public DualAuxOutputType OutputType;
        }
    }



    #endregion


    #region "GroupAllocation"

    public class SetGroupAllocationPacket : Packet
    {
        /// <summary>
        /// Writes the group allocation of one point at an address. The wire order is op, variable,
        /// address, point, domain, group.
        /// </summary>
        public SetGroupAllocationPacket(MessageElementStandard<AddressType> Address, MessageElementStandard<PointSetting> Point, MessageElement<DomainCodes> Domain,

            MessageElementStandard<GroupIdType> GroupID)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> Op = OperatingCodes.SET;
            MessageElement<VariableCodes> Job = VariableCodes.GROUPALLOCATION;

            OnResponse += SetIndividualDelayPacket_OnResponse;

            var Command = (ByteString) (byte[]) Op + (byte[]) Job + (byte[]) Address + (byte[]) Point + (byte[]) Domain +
                          (byte[]) GroupID;
            Payload.Add((byte[]) Command);
            TheOp = (OperatingCodes) Op;
            TheJob = (VariableCodes) Job;
        }

        /// <summary>
        /// Any reply raises a null event and finishes the packet; its content is not read.
        /// </summary>
        private void SetIndividualDelayPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }

    #endregion
}
