/*
 * Builds request packets for a fire panel link and turns their replies into event values. Each
 * constructor sets transparent mode and an acknowledgement flag, hooks its own handler to
 * OnResponse, joins an operating code, a variable code and any arguments into one ByteString added
 * to Payload, and records the opcode and variable in TheOp and TheJob. Handlers decode the first
 * command of the reply with a running byte offset, checking for a RETURN opcode and the expected
 * variable before reading fields whose Width moves the offset on. Results go out through
 * TriggerEvent, and setting Finished marks the exchange complete; several handlers raise null in
 * place of a value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SELTETIA;
using static TalvoMex.CIEComms;

namespace TalvoMex
{
    /// <summary>
    /// Asks for the software package details; the handler turns five fixed-width text fields of the
    /// reply into integers held in a Response.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SOFTWAREPACKAGE)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SOFTWAREPACKAGE)]
	public class GetSoftwarePackagePacket : Packet
	{
        public GetSoftwarePackagePacket()
            : base()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            ByteString ThePacket;
            MessageElement<OperatingCodes> OpCode = OperatingCodes.GET;
            MessageElement<VariableCodes> JobType = VariableCodes.SOFTWAREPACKAGE;

            OnResponse += new ResponsePacketDelegate(GetSoftwarePackagePacket_OnResponse);
 
            // The request is just the GET opcode followed by the SOFTWAREPACKAGE variable code,
            // with no arguments; the byte[] casts let the ByteString + operator join the encoded
            // elements in that order.
            ThePacket = (ByteString)(byte[])OpCode + (byte[])JobType;
            Payload.Add(ThePacket);

            TheOp = OpCode;
            TheJob = JobType;
        }

        /// <summary>
        /// Only a RETURN reply for SOFTWAREPACKAGE produces a value; any other opcode or variable
        /// leaves Finished unset and raises nothing.
        /// </summary>
        void GetSoftwarePackagePacket_OnResponse(Packet TheResponse)
        {
            // Only the first command in the reply payload is decoded.
            List<byte> TheRes = TheResponse.Payload.GetCommand().ToList();

            // PlaceMarker is the offset of the next unread byte; each element is built from every
            // byte after it and reports through Width how many bytes it took.
            int PlaceMarker = 0;
            MessageElement<OperatingCodes> OperationsCodes = TheRes.Skip(PlaceMarker).ToArray();
            PlaceMarker += OperationsCodes.Width;
            if (OperationsCodes == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> Variable = TheRes.Skip(PlaceMarker).ToArray();
                PlaceMarker += Variable.Width;
                if (Variable == VariableCodes.SOFTWAREPACKAGE)
                {

                    // Fields come in a fixed order: package number, fire zones, info zones, fire
                    // devices, info devices. If the reply is short, Skip past the end yields an
                    // empty array rather than throwing.
                    MessageElementStandard<PackageNumber> ThePackageNumber = TheRes.Skip(PlaceMarker).ToArray();
                    PlaceMarker += ThePackageNumber.Width;
                    MessageElementStandard<CIEFireZones> TheFireZones = TheRes.Skip(PlaceMarker).ToArray();
                    PlaceMarker += TheFireZones.Width;
                    MessageElementStandard<CIEInfoZones> TheInfoZones = TheRes.Skip(PlaceMarker).ToArray();
                    PlaceMarker += TheInfoZones.Width;
                    MessageElementStandard<FireDevices> TheFireDevices = TheRes.Skip(PlaceMarker).ToArray();
                    PlaceMarker += TheFireDevices.Width;
                    // As the last field, its Width is not added to PlaceMarker because nothing is
                    // read after it.
                    MessageElementStandard<InfoDevices> TheInfoDevices = TheRes.Skip(PlaceMarker).ToArray();

                    Response ThePackage;
                    // Each field's text is parsed as a decimal integer, so text "0042" gives 42,
                    // while text that is not a number makes Int32.Parse throw FormatException
                    // before any event is raised.
                    ThePackage.PackNumber = Int32.Parse(ThePackageNumber.ToString());
                    ThePackage.FireZones = Int32.Parse(TheFireZones.ToString());
                    ThePackage.InfoZones = Int32.Parse(TheInfoZones.ToString());
                    ThePackage.FireDevices = Int32.Parse(TheFireDevices.ToString());
                    ThePackage.InfoDevices = Int32.Parse(TheInfoDevices.ToString());
                    TriggerEvent(ThePackage);
                    Finished = true;
                }

            }

        }
        /// <summary>
        /// Value holder for the decoded counts; all five fields are assigned before it is raised,
        /// which C# requires before a local struct is used.
        /// </summary>
        public struct Response
        {
            public Int32 PackNumber;
            public Int32 FireZones;
            public Int32 InfoZones;
            public Int32 FireDevices;
            public Int32 InfoDevices;
        }
	}

	/// <summary>
	/// Sends a new software package number followed by a key string; Ackable is true here, unlike
	/// the GET requests, and any reply finishes the packet.
	/// </summary>
	public class SetSoftwarePackagePacket : Packet
	{
		
		public SetSoftwarePackagePacket(uint PackageNumber,String Encryptionkey): base()
		{
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            OnResponse += new ResponsePacketDelegate(SetSoftwarePackagePacket_OnResponse);

            MessageElement<OperatingCodes> OpCode = OperatingCodes.SET;
            MessageElement<VariableCodes> JobType = VariableCodes.SOFTWAREPACKAGE;
            // The uint becomes a fixed-width SoftwarePackageType element through an implicit
            // conversion.
            MessageElementStandard<SoftwarePackageType> SetPackage = PackageNumber;

            ByteString ThePacket;
            // Payload order is SET, SOFTWAREPACKAGE, the encoded package number, then the key
            // string appended as text with no separator or length prefix.
            ThePacket = (ByteString)(byte[])OpCode + (byte[])JobType + (byte[])SetPackage + Encryptionkey;
            Payload.Add(ThePacket);

            TheOp = OpCode;
            TheJob = JobType;
		}

		/// <summary>
		/// The reply is not inspected; Finished is set first and the whole reply packet, not a
		/// decoded value, is raised.
		/// </summary>
		void SetSoftwarePackagePacket_OnResponse(Packet TheResponse)
		{
			Finished = true;
            TriggerEvent(TheResponse);
		}
	}

    /// <summary>
    /// Reads the board identification string from the reply.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.PCBIDENT)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.PCBIDENT)]
	public class GetCIEPCBIdentPacket : Packet
	{
        public GetCIEPCBIdentPacket()
            : base()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            MessageElement<OperatingCodes> OpCode = OperatingCodes.GET;
            MessageElement<VariableCodes> JobType = VariableCodes.PCBIDENT;

            OnResponse += new ResponsePacketDelegate(GetCIESerialPacket_OnResponse);

            ByteString ThePacket;
            ThePacket = (ByteString)(byte[])OpCode + (byte[])JobType;
            Payload.Add(ThePacket);

            TheOp = OpCode;
            TheJob = JobType;
        }

        /// <summary>
        /// Only RETURN with PCBIDENT yields the string; every other reply falls through to the null
        /// event below, so this handler always sets Finished.
        /// </summary>
        void GetCIESerialPacket_OnResponse(Packet TheResponse)
        {
            List<byte> TheRes = TheResponse.Payload.GetCommand().ToList();

            int PlaceMarker = 0;
            MessageElement<OperatingCodes> OperationsCodes = TheRes.Skip(PlaceMarker).ToArray();
            PlaceMarker += OperationsCodes.Width;
            if (OperationsCodes == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> Variable = TheRes.Skip(PlaceMarker).ToArray();
                PlaceMarker += Variable.Width;
                if (Variable == VariableCodes.PCBIDENT)
                {

                    // A zero-valued element built only to learn the DeviceIdent field width; its
                    // value is never used.
                    MessageElementStandard<DeviceIdent> SerialWidth = 0;
                    String SerialRaw;
                    // Takes exactly Width bytes after the header and decodes them as UTF-8; if
                    // fewer remain, Take returns what is there, so with Width 8 and 5 bytes left
                    // the string comes from those 5 bytes.
                    SerialRaw = Encoding.UTF8.GetString(TheRes.Skip(PlaceMarker).Take(SerialWidth.Width).ToArray());
                    TriggerEvent(SerialRaw);
                    Finished = true;
                }
            }
            // Finished is still false here only when the opcode or variable did not match, so the
            // caller gets a null event and the packet ends.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }

    }

    /// <summary>
    /// Reads the fire and info zone counts as two ZoneIdType elements.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.ZONESQUANTITY)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.ZONESQUANTITY)]
    public class GetZoneQuantityPacket : Packet
    {
        public GetZoneQuantityPacket()
            : base()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            MessageElement<OperatingCodes> OpCode = OperatingCodes.GET;
            MessageElement<VariableCodes> JobType = VariableCodes.ZONESQUANTITY;

            OnResponse += new ResponsePacketDelegate(GetZoneQuantityPacket_OnResponse);

            ByteString ThePacket;
            ThePacket = (ByteString)(byte[])OpCode + (byte[])JobType;
            Payload.Add(ThePacket);

            TheOp = OpCode;
            TheJob = JobType;
        }

        void GetZoneQuantityPacket_OnResponse(Packet TheResponse)
        {
            List<byte> TheRes = TheResponse.Payload.GetCommand().ToList();

            int PlaceMarker = 0;
            MessageElement<OperatingCodes> OperationsCodes = TheRes.Skip(PlaceMarker).ToArray();
            PlaceMarker += OperationsCodes.Width;
            if (OperationsCodes == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> Variable = TheRes.Skip(PlaceMarker).ToArray();
                PlaceMarker += Variable.Width;
                if (Variable == VariableCodes.ZONESQUANTITY)
                {

                    // Both counts use the ZoneIdType width; the second one's Width is not added
                    // because it is the last field.
                    MessageElementStandard<ZoneIdType> TheFireZones = TheRes.Skip(PlaceMarker).ToArray();
                    PlaceMarker += TheFireZones.Width;
                    MessageElementStandard<ZoneIdType> TheInfoZones = TheRes.Skip(PlaceMarker).ToArray();

                    // ZoneDetails fields are uint, so each element is converted implicitly to its
                    // number here rather than parsed from text as in the software package reply.
                    ZoneDetails TheZoneDetails;
                    TheZoneDetails.FireZones = TheFireZones;
                    TheZoneDetails.InfoZones = TheInfoZones;
                    TriggerEvent(TheZoneDetails);
                    Finished = true;
                }
            }
            // Same fallback as the board ident reply: a non-matching reply raises null and
            // finishes.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }

        public struct ZoneDetails
        {
            public uint FireZones;
            public uint InfoZones;
        }
    }
    
    /// <summary>
    /// Writes a new board identification number, sent as fixed-width uppercase hex text.
    /// </summary>
    public class SetCIEPCBIdentPacket : Packet
    {
        public SetCIEPCBIdentPacket(uint SerialNumber)
            : base()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> OpCode = OperatingCodes.SET;
            MessageElement<VariableCodes> JobType = VariableCodes.PCBIDENT;

            // A zero-valued element used only for its PCBNumber Width, which sets both the padding
            // and the truncation length.
            MessageElementStandard<PCBNumber> Serial = 0;

            // The X format with a width pads with leading zeros to at least Width digits; if Width
            // were 8, 0x1A2B becomes "00001A2B".
            string LongSerial = String.Format("{0:X" + Serial.Width.ToString() + "}", SerialNumber);
            // Longer hex text keeps only its rightmost Width digits: if Width were 4, 0x12345
            // formats as "12345" and is cut to "2345".
            if (LongSerial.Length > Serial.Width)
                LongSerial = LongSerial.Substring(LongSerial.Length - Serial.Width, Serial.Width);

            OnResponse += new ResponsePacketDelegate(SetCIEPCBIdentPacket_OnResponse);


            ByteString ThePacket;
            // The serial text follows SET and PCBIDENT with no length prefix.
            ThePacket = (ByteString)(byte[])OpCode + (byte[])JobType + LongSerial;
            Payload.Add(ThePacket);

            TheOp = OpCode;
            TheJob = JobType;
        }

        /// <summary>
        /// The reply content is not examined; null is raised and the packet finishes.
        /// </summary>
        void SetCIEPCBIdentPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }

    }

    /// <summary>
    /// Asks for the status of one device by address and domain; the reply is accepted only if it
    /// echoes both.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.DEVICESTATUS)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.DEVICESTATUS)]
	public class GetDeviceStatusIndividualPacket : Packet
	{
        /// <summary>
        /// Decoded result: the echoed domain and address, the local time of decoding, and each
        /// status code left in the reply.
        /// </summary>
        public struct DeviceStatus
        {
            public MessageElement<DomainCodes> TheDomain;
            public uint TheAddress;
            public DateTime TheTimeStamp;
            public System.Collections.ObjectModel.Collection<DeviceStatusTypeCodes> TheStatus;
        }

        /// <summary>
        /// Kept so the handler can compare the reply's address and domain with what was requested.
        /// </summary>
        readonly DomainCodes SentDomain;
        readonly uint SentAddress;

        public GetDeviceStatusIndividualPacket(MessageElement<DomainCodes> Domain, MessageElementStandard<AddressType> Address)
            : base()
        {
            SentDomain = Domain;
            SentAddress = Address;
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            MessageElement<OperatingCodes> OpCode = OperatingCodes.GET;
            MessageElement<VariableCodes> JobType = VariableCodes.DEVICESTATUS;
            MessageElement<OperatingCodes> Method = OperatingCodes.INDIVIDUAL;

            OnResponse += new ResponsePacketDelegate(GetDeviceStatusIndividualPacket_OnResponse);

            ByteString ThePacket;
            // Order on the wire is GET, DEVICESTATUS, INDIVIDUAL, the address, then the domain;
            // the handler reads the reply's address and domain in the same order.
            ThePacket = (ByteString)(byte[])OpCode + (byte[])JobType + (byte[])Method + (byte[])Address + (byte[])Domain;
            Payload.Add(ThePacket);

            TheOp = OpCode;
            TheJob = JobType;
        }

        /// <summary>
        /// The collection is created before any check, so a raised status holds a non-null list
        /// even when the reply has no codes.
        /// </summary>
        void GetDeviceStatusIndividualPacket_OnResponse(Packet TheResponse)
        {
            DeviceStatus TheDeviceStatus;
            TheDeviceStatus.TheStatus = new System.Collections.ObjectModel.Collection<DeviceStatusTypeCodes>();
            
            //The CIE responds with a return of 0 if the address given is invalid.
            if (TheResponse.Payload.NumberOfCommands == 0)
            {
                // Tested before GetCommand so an empty payload is never parsed; null is raised in
                // place of a status and the packet ends.
                Finished = true;
                TriggerEvent(null);
                return;
            }

            List<byte> TheRes = TheResponse.Payload.GetCommand().ToList();

            int PlaceMarker = 0;
            MessageElement<OperatingCodes> OperationsCodes = TheRes.Skip(PlaceMarker).ToArray();
            PlaceMarker += OperationsCodes.Width;
            if (OperationsCodes == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> Variable = TheRes.Skip(PlaceMarker).ToArray();
                PlaceMarker += Variable.Width;
                if (Variable == VariableCodes.DEVICESTATUS)
                {    
                    MessageElementStandard<AddressType> Address = TheRes.Skip(PlaceMarker).ToArray();
                    PlaceMarker += Address.Width;
                    MessageElement<DomainCodes> Domain = TheRes.Skip(PlaceMarker).ToArray();
                    PlaceMarker += Domain.Width;
                    // A reply for any other address or domain is dropped without raising an event
                    // or setting Finished.
                    if ((uint)Address == SentAddress && Domain == SentDomain)
                    {
                        TheDeviceStatus.TheAddress = Address;
                        TheDeviceStatus.TheDomain = Domain;
                        // The timestamp is local time when the reply is decoded, not a time
                        // carried in the reply.
                        TheDeviceStatus.TheTimeStamp = DateTime.Now;

                        // Every byte after the domain belongs to status codes, read one element at
                        // a time until the command is used up; if each code took one byte and
                        // three bytes remained, three codes would be added.
                        while (PlaceMarker < TheRes.Count())
                        {
                            MessageElement<DeviceStatusTypeCodes> status;
                            status = TheRes.Skip(PlaceMarker).ToArray();
                            PlaceMarker += status.Width;
                            TheDeviceStatus.TheStatus.Add(status);
                        }
                        TriggerEvent(TheDeviceStatus);
                        Finished = true;
                    }

                }

            }

        }
	}

    /// <summary>
    /// Asks for the status of every device, optionally limited to one domain; the handler accepts
    /// repeated RETURN records and finishes only on ENDOFDATA.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.DEVICESTATUS)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.DEVICESTATUS)]
	public class GetDeviceStatusAllPacket : Packet
	{
        public struct DeviceStatus
        {
            public MessageElement<DomainCodes> TheDomain;
            public MessageElement<AddressType> TheAddress;
            public System.Collections.ObjectModel.Collection<DeviceStatusTypeCodes> TheStatus;
        }

        /// <summary>
        /// INVALID means no domain filter; the parameterless constructor leaves it so and the other
        /// constructor overwrites it.
        /// </summary>
        readonly DomainCodes SentDomain = DomainCodes.INVALID;

		/// <summary>
		/// Sends the domain after ALL and also keeps it in SentDomain for filtering reply records.
		/// </summary>
		public GetDeviceStatusAllPacket(MessageElement<DomainCodes> Domain)
            :base()
        {
            SentDomain = Domain;
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            MessageElement<OperatingCodes> OpCode = OperatingCodes.GET;
            MessageElement<VariableCodes> JobType = VariableCodes.DEVICESTATUS;
            MessageElement<OperatingCodes> Method = OperatingCodes.ALL;

            OnResponse += new ResponsePacketDelegate(GetDeviceStatusAllPacket_OnResponse);

            ByteString ThePacket;
            ThePacket = (ByteString)(byte[])OpCode + (byte[])JobType + (byte[])Method + (byte[])Domain;
            Payload.Add(ThePacket);

            TheOp = OpCode;
            TheJob = JobType;
        }

        /// <summary>
        /// Sends no domain; SentDomain stays INVALID so every reply record passes the filter.
        /// </summary>
        public GetDeviceStatusAllPacket()
            : base()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> OpCode = OperatingCodes.GET;
            MessageElement<VariableCodes> JobType = VariableCodes.DEVICESTATUS;
            MessageElement<OperatingCodes> Method = OperatingCodes.ALL;

            OnResponse += new ResponsePacketDelegate(GetDeviceStatusAllPacket_OnResponse);

            ByteString ThePacket;
            ThePacket = (ByteString)(byte[])OpCode + (byte[])JobType + (byte[])Method;
            Payload.Add(ThePacket);

            TheOp = OpCode;
            TheJob = JobType;
        }

        /// <summary>
        /// Each matching RETURN record raises one DeviceStatus and returns without setting
        /// Finished; only ENDOFDATA finishes the packet, and any other reply, or a record for
        /// another domain, does neither.
        /// </summary>
        void GetDeviceStatusAllPacket_OnResponse(Packet TheResponse)
        {
            DeviceStatus TheDeviceStatus;
            TheDeviceStatus.TheStatus = new System.Collections.ObjectModel.Collection<DeviceStatusTypeCodes>();

            List<byte> TheRes = TheResponse.Payload.GetCommand().ToList();

            int PlaceMarker = 0;
            MessageElement<OperatingCodes> OperationsCodes = TheRes.Skip(PlaceMarker).ToArray();
            PlaceMarker += OperationsCodes.Width;
            if (OperationsCodes == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> Variable = TheRes.Skip(PlaceMarker).ToArray();
                PlaceMarker += Variable.Width;
                if (Variable == VariableCodes.DEVICESTATUS)
                {
                    // The address here is a MessageElement<AddressType>, not the
                    // MessageElementStandard form used by the individual request, and is not
                    // compared with anything.
                    MessageElement<AddressType> Address = TheRes.Skip(PlaceMarker).ToArray();
                    PlaceMarker += Address.Width;
                    MessageElement<DomainCodes> Domain = TheRes.Skip(PlaceMarker).ToArray();
                    PlaceMarker += Domain.Width;
                    // Built with no domain, SentDomain is INVALID and every record passes; built
                    // with a domain, only records echoing that domain pass.
                    if (SentDomain == DomainCodes.INVALID || Domain == SentDomain)
                    {
                        TheDeviceStatus.TheAddress = Address;
                        TheDeviceStatus.TheDomain = Domain;

                        while (PlaceMarker < TheRes.Count())
                        {
                            MessageElement<DeviceStatusTypeCodes> status;
                            status = TheRes.Skip(PlaceMarker).ToArray();
                            PlaceMarker += status.Width;
                            TheDeviceStatus.TheStatus.Add(status);
                        }
                        TriggerEvent(TheDeviceStatus);

                        // Returning skips the ENDOFDATA test below, which a RETURN opcode could
                        // not match anyway.
                        return;
                    }

                }

            }

            // Tested against the opcode read at offset 0, so no variable code needs to follow it;
            // null is raised and the packet finishes.
            if (OperationsCodes == OperatingCodes.ENDOFDATA)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
	}
    /// <summary>
    /// Sends the request only; any reply raises null and finishes without being decoded.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.EXTENDERSTATUS)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.EXTENDERSTATUS)]
	public class GetExtenderStatusIndividualPacket : Packet
	{
		public GetExtenderStatusIndividualPacket()
            :base()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> OpCode = OperatingCodes.GET;
            MessageElement<VariableCodes> JobType = VariableCodes.EXTENDERSTATUS;
            MessageElement<OperatingCodes> Method = OperatingCodes.INDIVIDUAL;

            OnResponse += new ResponsePacketDelegate(GetExtenderStatusIndividualPacket_OnResponse);

            ByteString ThePacket;
            // Unlike the individual device request, no address or domain follows INDIVIDUAL.
            ThePacket = (ByteString)(byte[])OpCode + (byte[])JobType + (byte[])Method;
            Payload.Add(ThePacket);

            TheOp = OpCode;
            TheJob = JobType;
        }

        void GetExtenderStatusIndividualPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;

        }
	}

    /// <summary>
    /// Same as the individual extender request but with the ALL method; the first reply of any kind
    /// finishes it.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.EXTENDERSTATUS)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.EXTENDERSTATUS)]
	public class GetExtenderStatusAllPacket : Packet
	{
		public GetExtenderStatusAllPacket()
            : base()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> OpCode = OperatingCodes.GET;
            MessageElement<VariableCodes> JobType = VariableCodes.EXTENDERSTATUS;
            MessageElement<OperatingCodes> Method = OperatingCodes.ALL;

            OnResponse += new ResponsePacketDelegate(GetExtenderStatusAllPacket_OnResponse);

            ByteString ThePacket;
            ThePacket = (ByteString)(byte[])OpCode + (byte[])JobType + (byte[])Method;
            Payload.Add(ThePacket);

            TheOp = OpCode;
            TheJob = JobType;
        }

        void GetExtenderStatusAllPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
	}
    /// <summary>
    /// Sends GET CIESTATUS with no method or arguments; the reply is not decoded.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.CIESTATUS)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.CIESTATUS)]
	public class GetCIEStatusPacket : Packet
	{
		public GetCIEStatusPacket()
            :base()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            
            MessageElement<OperatingCodes> OpCode = OperatingCodes.GET;
            MessageElement<VariableCodes> JobType = VariableCodes.CIESTATUS;
     
            OnResponse += new ResponsePacketDelegate(GetCIEStatusPacket_OnResponse);

            ByteString ThePacket;
            ThePacket = (ByteString)(byte[])OpCode + (byte[])JobType;
            Payload.Add(ThePacket);

            TheOp = OpCode;
            TheJob = JobType;
        }

        void GetCIEStatusPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
	}

    /// <summary>
    /// Sends GET ZONALSTATUS INDIVIDUAL with no zone argument; any reply raises null and finishes.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.ZONALSTATUS)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.ZONALSTATUS)]
	public class GetZonalStatusIndividualPacket : Packet
	{
		public GetZonalStatusIndividualPacket()
            :base()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            
            MessageElement<OperatingCodes> OpCode = OperatingCodes.GET;
            MessageElement<VariableCodes> JobType = VariableCodes.ZONALSTATUS;
            MessageElement<OperatingCodes> Method = OperatingCodes.INDIVIDUAL;
     
            OnResponse += new ResponsePacketDelegate(GetZonalStatusIndividualPacket_OnResponse);

            ByteString ThePacket;
            ThePacket = (ByteString)(byte[])OpCode + (byte[])JobType + (byte[])Method;
            Payload.Add(ThePacket);

            TheOp = OpCode;
            TheJob = JobType;
        }

        void GetZonalStatusIndividualPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
	}
}
