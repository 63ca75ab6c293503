/*
 * Builds transparent-mode request packets that get or set device, sounder IO and comms
 * disablement, and decodes the replies that carry data. Each constructor concatenates message
 * elements into one payload: the operation, then the variable, then a scope or arguments. It
 * records TheOp and TheJob and subscribes the class's own handler to OnResponse. Decoding handlers
 * walk the reply command left to right, advancing a read position by each element's Width, then
 * report results through TriggerEvent and set Finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;
using CaldaTia;
using SELTETIA;

namespace TalvoMex
{
    public class SetDeviceDisablementPacket : Packet
    {
        public SetDeviceDisablementPacket(MessageElement<DomainCodes> Domain, MessageElementStandard<AddressType> Address, EnableDisableSettings TheSetting, TimeSpan DisablementTime)
        {
            // Minutes are truncated when cast to uint, so a TimeSpan of 1h30m45s gives
            // TotalMinutes 90.75 and sends 90. A span under one minute sends 0.
            MessageElementStandard<DeviceDisablementTimeType> disablementTime = (uint)DisablementTime.TotalMinutes;
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<EnableDisableCodes> theSetting;
            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.DEVICEDISABLEMENT;

            // Only DisabledForTime keeps the computed minutes. Enabled, Disabled and any unlisted
            // value overwrite the time with zero, and an unlisted value also falls back to the
            // Enabled code.
            switch (TheSetting)
            {
                case EnableDisableSettings.Enabled:
                    {
                        theSetting = EnableDisableCodes.Enabled;
                        disablementTime = 0;
                    }
                    break;
                case EnableDisableSettings.Disabled:
                    {
                        theSetting = EnableDisableCodes.Disabled;
                        disablementTime = 0;
                    }
                    break;
                case EnableDisableSettings.DisabledForTime:
                    {
                        // A timed disablement goes out as the ordinary Disabled code; only the
                        // non-zero minutes field distinguishes it from a permanent one.
                        theSetting = EnableDisableCodes.Disabled;
                    }
                    break;
                default:
                    {
                        theSetting = EnableDisableCodes.Enabled;
                        disablementTime = 0;
                    }
                    break;
            }

            OnResponse += SetDeviceDisablementPacket_OnResponse;

            // Wire order is operation, variable, address, domain, setting, minutes. Address
            // precedes Domain here even though the constructor takes Domain first.
            ByteString packet = (op + job + Address + Domain + theSetting + disablementTime);
            Payload.Add(packet);

            // The elements are cast back to their enums so the packet records which operation and
            // variable it carries.
            TheOp = (OperatingCodes)op;
            TheJob = (VariableCodes)job;
        }

        /// <summary>
        /// The reply is not decoded; the handler finishes first and then passes the raw response
        /// packet to listeners.
        /// </summary>
        private void SetDeviceDisablementPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
            return;
        }

    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.DEVICEDISABLEMENT)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.DEVICEDISABLEMENT)]
    public class GetDeviceDisablementAllPacket : Packet
    {
        /// <summary>
        /// One of these is raised for each individual entry in a get-all reply.
        /// </summary>
        public struct Response
        {
            public DomainCodes Domain;
            public uint AddressId;
            public bool Setting;
        }

        public GetDeviceDisablementAllPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op = OperatingCodes.GET;
            MessageElement<VariableCodes> job = VariableCodes.DEVICEDISABLEMENT;
            // The scope is an OperatingCodes value placed after the variable; ALL asks for every
            // entry rather than one.
            MessageElement<OperatingCodes> thisScope = OperatingCodes.ALL;

            OnResponse += GetDeviceDisablementAllPacket_OnResponse;

            ByteString packet = (op + job + thisScope);
            Payload.Add(packet);

            TheOp = (OperatingCodes)op;
            TheJob = (VariableCodes)job;
        }

        private void GetDeviceDisablementAllPacket_OnResponse(Packet TheResponse)
        {
            // The command bytes are copied to a list, and each Skip(ReadPosition).ToArray() hands
            // the remaining bytes to the next element, which consumes its own Width.
            List<byte> TheResponseMessage = TheResponse.Payload.GetCommand().ToList();
            int ReadPosition = 0;

            MessageElement<OperatingCodes> theOp = TheResponseMessage.Skip(ReadPosition).ToArray();
            ReadPosition += theOp.Width;

            // Only RETURN and END are acted on. Any other operation is ignored without setting
            // Finished.
            switch ((OperatingCodes)theOp)
            {
                case OperatingCodes.RETURN:
                    {
                        MessageElement<VariableCodes> theJob = TheResponseMessage.Skip(ReadPosition).ToArray();
                        ReadPosition += theJob.Width;

                        if (theJob == VariableCodes.DEVICEDISABLEMENT)
                        {
                            MessageElement<OperatingCodes> thisScope = TheResponseMessage.Skip(ReadPosition).ToArray();
                            ReadPosition += thisScope.Width;

                            // Entries whose scope is not INDIVIDUAL are dropped silently, and the
                            // packet keeps waiting for further replies.
                            if (thisScope == OperatingCodes.INDIVIDUAL)
                            {
                                Response theResponse = new Response();

                                MessageElementStandard<AddressType> theAddress = TheResponseMessage.Skip(ReadPosition).ToArray();
                                ReadPosition += theAddress.Width;

                                MessageElement<DomainCodes> theDomain = TheResponseMessage.Skip(ReadPosition).ToArray();
                                ReadPosition += theDomain.Width;

                                // The setting is the last field read, so ReadPosition is not
                                // advanced past it.
                                MessageElementStandard<BoolSetting> theSettingCommand = TheResponseMessage.Skip(ReadPosition).ToArray();

                                theResponse.Domain = theDomain;
                                theResponse.AddressId = theAddress;
                                // Only a value of exactly 1 counts as true here. The comms handler
                                // below treats any non-zero value as true.
                                theResponse.Setting = ((int)theSettingCommand) == 1 ? true : false;
                                TriggerEvent(theResponse);
                            }
                        }
                    }
                    break;
                // The END reply closes the stream. Listeners receive null here, as opposed to a
                // Response for each data entry, which lets them tell completion apart from data.
                case OperatingCodes.END:
                    {
                        //this is the end of the response
                        Finished = true;
                        TriggerEvent(null);
                    }
                    break;
            }
        }
    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SOUNDERIODISABLEMENT)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SOUNDERIODISABLEMENT)]
    public class GetSounderIODisablementIndividualPacket : Packet
    {
        /// <summary>
        /// Requests a single-scope sounder IO disablement value but names no address or other
        /// target in the payload.
        /// </summary>
        public GetSounderIODisablementIndividualPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op = OperatingCodes.GET;
            MessageElement<VariableCodes> job = VariableCodes.SOUNDERIODISABLEMENT;
            MessageElement<OperatingCodes> thisScope = OperatingCodes.INDIVIDUAL;

            OnResponse += GetSounderIODisablementIndividualPacket_OnResponse;

            ByteString packet = (op + job + thisScope);
            Payload.Add(packet);

            TheOp = (OperatingCodes)op;
            TheJob = (VariableCodes)job;
        }

        private void GetSounderIODisablementIndividualPacket_OnResponse(Packet TheResponse)
        {
            // The reply content is ignored. The handler raises null before setting Finished, which
            // is the reverse of the device handlers' order.
            TriggerEvent(null);
            Finished = true;
        }
    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SOUNDERIODISABLEMENT)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SOUNDERIODISABLEMENT)]
    public class GetSounderIODisablementAllPacket : Packet
    {
        public GetSounderIODisablementAllPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op = OperatingCodes.GET;
            MessageElement<VariableCodes> job = VariableCodes.SOUNDERIODISABLEMENT;
            MessageElement<OperatingCodes> thisScope = OperatingCodes.ALL;

            OnResponse += GetSounderIODisablementAllPacket_OnResponse;

            ByteString packet = (op + job + thisScope);
            Payload.Add(packet);

            TheOp = (OperatingCodes)op;
            TheJob = (VariableCodes)job;
        }

        /// <summary>
        /// Like the individual variant, the all-scope reply is acknowledged only by raising null
        /// and finishing; no entries are decoded.
        /// </summary>
        private void GetSounderIODisablementAllPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }

    public class SetSounderIODisablementPacket : Packet
    {
        public SetSounderIODisablementPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.SOUNDERIODISABLEMENT;

            OnResponse += SetSounderIODisablementPacket_OnResponse;

            // The payload holds only the operation and variable, with no target or setting value
            // appended.
            ByteString packet = (op + job);
            Payload.Add(packet);

            TheOp = (OperatingCodes)op;
            TheJob = (VariableCodes)job;
        }

        private void SetSounderIODisablementPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }

    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.COMMSDISABLEMENT)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.COMMSDISABLEMENT)]
    public class GetCommsDisablementPacket : Packet
    {
        /// <summary>
        /// Carries the communicator identifier echoed back in the reply together with its decoded
        /// on/off setting.
        /// </summary>
        public struct Response
        {
            public VariableCodes Communicator;
            public Boolean Setting;
        }
        public GetCommsDisablementPacket(VariableCodes TheCommunicator)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op = OperatingCodes.GET;
            MessageElement<VariableCodes> job = VariableCodes.COMMSDISABLEMENT;
            // The communicator is identified by a VariableCodes value and sent as the argument
            // after the variable.
            MessageElement<VariableCodes> theCommunicator = TheCommunicator;

            OnResponse += GetCommsDisablementPacket_OnResponse;

            ByteString packet = (op + job + theCommunicator);
            Payload.Add(packet);

            TheOp = (OperatingCodes)op;
            TheJob = (VariableCodes)job;
        }

        private void GetCommsDisablementPacket_OnResponse(Packet TheResponse)
        {
            List<byte> TheResponseMessage = TheResponse.Payload.GetCommand().ToList();
            int ReadPosition = 0;

            MessageElement<OperatingCodes> theOp = TheResponseMessage.Skip(ReadPosition).ToArray();
            ReadPosition += theOp.Width;

            // A non-RETURN operation finishes with null. A RETURN whose variable is not
            // COMMSDISABLEMENT matches neither branch, so no event is raised and Finished is left
            // unchanged.
            if (theOp == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> theJob = TheResponseMessage.Skip(ReadPosition).ToArray();
                ReadPosition += theJob.Width;

                if (theJob == VariableCodes.COMMSDISABLEMENT)
                {
                    // The communicator is read from the reply rather than taken from the request,
                    // so the event reports whatever the reply names.
                    MessageElement<VariableCodes> theCommunicator = TheResponseMessage.Skip(ReadPosition).ToArray();
                    ReadPosition += theCommunicator.Width;

                    MessageElementStandard<BoolSetting> theSettingCommand = TheResponseMessage.Skip(ReadPosition).ToArray();

                    // Setting maps zero to false and every other value to true, so 2 would read as
                    // enabled.
                    Response theResponse = new Response
                    {
                        Communicator = theCommunicator,
                        Setting = (int)theSettingCommand != 0
                    };

                    TriggerEvent(theResponse);

                    Finished = true;

                }
            }
            else
            {
                TriggerEvent(null);

                Finished = true;

            }
        }
    }

    public class SetCommsDisablementPacket : Packet
    {
        /// <summary>
        /// The setting arrives already wrapped as a message element and is appended as is after the
        /// communicator.
        /// </summary>
        public SetCommsDisablementPacket(VariableCodes TheCommunicator, MessageElementStandard<BoolSetting> TheSetting)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            // Ackable is true, as with the device disablement set. The sounder IO set and the
            // three get requests use false.
            Ackable = true;

            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.COMMSDISABLEMENT;
            MessageElement<VariableCodes> theCommunicator = TheCommunicator;

            OnResponse += SetCommsDisablementPacket_OnResponse;

            ByteString packet = (op + job + theCommunicator + TheSetting);
            Payload.Add(packet);

            TheOp = (OperatingCodes)op;
            TheJob = (VariableCodes)job;
        }

        private void SetCommsDisablementPacket_OnResponse(Packet TheResponse)
        {
            // The reply content is ignored; listeners get null and the packet is marked finished.
            TriggerEvent(null);
            Finished = true;
        }
    }

}
