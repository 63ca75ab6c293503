/*
 * Asks for the disablement state of one zone by sending GET, ZONEDISABLEMENT, INDIVIDUAL, then the
 * zone id and domain, and parses the reply in the same order. The handler walks the response with
 * a running offset and checks each code in turn. It accepts only a reply whose zone id and domain
 * match the ones sent, then reads an on/off setting and a minute count and raises the event with a
 * ZoneDisablement value. A reply qualified by ALL finishes the packet with null data. A reply that
 * fails any check leaves the packet unfinished, except a matching reply whose minutes do not
 * parse: that one finishes the packet without raising the event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SELTETIA;
using TalvoMex;
using static TalvoMex.CIEComms;

namespace TalvoMex
{
    [HandlesResponse(CIEComms.OperatingCodes.RETURN, CIEComms.VariableCodes.ZONEDISABLEMENT)]
    [HandlesResponse(CIEComms.OperatingCodes.SET, CIEComms.VariableCodes.ZONEDISABLEMENT)]
    public class GetZoneDisablementIndividualPacket : Packet
    {
        /// <summary>
        /// Kept from the constructor so the response handler can compare the reply's zone id and
        /// domain with what was asked for.
        /// </summary>
        private readonly MessageElementStandard<DomainCodes> SentDomain;
        private readonly MessageElementStandard<ZoneIdType> SentZoneId;

        public GetZoneDisablementIndividualPacket(DomainCodes Domain, uint ZoneId)
        {
            this.SentDomain = ((MessageElementStandard<DomainCodes>)((int)Domain));
            this.SentZoneId = ((MessageElementStandard<ZoneIdType>)(int)ZoneId);
            //This packet is a command packet
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;


            MessageElement<OperatingCodes> operatingCode = OperatingCodes.GET;
            MessageElement<VariableCodes> variableCode = VariableCodes.ZONEDISABLEMENT;
            MessageElement<OperatingCodes> operatingCodeSecond = OperatingCodes.INDIVIDUAL;

            OnResponse += GetZoneDisablementIndividualPacket_OnResponse;
            // The zone id goes before the domain, which is the reverse of the constructor's
            // parameter order; the handler reads them in this same order.
            SELTETIA.ByteString PacketPayload = (SELTETIA.ByteString)(byte[])operatingCode + (byte[])variableCode + (byte[])operatingCodeSecond + (byte[])SentZoneId + (byte[])SentDomain;

            //Clean, and build a new transmission packet into the message packet
            Payload.Add((byte[])PacketPayload);
            TheOp = operatingCode;
            TheJob = variableCode;
        }

        public void GetZoneDisablementIndividualPacket_OnResponse(Packet TheResponse)
        {
            MessageElement<OperatingCodes> operatingCodeReceived;
            MessageElement<VariableCodes> variableCodeReceived;
            MessageElement<OperatingCodes> operatingCodeSecondReceived;
            MessageElement<BoolSetting> boolSettingReceived;
            // These two start at zero so their Width can be read before parsing gives them a
            // value; those fixed widths set how many bytes GetRange takes for each field.
            MessageElementStandard<DomainCodes> DomainReceived = 0;
            MessageElementStandard<ZoneIdType> ZoneIdReceived = 0;

            ZoneDisablement ReturnedData;

            // The command bytes are copied to a list so each field can be read from the running
            // offset TheStartPoint.
            List<byte> TheResponseList = TheResponse.Payload.GetCommand().ToList();
            int TheStartPoint = 0;
            // Each element is built from the bytes at the offset onward, and its Width then moves
            // the offset past that field.
            operatingCodeReceived = (MessageElement<OperatingCodes>)TheResponseList.Skip(TheStartPoint).ToArray();
            TheStartPoint += operatingCodeReceived.Width;

            if ((OperatingCodes)operatingCodeReceived == OperatingCodes.RETURN || 
                (OperatingCodes)operatingCodeReceived == OperatingCodes.SET)
            {
                variableCodeReceived = (MessageElement<VariableCodes>)TheResponseList.Skip(TheStartPoint).ToArray();
                TheStartPoint += variableCodeReceived.Width;

                if ((VariableCodes)variableCodeReceived == VariableCodes.ZONEDISABLEMENT)
                {
                    operatingCodeSecondReceived = (MessageElement<OperatingCodes>)TheResponseList.Skip(TheStartPoint).ToArray();
                    TheStartPoint += operatingCodeSecondReceived.Width;

                    if ((OperatingCodes)operatingCodeSecondReceived == OperatingCodes.INDIVIDUAL)
                    {
                        // The zone id and domain come back as fixed-width UTF-8 text and are
                        // assigned to the standard elements from that text.
                        ZoneIdReceived = Encoding.UTF8.GetString(TheResponseList.GetRange(TheStartPoint, ZoneIdReceived.Width).ToArray());
                        TheStartPoint += ZoneIdReceived.Width;

                        DomainReceived = Encoding.UTF8.GetString(TheResponseList.GetRange(TheStartPoint, DomainReceived.Width).ToArray());
                        TheStartPoint += DomainReceived.Width;

                        // A reply for a different zone or domain fails here, so the packet stays
                        // unfinished and waits for its own reply.
                        if (SentZoneId.Value == ZoneIdReceived.Value && SentDomain.Value == DomainReceived.Value)
                        {
                            boolSettingReceived = (MessageElement<BoolSetting>)TheResponseList.Skip(TheStartPoint).ToArray();
                            TheStartPoint += boolSettingReceived.Width;

                            // Every byte after the setting is the disablement time in whole
                            // minutes, as text; for example "90" becomes a TimeSpan of 1 h 30 min.
                            if (int.TryParse(Encoding.UTF8.GetString(TheResponseList.GetRange(TheStartPoint, TheResponseList.Count - TheStartPoint).ToArray()), out int TotalMinutes))
                            {
                                ReturnedData.TheDomain = (DomainCodes)(int)DomainReceived.Value;
                                ReturnedData.TheAddress = (int)ZoneIdReceived.Value;
                                ReturnedData.TheSetting = (BoolSetting)boolSettingReceived == BoolSetting.ON;
                                ReturnedData.TheTime = TimeSpan.FromMinutes(TotalMinutes);

                                TriggerEvent(ReturnedData);
                            }
                            // This is set even when the minutes fail to parse; in that case the
                            // event is not raised.
                            Finished = true;
                        }
                    }
                    else if ((OperatingCodes)operatingCodeSecondReceived == OperatingCodes.ALL)
                    {
                        // A reply qualified by ALL carries no parsed data, so the event fires with
                        // null.
                        TriggerEvent(null);

                        Finished = true;
                    }
                }
            }
        }

        /// <summary>
        /// This value is passed to the event. TheSetting is true only when the setting byte was ON,
        /// and TheTime is the returned minute count.
        /// </summary>
        public struct ZoneDisablement
        {
            public DomainCodes TheDomain;
            public int TheAddress;
            public bool TheSetting;
            public TimeSpan TheTime;
        }
    }
}
