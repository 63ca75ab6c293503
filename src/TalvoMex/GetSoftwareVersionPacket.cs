/*
 * Requests a device's software version and turns the RETURN reply into a VersionStruct. The
 * constructor writes op, variable, domain, address and four version numbers into the payload, and
 * remembers the address and domain. The handler reads domain then address. Only when both match
 * the remembered values does it read major, minor, hotfix and build, convert each to uint through
 * its text form, and raise the event with the filled struct. If any check or conversion fails, the
 * event is raised with null instead.
 */
using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SOFTWAREVERSION)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SOFTWAREVERSION)]
    public class GetSoftwareVersionPacket : Packet
    {
        /// <summary>
        /// Result passed to subscribers; it is raised only when the domain, address and all four
        /// version numbers have been read and parsed.
        /// </summary>
        public struct VersionStruct
        {
            public DomainCodes TheDomain;
            public uint TheAddress;

            public uint VersionMajor;
            public uint VersionMinor;
            public uint Hotfix;
            public uint BuildNumber;
        }

        /// <summary>
        /// Compared with the address echoed in the reply, together with _SentDomain, to reject
        /// answers meant for another request.
        /// </summary>
        private readonly uint _SentAddress;
        private readonly DomainCodes _SentDomain;

        public GetSoftwareVersionPacket(uint Address, DomainCodes domain, uint versionmajor, uint versionminor, uint hotfix, uint buildnumber)
        {
            _SentAddress = Address;
            _SentDomain = domain;
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            var TheOp = new MessageElement<OperatingCodes>(OperatingCodes.GET);
            var TheJob = new MessageElement<VariableCodes>(VariableCodes.SOFTWAREVERSION);
            var TheDomain = new MessageElement<DomainCodes>(domain);
            var TheType = new MessageElementStandard<AddressType>(Address);

            var Major = new MessageElementStandard<VersionMajor>(versionmajor);
            var Minor = new MessageElementStandard<VersionMinor>(versionminor);
            var Hotfix = new MessageElementStandard<VersionHotfix>(hotfix);
            var BuildNumber = new MessageElementStandard<VersionBuildNumber>(buildnumber);

            OnResponse += new ResponsePacketDelegate(GetSoftwareVersionPacket_OnResponse);


            // Domain comes before address here, and the reply handler reads the echoed fields in
            // that same domain-then-address order.
            ByteString TheData = TheOp + TheJob + TheDomain + TheType + Major + Minor + Hotfix + BuildNumber;

            Payload.Add(TheData);

            this.TheOp = TheOp;
            this.TheJob = TheJob;

        }

        private void GetSoftwareVersionPacket_OnResponse(Packet TheResponse)
        {


            VersionStruct ReturnVal = new VersionStruct();
            MessageElement<OperatingCodes> TheOp;
            MessageElement<VariableCodes> TheVariable;
            // These locals start with defaults so that their Width values can be summed in the
            // length check before any reply bytes are assigned to them.
            MessageElementStandard<AddressType> TheAddress = new MessageElementStandard<AddressType>(0);

            MessageElement<DomainCodes> Domain = new MessageElement<DomainCodes>(DomainCodes.CIE);
            MessageElementStandard<VersionMajor> Major = new MessageElementStandard<VersionMajor>(0);
            MessageElementStandard<VersionMinor> Minor = new MessageElementStandard<VersionMinor>(0);
            MessageElementStandard<VersionHotfix> Hotfix = new MessageElementStandard<VersionHotfix>(0);
            MessageElementStandard<VersionBuildNumber> BuildNumber = new MessageElementStandard<VersionBuildNumber>(0);


            List<byte> TheBytesList = TheResponse.Payload.GetCommand().ToList();
            int pos = 0;

            TheOp = TheBytesList.Skip(pos).ToArray();
            pos += TheOp.Width;

            if (TheOp == OperatingCodes.RETURN)
            {
                TheVariable = TheBytesList.Skip(pos).ToArray();
                pos += TheVariable.Width;

                // The total byte count is compared with the summed widths of the six fields that
                // follow the op and variable codes; a reply shorter than that skips straight to
                // the null fallback.
                if (TheVariable == VariableCodes.SOFTWAREVERSION && TheBytesList.Count >= Domain.Width + TheAddress.Width + Major.Width + Minor.Width + Hotfix.Width + BuildNumber.Width)
                {
                    Domain = TheBytesList.Skip(pos).ToArray();
                    pos += Domain.Width;

                    TheAddress = TheBytesList.Skip(pos).ToArray();
                    pos += TheAddress.Width;

                    if ((uint)TheAddress == _SentAddress && (DomainCodes)Domain == _SentDomain)
                    {
                        // Fields are read back to back; BuildNumber is the last one, so pos is not
                        // advanced after it.
                        Major = TheBytesList.Skip(pos).ToArray();
                        pos += Major.Width;
                        Minor = TheBytesList.Skip(pos).ToArray();
                        pos += Minor.Width;
                        Hotfix = TheBytesList.Skip(pos).ToArray();
                        pos += Hotfix.Width;
                        BuildNumber = TheBytesList.Skip(pos).ToArray();

                        ReturnVal.TheDomain = (DomainCodes)Domain;



                        // Each element's text is parsed as uint, and the && chain stops at the
                        // first failure. For example, if Hotfix.ToString() were not numeric,
                        // BuildNumber would be left unparsed, no struct would be raised, and
                        // Finished would stay false.
                        if (uint.TryParse(TheAddress.ToString(), out ReturnVal.TheAddress)
                            && uint.TryParse(Major.ToString(), out ReturnVal.VersionMajor)
                            && uint.TryParse(Minor.ToString(), out ReturnVal.VersionMinor)
                            && uint.TryParse(Hotfix.ToString(), out ReturnVal.Hotfix)
                            && uint.TryParse(BuildNumber.ToString(), out ReturnVal.BuildNumber))
                        {
                            TriggerEvent(ReturnVal);

                            Finished = true;
                        }

                    }

                }
            }

            // Covers a non-RETURN opcode, another variable, a short reply, a mismatched address or
            // domain, and a failed parse; each of these yields exactly one null event.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }
}
