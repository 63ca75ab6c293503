/*
 * Reads and writes one user's permission bits. GetUserFunctionalityPacket sends a GET with the
 * user number, then parses the reply's user number and a fixed-width hexadecimal text field into
 * AllowedFunctionStruct, one bool per bit of AllowedFunctionMapping. SetUserFunctionalityPacket
 * does the reverse: it packs the struct's bools into a 32-bit value, formats it as eight hex
 * digits and sends it after the user number, optionally followed by a validating PIN. The set side
 * hard-codes the same bit values that the get side reads through the enum, so the two must be
 * changed together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex.Commands
{
    /// <summary>
    /// For Getting the current user functionality
    /// </summary>
    [HandlesResponse(CIEComms.OperatingCodes.RETURN, CIEComms.VariableCodes.USERFUNCTIONALITY)]
    [HandlesResponse(CIEComms.OperatingCodes.GET, CIEComms.VariableCodes.USERFUNCTIONALITY)]
    public class GetUserFunctionalityPacket : Packet
    {
        /// <summary>
        /// Bits 0 to 7 are button and menu permissions, and bits 30 and 31 mark key and master
        /// users. The bits in between are not mapped to any field.
        /// </summary>
        [Flags]
        public enum AllowedFunctionMapping : uint
        {
            None                  = 0x00000000,
            SoundAlarmsButtonMap  = 0x00000001,
            SilenceAlarmsButtonMap= 0x00000002,
            ResetButtonMap        = 0x00000004,
            Function1ButtonMap    = 0x00000008,
            Function2ButtonMap    = 0x00000010,
            ConfigureDisablementsMap = 0x00000020,
            SetTimeDateMap        = 0x00000040,
            ViewEventLogsMap      = 0x00000080,
            KeyUser = 0x40000000,
            MasterUser = 0x80000000,

        };

        /// <summary>
        /// Decoded form of the mask. It is the result of a get, and the input to
        /// SetUserFunctionalityPacket.
        /// </summary>
        public struct AllowedFunctionStruct
        {
            public int UserNumber;
            public bool SoundAlarmsButton;
            public bool SilenceAlarmsButton;
            public bool ResetButton;
            public bool Function1Button;
            public bool Function2Button;
            public bool ConfigureDisablements;
            public bool SetTimeDate;
            public bool ViewEventLogs;
            public bool KeyUser;
            public bool MasterUser;
        }

        public GetUserFunctionalityPacket(int usernumber)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            // The packet is not ackable; the response handler marks it finished itself.
            Ackable = false;
            MessageElement<OperatingCodes> theop = OperatingCodes.GET;
            MessageElement<VariableCodes> thejob = VariableCodes.USERFUNCTIONALITY;
            MessageElementStandard<UserNumberValue> theusernumber = usernumber;

            OnResponse += GetUserFunctionalityPacket_OnResponse;
            ByteString tp = (byte[])theop + thejob + theusernumber;
            this.Payload.Add((byte[])tp);
            TheOp = theop;
            TheJob = thejob;
        }

        private void GetUserFunctionalityPacket_OnResponse(Packet TheResponse)
        {
            List<byte> rp = TheResponse.Payload.GetCommand().ToList();
            int p = 0;
            MessageElement<OperatingCodes> op = rp.Skip(p).ToArray(); p += op.Width;
            if ((OperatingCodes)op == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> job = rp.Skip(p).ToArray(); p += job.Width;
                if ((VariableCodes)job == VariableCodes.USERFUNCTIONALITY)
                {
                    MessageElementStandard<UserNumberValue> usernumber = rp.Skip(p).ToArray(); p += usernumber.Width;
                    // Only this element's Width is used, to size the slice holding the hex field.
                    // Its value of 0 is not read.
                    MessageElementStandard<UserFunctionValue> userfuncs = 0; 

                    AllowedFunctionStruct response = new AllowedFunctionStruct() ;               
  
                    // The field is hex text; trailing spaces are trimmed before parsing. GetRange
                    // needs at least Width bytes after the user number.
                    string s = System.Text.Encoding.UTF8.GetString(rp.GetRange(p, userfuncs.Width).ToArray()).TrimEnd(' ');

                    // Both parses must succeed before any flag is decoded. If either fails, the
                    // null path below runs. The hex parse uses the current culture.
                    if (Int32.TryParse(usernumber.ToString(), out response.UserNumber) 
                        && UInt32.TryParse(s, NumberStyles.HexNumber, CultureInfo.CurrentCulture, out var i))
                    {
                        // Each flag is tested by masking. For example, "800000C1" gives
                        // 0x800000C1, which sets SoundAlarms, SetTimeDate, ViewEventLogs and
                        // MasterUser.
                        response.SoundAlarmsButton = ((i & (uint)AllowedFunctionMapping.SoundAlarmsButtonMap) > 0) ;
                        response.SilenceAlarmsButton = ((i & (uint)AllowedFunctionMapping.SilenceAlarmsButtonMap) > 0);
                        response.ResetButton = ((i & (uint)AllowedFunctionMapping.ResetButtonMap) > 0);
                        response.Function1Button = ((i & (uint)AllowedFunctionMapping.Function1ButtonMap) > 0);
                        response.Function2Button = ((i & (uint)AllowedFunctionMapping.Function2ButtonMap) > 0);
                        response.ConfigureDisablements = ((i & (uint)AllowedFunctionMapping.ConfigureDisablementsMap) > 0);
                        response.SetTimeDate = ((i & (uint)AllowedFunctionMapping.SetTimeDateMap) > 0);
                        response.ViewEventLogs = ((i & (uint)AllowedFunctionMapping.ViewEventLogsMap) > 0);
                        response.KeyUser = ((i & (uint)AllowedFunctionMapping.KeyUser) > 0);
                        response.MasterUser = ((i & (uint)AllowedFunctionMapping.MasterUser) > 0);
                        TriggerEvent(response);
                        Finished = true;
                    }
                }
            }
            // Any reply that was not fully decoded raises null: a different operating code, a
            // different variable, or a failed parse. A listener therefore gets either the struct
            // or null.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }
    /// <summary>
    /// For Setting the current user functionality
    /// </summary>
    [HandlesResponse(CIEComms.OperatingCodes.SET, CIEComms.VariableCodes.USERFUNCTIONALITY)]
    public class SetUserFunctionalityPacket : Packet
    {
        public SetUserFunctionalityPacket(GetUserFunctionalityPacket.AllowedFunctionStruct userfunc, string ValidatingPin)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;
            // The packet is ackable and retried up to three times.
            RetryLimit = 3;
            MessageElement<OperatingCodes> theop = OperatingCodes.SET;
            MessageElement<VariableCodes> thejob = VariableCodes.USERFUNCTIONALITY;
            MessageElementStandard<UserNumberValue> theusernumber = userfunc.UserNumber;
            uint functions = 0x00000000;
            functions += (uint)((userfunc.SoundAlarmsButton == true) ? 0x00000001 : 0x00000000);
            functions += (uint)((userfunc.SilenceAlarmsButton == true) ? 0x00000002 : 0x00000000);
            functions += (uint)((userfunc.ResetButton == true) ? 0x00000004 : 0x00000000);
            functions += (uint)((userfunc.Function1Button == true) ? 0x00000008 : 0x00000000);
            functions += (uint)((userfunc.Function2Button == true) ? 0x00000010 : 0x00000000);
            functions += (uint)((userfunc.ConfigureDisablements == true) ? 0x00000020 : 0x00000000);
            functions += (uint)((userfunc.SetTimeDate == true) ? 0x00000040 : 0x00000000);
            functions += (uint)((userfunc.ViewEventLogs == true) ? 0x00000080 : 0x00000000);
            // The literal 0x80000000 is already a uint, so no cast is needed. Adding the bits
            // works like OR because each bit is added at most once. For example, Sound, Reset and
            // MasterUser give 0x80000005.
            functions += (userfunc.MasterUser == true) ? 0x80000000 : 0x00000000;
            functions += (uint)((userfunc.KeyUser == true) ? 0x40000000 : 0x00000000);

            // X8 gives eight uppercase hex digits with leading zeros, so 0x25 becomes "00000025".
            string thefuncs = functions.ToString("X8");

            OnResponse += SetUserFunctionalityPacket_OnResponse;
            ByteString tp;

            // If ValidatingPin is null, the PIN is left off the payload entirely.
            if (ValidatingPin != null)
            {
                tp = (byte[])theop + thejob + theusernumber + thefuncs+ValidatingPin;
            }
            else
            {
                tp = (byte[])theop + thejob + theusernumber + thefuncs;
            }

            this.Payload.Add((byte[])tp);
            TheOp = theop;
            TheJob = thejob;
        }

        private void SetUserFunctionalityPacket_OnResponse(Packet TheResponse)
        {
            // Any reply finishes the packet. The raw reply goes to the listener, which checks the
            // payload type itself, as SetUserDetails does.
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }
}
