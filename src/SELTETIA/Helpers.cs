using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using CaldaTia;
using TalvoMex;
using static TalvoMex.CIEComms;
using System.Windows.Threading;
using BrabeTra;
using System.Diagnostics;
using System.Drawing;

namespace SELTETIA
{
    public static partial class Helpers
    {
        public static string soft_keyboard_path = @"C:\Program Files\Common Files\microsoft shared\ink\TabTip.exe";

        /// <summary>
        /// Starts the tablet on-screen keyboard from soft_keyboard_path. Nothing here catches a
        /// failure, so if the file is not at that path, Process.Start throws to the caller.
        /// </summary>
        public static void OpenTabletKeyboard()
        {
            Process.Start(soft_keyboard_path);
        }

        /// <summary>
        /// Selects the layout HexDump uses. CIEComms prints 16 bytes per line with a readable text
        /// column and a decode column. WWOComms prints 14 bytes per line with the hex and decode
        /// columns only.
        /// </summary>
        public enum MessageType
        {
            CIEComms = 0,
            WWOComms
        }

        /// <summary>
        /// Builds a multi-line hex dump of one transfer in two passes. The first pass masks
        /// sensitive payload fields with '*', one star per character removed, so byte counts and
        /// line breaks stay the same. The second pass prints the hex bytes, a text column and the
        /// decoded meaning of each frame. The masking pass swallows its own errors, but an
        /// exception raised inside DecodePacket propagates out of HexDump.
        /// </summary>
        public static string HexDump(byte[] InData, MessageType messagetype = MessageType.CIEComms)
        {
            //Clean packets
            StringBuilder output = new StringBuilder();
            ByteString inBytes = new ByteString(InData);
            // Bytes 2 and 3 split the packet into segments. The rebuild after the masking loop
            // writes these same two bytes back in fixed positions.
            char[] listofspecials = new char[] { (char)ascii.STX, (char)ascii.ETX };
            // bits[0] is whatever precedes the first delimiter, and the last element is whatever
            // follows the final one. Only the elements in between are candidates for masking.
            ByteString[] bits = inBytes.Split(inBytes, listofspecials);
            int codetillmask = 0;
            // With no delimiter found there is nothing to mask, and InData is dumped exactly as
            // received.
            if (bits.Count() >= 2)
            {
                // Runs from the second element to the second-last, so the leading and trailing
                // segments are never masked.
                for (int i = 1; i < bits.Count() - 1; i++)
                {
                    // A segment too short for one of the SubString calls throws before it is
                    // reassigned. It is then printed as it was and the loop moves on to the next
                    // segment.
                    try
                    {
                        int j;
                        // Each segment opens with a two-digit decimal operation code. A segment
                        // whose first two characters are not a number is left untouched.
                        if (int.TryParse(bits[i].SubString(0, 2).ToString(), out j))
                        {
                            switch (j)
                            {
                                case (int)OperatingCodes.GET:
                                case (int)OperatingCodes.SET:
                                case (int)OperatingCodes.RETURN:
                                    {
                                        int k;
                                        // Characters 2 and 3 are the two-digit variable code that
                                        // decides which field gets masked.
                                        if (int.TryParse(bits[i].SubString(2, 2).ToString(), out k))
                                        {
                                            switch (k)
                                            {
                                                case (int)VariableCodes.ZONEDISABLEMENT:
                                                    {
                                                        int offsetcodes = 0;
                                                        // The fifth character sets how much of a
                                                        // ZONEDISABLEMENT segment stays visible: 0 keeps 8
                                                        // characters, and 1 or 2 keep 5.
                                                        if (int.TryParse(bits[i].SubString(4, 1).ToString(), out offsetcodes))
                                                        {
                                                            switch (offsetcodes)
                                                            {
                                                                case 0:
                                                                    {
                                                                        // In this pass codetillmask counts characters to be
                                                                        // replaced. The same variable is reused as the
                                                                        // column counter in the dump pass below.
                                                                        codetillmask = bits[i].SubString(8).Length;
                                                                        bits[i] = bits[i].SubString(0, 8);
                                                                        break;
                                                                    }
                                                                case 1:
                                                                case 2:
                                                                    {
                                                                        codetillmask = bits[i].SubString(5).Length;
                                                                        bits[i] = bits[i].SubString(0, 5);
                                                                        break;
                                                                    }
                                                            }
                                                        }
                                                        // Each removed character comes back as one '*', so
                                                        // the segment keeps its length. Example: a
                                                        // 12-character segment cut to 8 gets "****"
                                                        // appended.
                                                        for (int j1 = 0; j1 < codetillmask; j1++)
                                                        {
                                                            bits[i] += "*";
                                                        }
                                                        break;
                                                    }


                                                // LOCATIONTEXT keeps its first 7 characters and
                                                // stars everything after them.
                                                case (int)VariableCodes.LOCATIONTEXT:
                                                    {
                                                        codetillmask = bits[i].SubString(7).Length;
                                                        bits[i] = bits[i].SubString(0, 7);
                                                        for (int j2 = 0; j2 < codetillmask; j2++)
                                                        {
                                                            bits[i] += "*";
                                                        }
                                                    }
                                                    break;
                                                // ACCOUNTDATA keeps its first 9 characters and stars
                                                // the rest.
                                                case (int)VariableCodes.ACCOUNTDATA:
                                                    {
                                                        codetillmask = bits[i].SubString(9).Length;
                                                        bits[i] = bits[i].SubString(0, 9);
                                                        for (int j3 = 0; j3 < codetillmask; j3++)
                                                        {
                                                            bits[i] += "*";
                                                        }
                                                    }
                                                    break;
                                            }
                                        }
                                        break;
                                    }
                                // Operation codes 7 and 50 (open comms read and write) are masked by
                                // segment length. A 2-character segment passes through. Segments
                                // of 6, 8 or 10 characters keep their first two characters and
                                // star the rest. Any other length is left as it is.
                                case (int)OperatingCodes.OPENCOMMSREAD:
                                case (int)OperatingCodes.OPENCOMMSWRITE:
                                    switch (bits[i].Length)
                                    {
                                        case 2:
                                            bits[i] = bits[i].SubString(0, 2);
                                            break;
                                        case 6:
                                            bits[i] = bits[i].SubString(0, 2) + "****";
                                            break;
                                        case 8:
                                            bits[i] = bits[i].SubString(0, 2) + "******"; ;
                                            break;
                                        case 10:
                                            bits[i] = bits[i].SubString(0, 2) + "********"; ;
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // Reassembly order is fixed: bits[0] first, then every inner segment behind a 2
                // byte, and only the last segment behind a 3 byte. InData is replaced by this
                // masked copy, so everything below, including DecodePacket, sees the stars.
                ByteString cleanedPacket = bits[0];
                for (int i = 1; i < bits.Count() - 1; i++)
                {
                    cleanedPacket += (byte)listofspecials[0];
                    cleanedPacket += (byte[])bits[i];
                    
                }

                cleanedPacket += (byte)listofspecials[1];
                cleanedPacket += (byte[])bits[bits.Count() - 1];
                InData = (byte[])cleanedPacket;

            }

            // From here on codetillmask counts the bytes printed on the current line, not
            // characters to mask.
            codetillmask = 0;
            int offsetter = 0;
            // Each of these flags forces the current line to be flushed early. Both are cleared at
            // the flush.
            bool btransferNoStx = false;
            bool newTransfer = false;
            StringBuilder lineString = new StringBuilder();
            StringBuilder decodeString = new StringBuilder();
            StringBuilder opCodeString = new StringBuilder();
            StringBuilder theptc = new StringBuilder();
            string decodePacketString = "";
            // Counts every byte printed and is never reset, so it is an absolute byte index into
            // the dump rather than a per-frame one.
            int isACommandCode = 0;
            int variableCodeCharsLeft = 0;
            // CIE lines carry 16 bytes. Other message types carry 14 and have no text column,
            // because lineString is only filled in the CIE branch.
            int linelength = (messagetype == MessageType.CIEComms) ? 16 : 14;
            // Counts the bytes handled by the ascii.ETX case. Once it is nonzero, every later byte
            // is collected into decodeString for DecodePacket.
            int stxcount = 0;
            foreach (byte ui in InData)
            {
                bool dontappend = false;
                // offsetter is set to 2 by the frame-start byte, so the next two bytes are
                // collected into opCodeString as the operation code. The builders are cleared when
                // that collection begins.
                if (offsetter == 2)
                {
                    opCodeString.Clear();
                    theptc.Clear();
                }

                if (messagetype == MessageType.CIEComms)
                {
                    if (offsetter > 0)
                    {
                        opCodeString.Append((char)ui);
                        offsetter--;

                        if (offsetter == 0)
                        {
                            int ioutput;
                            // Codes 2 to 4 are followed by a 2-digit variable code and codes 43 to
                            // 45 by a 3-digit one. variableCodeCharsLeft counts how many of those digits
                            // still go into theptc.
                            if (int.TryParse(opCodeString.ToString(), out ioutput))
                            {
                                switch (ioutput)
                                {
                                    case 2:// GET
                                    case 3: //SET
                                    case 4://RETURN
                                        variableCodeCharsLeft = 2;
                                        dontappend = true;
                                        break;
                                    case 43: //GETLONG
                                    case 44: //SETLONG
                                    case 45: //RETURNLONG
                                        variableCodeCharsLeft = 3;
                                        dontappend = true;
                                        break;
                                }
                            }
                        }
                    }
                    if (!dontappend)
                    {
                        if (offsetter == 0)
                        {
                            if (variableCodeCharsLeft > 0)
                            {
                                theptc.Append((char)ui);
                                variableCodeCharsLeft--;
                            }
                        }
                    }
                    // Printable ASCII from 32 to 126 goes into the text column unchanged.
                    if (ui >= 32 && ui < 127)
                    { 
                        // Only the byte at absolute index 7 of the whole dump is shown as <ABORT>,
                        // and only when it is 0x36. isACommandCode is incremented after this
                        // check, so 7 here means seven bytes have already been printed. The same
                        // value anywhere else prints as itself.
                        if ((isACommandCode == 7) && (ui == ABORT)) {
                            lineString.Append((char)0x003C);
                            lineString.Append('A');
                            lineString.Append('B');
                            lineString.Append('O');
                            lineString.Append('R');
                            lineString.Append('T');
                            lineString.Append((char)0x003E);
                        }
                        else {
                            lineString.Append((char)ui);
                        }
                    }
                    else if (ui >= 128)
                    {

                        // High bytes are shown only if they appear in PanelTranslateCharValues.
                        // The character printed is taken from the same position in the string
                        // below, so the table and the string must stay in the same order and the
                        // string must be at least as long as the table. Any unlisted high byte
                        // shows as "?".
                        if (TELLERABasicDevice.PanelTranslateCharValues.Contains(ui))
                        {
                            {
                                int i = Array.IndexOf(TELLERABasicDevice.PanelTranslateCharValues, ui);
                                lineString.Append(
  "ÇüéâäàåçêëèïîìÄÅÉæÆôöòûùÿÖÜñÑ¿áíóúÃãÕõØø"[i]);
                            }
                        }
                        else
                        {
                            lineString.Append("?");
                        }
                    }
                    else
                    {
                        // The remaining bytes (below 32, plus 127) print as a tag from this
                        // switch, or as "." if no case matches.
                        switch (ui)
                        {
                            case (int)ascii.STX: //STX
                                lineString.Append("{");
                                break;
                            case (int)ascii.ETX: //ETX
                                // This byte starts a frame. Incrementing stxcount enables
                                // collection into decodeString, and offsetter = 2 makes the next
                                // two bytes the operation code.
                                stxcount++;
                                offsetter = 2;
                                // A second or later frame that starts part-way through a line
                                // breaks the line. newTransfer also holds this byte back from the
                                // hex column, so it is printed as the first byte of the next line
                                // instead.
                                if ((stxcount > 1) && (codetillmask != 0))
                                {
                                    newTransfer = true;
                                }
                                else
                                {
                                    lineString.Append("[");
                                }
                                // The text collected since the previous frame start is decoded
                                // here, once the next frame start shows that frame has ended.
                                // Later decodes on the same line are joined with a newline and
                                // indented to sit under the decode column.
                                if (decodeString.Length > 0)
                                {
                                    if (decodePacketString == "")
                                        decodePacketString = DecodePacket(decodeString);
                                    else
                                    {
                                        decodePacketString += "\n                                                                        ";
                                        decodePacketString += DecodePacket(decodeString);
                                    }
                                }
                                // decodeString is cleared before this byte is appended further
                                // down. The new frame's collection therefore starts with its own
                                // delimiter, which DecodePacket strips off.
                                decodeString.Clear();
                                break;

                            case (int)ascii.ETB: //ETB
                                // ETB decodes the frame collected so far but does not clear
                                // decodeString. Collection therefore carries on until the next
                                // frame start.
                                lineString.Append("]");
                                if (decodeString.Length > 0)
                                {
                                    if (decodePacketString == "")
                                    {
                                        decodePacketString += DecodePacket(decodeString);
                                    }
                                    else
                                    {
                                        decodePacketString += "\n                                                                        ";
                                        decodePacketString += DecodePacket(decodeString);
                                    }
                                }
                                break;
                            case (int)ascii.EOT: //EOT
                                lineString.Append("}");
                                // EOT makes the line flush right after this byte.
                                btransferNoStx = true;
                                break;
                            // Status bytes replace decodePacketString rather than adding to it, so
                            // only the last status seen on a line is shown.
                            case (int)ascii.ACK: //ACK
                                lineString.Append("<ACK>");
                                decodePacketString = "ACKNOWLEDGE";
                                break;
                            case (int)ascii.NAK: //NAK
                                lineString.Append("<NACK-CRC>");
                                decodePacketString = "CRC ERROR";
                                break;
                            case (int)ascii.WRONG_LENGTH: // Wrong Length
                                lineString.Append("<NACK-LEN>");
                                decodePacketString = "WRONG LENGTH";
                                break;
                            case (int)ascii.UNKNOWN_TYPE: //Unkown Type
                                lineString.Append("<NACK-UNK>");
                                decodePacketString = "UNKNOWN TYPE";
                                break;
                            case (int)ascii.INVALID_HEADER: //Invalid Header
                                lineString.Append("<NACK-HED>");
                                decodePacketString = "INVALID HEADER";
                                break;
                            case (int)ascii.BUSY_REJECTED: //Busy-Reject
                                lineString.Append("<NACK-BSY>");
                                decodePacketString = "BUSY - REJECTED";
                                break;
                            case (int)ascii.TACK: //TACK
                                lineString.Append("<TACK>");
                                decodePacketString = "TRANSFER ACKNOWLEDGE";
                                break;
                            case (int)ascii.BUSY_WAIT: //Busy-Wait
                                lineString.Append("<ACK-BSY>");
                                decodePacketString = "BUSY - WAIT";
                                break;
                            case (int)ascii.DISALLOWED: //DISALLOWED
                                lineString.Append("<ACK-DIS>");
                                decodePacketString = "DISALLOWED";
                                break;
                            case (int)ascii.TNAK: //TNAK
                                lineString.Append("<TNAK>");
                                decodePacketString = "TRANSFER TIMED OUT";
                                break;
                            case (int)ascii.ACK_FIRE: //ACK Fire
                                lineString.Append("<ACK-FIRE>");
                                decodePacketString = "PANEL FIRE";
                                break;
                            case (int)ascii.ABORT: //ABORT
                                lineString.Append("<ABORT>");
                                decodePacketString = "ACTION ABORTED";
                                break;
                            default:
                                lineString.Append(".");
                                break;
                        }
                    }
                }
                // Appended after the switch so that the frame-start byte itself is the first
                // character collected.
                if (stxcount > 0)
                {
                    decodeString.Append((char)ui);
                }


                // A held-back frame-start byte is skipped here and printed after the flush
                // instead.
                if (!newTransfer)
                {
                    output.Append(ui.ToString("X2") + " ");
                    isACommandCode++;
                    codetillmask++;
                }

                // A line is flushed when it is full, when a new frame starts mid-line, or when EOT
                // was seen.
                if (codetillmask >= linelength || newTransfer || btransferNoStx)
                {
                    

                    // Missing bytes are padded with three spaces each, the width of "XX ", so the
                    // text column starts at the same place on short lines.
                    for (; codetillmask < linelength; codetillmask++)
                    {
                        output.Append("   ");
                    }
                    if (messagetype == MessageType.CIEComms)
                    {
                        output.Append("   " + lineString + "  ");
                        // The text column is padded out to linelength. Tags such as "<NACK-CRC>"
                        // can make it longer than that, and then no padding is added.
                        for (int i = lineString.Length; i < linelength; i++)
                        {
                            output.Append(" ");
                        }
                    }
                    // Before any frame start has been seen, a text column longer than 16
                    // characters drops the three-space gap in front of the decode text.
                    if ((stxcount == 0) && (lineString.Length >16))
                    {
                        output.Append(decodePacketString + "\n");
                    }
                    else
                    {
                        output.Append("   " + decodePacketString + "\n");
                    }
                    decodePacketString = "";
                    btransferNoStx = false;
                    codetillmask = 0;
                    lineString.Clear();
                    // The held-back frame-start byte opens the new line as "[" and counts as that
                    // line's first byte.
                    if (newTransfer)
                    {
                        output.Append(ui.ToString("X2") + " ");
                        isACommandCode++;
                        lineString.Append("[");
                        codetillmask++;
                        newTransfer = false;
                    }
                    opCodeString.Clear();
                    theptc.Clear();
                }
            }
            return output.ToString();
        }

        /// <summary>
        /// Turns one collected frame into a readable summary. The first character is the frame
        /// delimiter and is removed. The rest is fixed-width decimal fields read left to right,
        /// with offsetter marking the read position. Enum.Parse accepts numeric strings, so "07"
        /// yields the value 7 and an undefined number prints as its digits. A field that runs past
        /// the end of the text, or a non-numeric code, throws to the caller. Only the LOCATIONTEXT
        /// case catches.
        /// </summary>
        private static string DecodePacket(StringBuilder thePacket)
        {
            string output = "";
            string address;
            string pointaddr;
            int offsetter = 0;
            CIEComms.OperatingCodes opCode = CIEComms.OperatingCodes.NULL_JOB;
            CIEComms.VariableCodes variableCode = CIEComms.VariableCodes.NONE;
            CIEComms.ExtendedVariableCodes extendedVariableCode = CIEComms.ExtendedVariableCodes.NONE;
            CIEComms.DomainCodes addrDomain = CIEComms.DomainCodes.INVALID;

            // Remove edits the caller's StringBuilder itself, not a copy.
            thePacket = thePacket.Remove(offsetter, 1);
            // The text comes from the already masked InData, so any field HexDump starred arrives
            // here as '*' characters.
            string thePacketStr = thePacket.ToString();
            opCode = (OperatingCodes)Enum.Parse(typeof(OperatingCodes), thePacketStr.Substring(offsetter, 2));
            offsetter = offsetter + 2;

            output += opCode.ToString() + " ";
            // Short codes carry a 2-digit variable code and long codes a 3-digit extended code.
            // The other code stays NONE, so only one of the two switches below prints anything for
            // a given frame.
            switch (opCode)
            {
                case OperatingCodes.GET:
                case OperatingCodes.SET:
                case OperatingCodes.RETURN:
                    {
                        variableCode = (CIEComms.VariableCodes)Enum.Parse(typeof(CIEComms.VariableCodes), thePacketStr.Substring(offsetter, 2));
                        offsetter = offsetter + 2;
                        output += variableCode.ToString() + " ";
                        break;
                    }
                case OperatingCodes.GETLONG:
                case OperatingCodes.SETLONG:
                case OperatingCodes.RETURNLONG:
                    {
                        extendedVariableCode = (CIEComms.ExtendedVariableCodes)Enum.Parse(typeof(CIEComms.ExtendedVariableCodes), thePacketStr.Substring(offsetter, 3));
                        offsetter = offsetter + 3;
                        output += extendedVariableCode.ToString() + " ";
                        break;
                    }
            }

            switch (opCode)
            {
                case OperatingCodes.GET:
                case OperatingCodes.SET:
                case OperatingCodes.RETURN:
                    {
                        switch (variableCode)
                        {
                            case CIEComms.VariableCodes.INPUTTYPE:
                                // Most addressed variables use a 3-digit address, then a 1-digit
                                // point, then a 1-digit domain, in that order. The domain selects
                                // the prefix that DecodeAddress prints.
                                address = thePacketStr.Substring(offsetter, 3);
                                offsetter = offsetter + 3;
                                pointaddr = thePacketStr.Substring(offsetter, 1);
                                offsetter++;
                                addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                offsetter++;
                                output += DecodeAddress(addrDomain, address) + " Pt" + pointaddr + " ";
                                // GET carries only the address. SET and RETURN add the value after
                                // it. The same pattern repeats through most cases below.
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    CaldaTia.InputFireInfoType inputfiretype;
                                    inputfiretype = (CaldaTia.InputFireInfoType)Enum.Parse(typeof(CaldaTia.InputFireInfoType), thePacketStr.Substring(offsetter, 2));
                                    output += inputfiretype.ToString() + " ";
                                }
                                break;
                            case CIEComms.VariableCodes.COMMSMODULESETTINGS:
                                // The next two digits are parsed as a second VariableCodes value
                                // naming the module. On SET or RETURN, seven 1-digit flags follow.
                                output += ((CIEComms.VariableCodes)Enum.Parse(typeof(CIEComms.VariableCodes), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                                offsetter += 2;
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    // Convert then cast: a digit with no YesNoSetting name prints
                                    // as its number.
                                    output += "InUse:" + ((CaldaTia.YesNoSetting)Convert.ToInt16(thePacketStr.Substring(offsetter, 1))).ToString() + ", ";
                                    offsetter += 1;
                                    output += "ARC:" + ((CaldaTia.YesNoSetting)Convert.ToInt16(thePacketStr.Substring(offsetter, 1))).ToString() + ", ";
                                    offsetter += 1;
                                    output += "Services:" + ((CaldaTia.YesNoSetting)Convert.ToInt16(thePacketStr.Substring(offsetter, 1))).ToString() + ", ";
                                    offsetter += 1;
                                    output += "Config:" + ((CaldaTia.YesNoSetting)Convert.ToInt16(thePacketStr.Substring(offsetter, 1))).ToString() + ", ";
                                    offsetter += 1;
                                    output += "IP:" + ((CaldaTia.YesNoSetting)Convert.ToInt16(thePacketStr.Substring(offsetter, 1))).ToString() + ", ";
                                    offsetter += 1;
                                    output += "GPRS:" + ((CaldaTia.YesNoSetting)Convert.ToInt16(thePacketStr.Substring(offsetter, 1))).ToString() + ", ";
                                    offsetter += 1;
                                    output += "Stats:" + ((CaldaTia.YesNoSetting)Convert.ToInt16(thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                                    offsetter += 1;
                                }
                                break;
                            case CIEComms.VariableCodes.LOCATIONTEXT:
                                // The only case guarded by a try. A short or malformed frame keeps
                                // whatever was already appended and stops here.
                                try
                                {
                                    //Domain & address
                                    int domain;
                                    // In LOCATIONTEXT the domain comes first and is a single hex
                                    // digit, unlike the other cases where it is decimal and
                                    // follows the address. A non-hex character leaves addrDomain
                                    // at INVALID, and DecodeAddress then prints nothing.
                                    if (int.TryParse(thePacketStr.Substring(offsetter, 1), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out domain))
                                    {
                                        addrDomain = (CIEComms.DomainCodes)domain;
                                    }
                                    offsetter++;
                                    address = thePacketStr.Substring(offsetter, 3);
                                    offsetter = offsetter + 3;
                                    pointaddr = thePacketStr.Substring(offsetter, 1);
                                    offsetter++;

                                    // Zones and groups have no point, so "Pt" is left out for
                                    // those four domains.
                                    if ((addrDomain == CIEComms.DomainCodes.FIRE_ZONE) || (addrDomain == CIEComms.DomainCodes.INFO_ZONE) || (addrDomain == CIEComms.DomainCodes.FIRE_GROUP) || 
                                        (addrDomain == CIEComms.DomainCodes.INFORMATION_GROUP))
                                        output += DecodeAddress(addrDomain, address) +" ";
                                    else
                                        output += DecodeAddress(addrDomain, address) + " Pt" + pointaddr + " ";
                                    if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                    {
                                        output += thePacketStr.Substring(offsetter) + " ";
                                    }
                                }
                                catch (Exception)
                                {

                                }
                                break;
                            case CIEComms.VariableCodes.SENSORTYPE:
                                {
                                    // Leading zeros are trimmed before DecodeAddress. An address
                                    // of "000" becomes empty, fails to parse there and prints
                                    // nothing.
                                    address = thePacketStr.Substring(offsetter, 3).TrimStart(new char[] { '0' });
                                    offsetter += 3;
                                    addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                    offsetter++;
                                    output += DecodeAddress(addrDomain, address) + " ";
                                    if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                    {
                                        CIEComms.SensorTypeCodes sensortype = (CIEComms.SensorTypeCodes)Enum.Parse(typeof(CIEComms.SensorTypeCodes), thePacketStr.Substring(offsetter, 1)); ;
                                        output += sensortype.ToString();
                                    }
                                    break;
                                }
                            case CIEComms.VariableCodes.HEATSETTING:
                                {
                                    address = thePacketStr.Substring(offsetter, 3).TrimStart(new char[] { '0' });
                                    offsetter += 3;
                                    addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                    offsetter++;
                                    output += DecodeAddress(addrDomain, address) + " ";
                                    if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                    {
                                        CIEComms.HeatSettingCodes heatsetting = (CIEComms.HeatSettingCodes)Enum.Parse(typeof(CIEComms.HeatSettingCodes), thePacketStr.Substring(offsetter, 1));
                                        output += heatsetting.ToString();
                                    }
                                    break;
                                }
                            case CIEComms.VariableCodes.SMOKESETTING:
                                {
                                    address = thePacketStr.Substring(offsetter, 3).TrimStart(new char[] { '0' });
                                    offsetter += 3;
                                    addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                    offsetter++;
                                    output += DecodeAddress(addrDomain, address) + " ";
                                    if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                    {
                                        CIEComms.SmokeSettingCodes smokesetting = (CIEComms.SmokeSettingCodes)Enum.Parse(typeof(CIEComms.SmokeSettingCodes), thePacketStr.Substring(offsetter, 1));
                                        output += smokesetting.ToString();
                                    }
                                    break;
                                }
                            case CIEComms.VariableCodes.ACCOUNTDATA:
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    // The item number is trimmed of leading zeros: "05" prints as
                                    // "5" and "00" prints as an empty string. The rest of the
                                    // frame follows.
                                    output += "Item:" + thePacketStr.Substring(offsetter, 2).TrimStart(new char[] { '0' }) + " ";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter);
                                }
                                break;
                            case CIEComms.VariableCodes.COUNTUSERS:
                                if (opCode == CIEComms.OperatingCodes.RETURN)
                                {
                                    output += thePacketStr.Substring(offsetter, 2);
                                    offsetter += 2;
                                }
                                break;
                            case CIEComms.VariableCodes.MAXUSERS:
                                if (opCode == CIEComms.OperatingCodes.RETURN)
                                {
                                    output += thePacketStr.Substring(offsetter, 2);
                                    offsetter += 2;
                                }
                                break;
                            case CIEComms.VariableCodes.USERNAME:
                                output += thePacketStr.Substring(offsetter, 3) + " ";
                                offsetter += 3;
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += thePacketStr.Substring(offsetter);
                                }
                                break;
                            case CIEComms.VariableCodes.USERLEVEL:
                                {
                                    output += thePacketStr.Substring(offsetter, 3) + " ";
                                    offsetter += 3;
                                    if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                    {
                                        BrabeTra.AccessLevels level = (BrabeTra.AccessLevels)Enum.Parse(typeof(BrabeTra.AccessLevels), thePacketStr.Substring(offsetter, 2));
                                        output += level.ToString();
                                    }
                                    break;
                                }
                            case CIEComms.VariableCodes.USERFUNCTIONALITY:
                                output += thePacketStr.Substring(offsetter, 3) + " ";
                                offsetter += 3;
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += thePacketStr.Substring(offsetter, 8);
                                }
                                break;
                            case CIEComms.VariableCodes.ZONEOPERATIONMODE:
                                {
                                    // ZONEOPERATIONMODE uses a 2-digit zone number instead of the
                                    // usual 3-digit address.
                                    address = thePacketStr.Substring(offsetter, 2);
                                    offsetter += 2;
                                    addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                    offsetter++;
                                    output += "Zn:" + DecodeAddress(addrDomain, address) + ", ";
                                    if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                    {
                                        CIEComms.ZoneSounderModeCodes zoneSounderMode = (CIEComms.ZoneSounderModeCodes)Enum.Parse(typeof(CIEComms.ZoneSounderModeCodes), thePacketStr.Substring(offsetter, 1));
                                        offsetter++;
                                        output += "Sndr:" + zoneSounderMode.ToString() + ", ";
                                        CIEComms.ZoneCoincidenceCodes zoneCoincidence = (CIEComms.ZoneCoincidenceCodes)Enum.Parse(typeof(CIEComms.ZoneCoincidenceCodes), thePacketStr.Substring(offsetter, 1));
                                        offsetter++;
                                        output += "Coinc:" + zoneCoincidence.ToString();
                                    }
                                    break;
                                }
                            case CIEComms.VariableCodes.ZONEALLOCATION:
                                {
                                    address = thePacketStr.Substring(offsetter, 3);
                                    offsetter = offsetter + 3;
                                    pointaddr = thePacketStr.Substring(offsetter, 1);
                                    offsetter++;

                                    addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                    offsetter++;
                                    output += DecodeAddress(addrDomain, address) + " Pt" + pointaddr + " ";
                                    if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                    {
                                        int zone;
                                        // A non-numeric zone is skipped without output rather than
                                        // throwing.
                                        if (int.TryParse(thePacketStr.Substring(offsetter,2),out zone)== true)
                                            output += zone.ToString();
                                    }
                                    break;
                                }
                            case CIEComms.VariableCodes.DEVICESTATUS:
                                // Only GET carries an extra 2-digit operation code ahead of the
                                // address.
                                if (opCode == CIEComms.OperatingCodes.GET)
                                {
                                    output += ((CIEComms.OperatingCodes)Enum.Parse(typeof(CIEComms.OperatingCodes), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                                    offsetter += 2;
                                }
                                address = thePacketStr.Substring(offsetter, 3);
                                offsetter += 3;
                                addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                offsetter++;
                                output += DecodeAddress(addrDomain, address) + " ";
                                if ((opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    // A RETURN ends with any number of 2-digit status codes, read
                                    // up to the end of the frame. The trailing ", " is cut off
                                    // after the loop.
                                    while (offsetter < thePacketStr.Length)
                                    {
                                        CIEComms.DeviceStatusTypeCodes deviceStatusTypeCodes = (CIEComms.DeviceStatusTypeCodes)Enum.Parse(typeof(CIEComms.DeviceStatusTypeCodes), thePacketStr.Substring(offsetter, 2));
                                        offsetter += 2;
                                        output += deviceStatusTypeCodes.ToString() + ", ";
                                    }
                                    output = output.Substring(0, output.Length - 2);
                                }
                                break;
                            case CIEComms.VariableCodes.DEVICEDISABLEMENT:
                                {
                                    // GET and RETURN carry a 2-digit operation code first. SET
                                    // does not.
                                    if ((opCode == CIEComms.OperatingCodes.GET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                    {
                                        output += ((CIEComms.OperatingCodes)Enum.Parse(typeof(CIEComms.OperatingCodes), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                                        offsetter += 2;
                                    }
                                    address = thePacketStr.Substring(offsetter, 3);
                                    offsetter += 3;
                                    addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                    offsetter++;
                                    output += DecodeAddress(addrDomain, address) + " ";
                                    if ((opCode == CIEComms.OperatingCodes.RETURN) || (opCode == CIEComms.OperatingCodes.SET))
                                    {
                                        CaldaTia.EnableDisableSettings deviceEnableSetting = (CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1));
                                        offsetter++;
                                        // The 4-digit time is printed with D4, so "0030" stays
                                        // "0030" rather than "30".
                                        int time = (Int16.Parse(thePacketStr.Substring(offsetter, 4)));
                                        offsetter += 4;
                                        output += "Setting:" + deviceEnableSetting.ToString() + ", ";
                                        output += "Time:" + time.ToString("D4");
                                    }
                                    break;
                                }
                            case CIEComms.VariableCodes.POINTDISABLEMENT:
                                {
                                    address = thePacketStr.Substring(offsetter, 3);
                                    offsetter += 3;
                                    pointaddr = thePacketStr.Substring(offsetter, 1);
                                    offsetter++;
                                    addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                    offsetter++;
                                    output += DecodeAddress(addrDomain, address) + " Pt" + pointaddr + " ";
                                    if ((opCode == CIEComms.OperatingCodes.RETURN) || (opCode == CIEComms.OperatingCodes.SET))
                                    {
                                        CaldaTia.EnableDisableSettings deviceEnableSetting = (CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1));
                                        offsetter++;
                                        int time = (Int16.Parse(thePacketStr.Substring(offsetter, 4)));
                                        offsetter += 4;
                                        output += "Setting:" + deviceEnableSetting.ToString() + ", ";
                                        output += "Time:" + time.ToString("D4");
                                    }
                                    break;
                                }
                            case CIEComms.VariableCodes.DEVICEONLINE:
                                {
                                    address = thePacketStr.Substring(offsetter, 3);
                                    offsetter += 3;
                                    addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                    offsetter++;
                                    output += DecodeAddress(addrDomain, address) + " ";
                                    if ((opCode == CIEComms.OperatingCodes.RETURN))
                                    {
                                        CIEComms.StateSetting level1State = (CIEComms.StateSetting)Enum.Parse(typeof(CIEComms.StateSetting), thePacketStr.Substring(offsetter, 1));
                                        offsetter++;
                                        output += "State: " + level1State.ToString() + ", ";
                                        // Signal levels are 3 digits shown as negative dB: "085"
                                        // gives "-85dB". "000" trims to nothing and gives "-dB".
                                        output += "Lev1: -" + Convert.ToInt32(thePacketStr.Substring(offsetter, 3)).ToString("D3").TrimStart(new char[] { '0' }) + "dB, ";
                                        offsetter += 3;
                                        output += "Lev2: -" + Convert.ToInt32(thePacketStr.Substring(offsetter, 3)).ToString("D3").TrimStart(new char[] { '0' }) + "dB";
                                        offsetter += 3;
                                    }
                                    break;
                                }
                            case CIEComms.VariableCodes.DEVICEDAILYMAX:
                                address = thePacketStr.Substring(offsetter, 3);
                                offsetter += 3;
                                addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                offsetter++;
                                output += DecodeAddress(addrDomain, address) + " ";
                                if ((opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += "Lev1: -" + Convert.ToInt32(thePacketStr.Substring(offsetter, 3)).ToString("D3").TrimStart(new char[] { '0' }) + "dB, ";
                                    offsetter += 3;
                                    output += "Lev2: -" + Convert.ToInt32(thePacketStr.Substring(offsetter, 3)).ToString("D3").TrimStart(new char[] { '0' }) + "dB";
                                    offsetter += 3;
                                }
                                break;
                            case CIEComms.VariableCodes.RADIOIDENT:
                                if ((opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += thePacketStr.Substring(offsetter, 6);
                                }
                                break;
                            case CIEComms.VariableCodes.CONFIGUSER:
                                if ((opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += thePacketStr.Substring(offsetter, 3) + " ";
                                    offsetter += 3;
                                    output += ((BrabeTra.AccessLevels)Enum.Parse(typeof(BrabeTra.AccessLevels), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter);
                                }
                                break;
                            case CIEComms.VariableCodes.PANELINFORMATION:
                                if (opCode == CIEComms.OperatingCodes.GET)
                                {
                                    output += thePacketStr.Substring(offsetter, 2) + ".";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + ".";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + ".";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 6);
                                }
                                if ((opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    // The RETURN layout is a 40-character text, a 6-character
                                    // field, three 2-digit enums, a version as xx.xx.xx, a
                                    // 6-character field, then two xx.xx values. That is 72
                                    // characters after the codes.
                                    output += thePacketStr.Substring(offsetter, 40) + " ";
                                    offsetter += 40;
                                    output += thePacketStr.Substring(offsetter, 6) + " ";
                                    offsetter += 6;
                                    output += ((CaldaTia.PanelTypeSettings)Enum.Parse(typeof(CaldaTia.PanelTypeSettings), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                                    offsetter += 2;
                                    output += ((CaldaTia.PanelBrandSettings)Enum.Parse(typeof(CaldaTia.PanelBrandSettings), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                                    offsetter += 2;
                                    output += ((CaldaTia.PanelCompatibilitySettings)Enum.Parse(typeof(CaldaTia.PanelCompatibilitySettings), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + ".";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + ".";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + ".";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 6) + " ";
                                    offsetter += 6;
                                    output += "IntSpt:" + thePacketStr.Substring(offsetter, 2) + ".";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + " ";
                                    offsetter += 2;
                                    output += "ExtSpt:" + thePacketStr.Substring(offsetter, 2) + ".";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + " ";
                                    offsetter += 2;
                                }
                                break;
                            case CIEComms.VariableCodes.ZONEDISABLEMENT:
                                // ZONEDISABLEMENT always carries an embedded 2-digit operation
                                // code. It is followed by a 2-digit zone whose leading zero
                                // Int16.Parse drops ("07" prints as "7").
                                output += ((CIEComms.OperatingCodes)Enum.Parse(typeof(CIEComms.OperatingCodes), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                                offsetter += 2;
                                Int16 zonenumber = Int16.Parse(thePacketStr.Substring(offsetter, 2));
                                offsetter += 2;
                                addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                offsetter++;
                                output += DecodeAddress(addrDomain, zonenumber.ToString()) + " ";
                                if ((opCode == CIEComms.OperatingCodes.RETURN) || (opCode == CIEComms.OperatingCodes.SET))
                                {
                                    output += ((CIEComms.EnableDisableCodes)Enum.Parse(typeof(CIEComms.EnableDisableCodes), thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                                    offsetter++;
                                    // A 4-digit minute count. Leading zeros are dropped, so "0015"
                                    // prints as "15 min".
                                    output += Int16.Parse(thePacketStr.Substring(offsetter, 4)).ToString() + " min";
                                }
                                break;
                            case CIEComms.VariableCodes.RADIOCHANNELS:
                                // A 2-digit signal path followed by five 2-digit channels, printed
                                // exactly as received.
                                output += "Path:" + ((SignalPathCodes)Enum.Parse(typeof(SignalPathCodes), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                                offsetter += 2;
                                output += thePacketStr.Substring(offsetter, 2) + ", ";
                                offsetter += 2;
                                output += thePacketStr.Substring(offsetter, 2) + ", ";
                                offsetter += 2;
                                output += thePacketStr.Substring(offsetter, 2) + ", ";
                                offsetter += 2;
                                output += thePacketStr.Substring(offsetter, 2) + ", ";
                                offsetter += 2;
                                output += thePacketStr.Substring(offsetter, 2);
                                break;
                            case CIEComms.VariableCodes.ENERGYSAVINGMODE:
                                // These single-flag variables read their value for every operation
                                // code, GET included.
                                output += ((CaldaTia.OnOffSetting)Enum.Parse(typeof(CaldaTia.OnOffSetting), thePacketStr.Substring(offsetter, 1))).ToString();
                                break;
                            case CIEComms.VariableCodes.FAULTLATCHING:
                                output += ((CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1))).ToString();
                                break;
                            case CIEComms.VariableCodes.SILENCEBEFORERESET:
                                output += ((CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1))).ToString();
                                break;
                            case CIEComms.VariableCodes.USERBUZZER:
                                output += ((CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                                offsetter++;
                                output += "Vol:" + ((CaldaTia.HighLowType)Enum.Parse(typeof(CaldaTia.HighLowType), thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                                offsetter++;
                                output += "Alarms:" + ((CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1))).ToString() + ", ";
                                offsetter++;
                                output += "Faults:" + ((CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1))).ToString() + ", ";
                                offsetter++;
                                output += "IAlerts:" + ((CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1))).ToString() + ", ";
                                offsetter++;
                                output += "IFaults:" + ((CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1))).ToString();
                                break;
                            case CIEComms.VariableCodes.POLLINGLED:
                                output += "Setting:" + ((CaldaTia.OnOffSetting)Enum.Parse(typeof(CaldaTia.OnOffSetting), thePacketStr.Substring(offsetter, 1))).ToString() + ", ";
                                offsetter++;
                                output += "Fault:" + ((CaldaTia.OnOffSetting)Enum.Parse(typeof(CaldaTia.OnOffSetting), thePacketStr.Substring(offsetter, 1))).ToString();
                                break;
                            case CIEComms.VariableCodes.GLOBALCOINCIDENCE:
                                output += "Setting:" + ((CaldaTia.CoincidenceType)Enum.Parse(typeof(CaldaTia.CoincidenceType), thePacketStr.Substring(offsetter, 1))).ToString();
                                break;
                            case CIEComms.VariableCodes.EVENTDISPLAYTEXT:
                                output += "Setting:" + ((CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1))).ToString();
                                break;
                            case CIEComms.VariableCodes.MAINTENANCEDATE:
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += thePacketStr.Substring(offsetter, 2) + "/";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + "/";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + " ";
                                    offsetter += 2;
                                    output += ((CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1))).ToString();
                                }
                                break;
                            case CIEComms.VariableCodes.MAINTENANCEMESSAGE:
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += thePacketStr.Substring(offsetter);
                                }
                                break;
                            case CIEComms.VariableCodes.TONETYPES:
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += "Fire:" + thePacketStr.Substring(offsetter, 2) + " ";
                                    offsetter += 2;
                                    output += "Info:" + thePacketStr.Substring(offsetter, 2) + " ";
                                    offsetter += 2;
                                    output += "FireAlert:" + thePacketStr.Substring(offsetter, 2) + " ";
                                    offsetter += 2;
                                    output += "InfoAlert:" + thePacketStr.Substring(offsetter, 2);
                                }
                                break;

                            case CIEComms.VariableCodes.FUNCTIONBUTTONS:
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += "F1: " + ((CaldaTia.ButtonType)Enum.Parse(typeof(CaldaTia.ButtonType), thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                                    offsetter++;
                                    output += ((CaldaTia.ButtonFixedFunctionsType)Enum.Parse(typeof(CaldaTia.ButtonFixedFunctionsType), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                                    offsetter += 2;
                                    output += "F2: " + ((CaldaTia.ButtonType)Enum.Parse(typeof(CaldaTia.ButtonType), thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                                    offsetter++;
                                    output += ((CaldaTia.ButtonFixedFunctionsType)Enum.Parse(typeof(CaldaTia.ButtonFixedFunctionsType), thePacketStr.Substring(offsetter, 2))).ToString();
                                }
                                break;
                            case CIEComms.VariableCodes.FIRETONEVOLUME:
                                address = thePacketStr.Substring(offsetter, 3);
                                offsetter += 3;
                                addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                offsetter++;
                                output += DecodeAddress(addrDomain, address) + " ";
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += "Setting:" + ((TalvoMex.CIEComms.ToneVolumeCodes)Enum.Parse(typeof(TalvoMex.CIEComms.ToneVolumeCodes), thePacketStr.Substring(offsetter, 1))).ToString();
                                }
                                break;
                            case CIEComms.VariableCodes.INDIVIDUALDELAYS:
                                address = thePacketStr.Substring(offsetter, 3);
                                offsetter += 3;
                                addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                offsetter++;
                                output += DecodeAddress(addrDomain, address) + " ";
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += "OP1:" + ((TalvoMex.CIEComms.OutputDelayCodes)Enum.Parse(typeof(TalvoMex.CIEComms.OutputDelayCodes), thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                                    offsetter++;
                                    output += "OP2:" + ((TalvoMex.CIEComms.OutputDelayCodes)Enum.Parse(typeof(TalvoMex.CIEComms.OutputDelayCodes), thePacketStr.Substring(offsetter, 1))).ToString();
                                }
                                break;
                            case CIEComms.VariableCodes.STANDALONEMODE:
                                output += ((TalvoMex.CIEComms.OperatingCodes)Enum.Parse(typeof(TalvoMex.CIEComms.OperatingCodes), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                                offsetter += 2;
                                address = thePacketStr.Substring(offsetter, 3);
                                offsetter += 3;
                                addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                offsetter++;
                                output += DecodeAddress(addrDomain, address) + " ";
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += "Tone:" + thePacketStr.Substring(offsetter, 2);
                                }
                                break;
                            case CIEComms.VariableCodes.SILENCEDELAY:
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    // A 3-digit second count. The conversion drops leading zeros,
                                    // so "030" prints as "30secs".
                                    output += "Delay:" + Convert.ToInt16(thePacketStr.Substring(offsetter, 3)).ToString() + "secs";
                                }
                                break;
                            case CIEComms.VariableCodes.RESOUNDMODE:
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += "SameZone:" + ((CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                                    offsetter++;
                                    output += "OtherZones:" + ((CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                                    offsetter++;
                                    output += "SounderDur:" + ((CaldaTia.SounderDurationType)Enum.Parse(typeof(CaldaTia.SounderDurationType), thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                                    offsetter++;
                                    output += "SounderOp:" + ((CaldaTia.SounderOperationType)Enum.Parse(typeof(CaldaTia.SounderOperationType), thePacketStr.Substring(offsetter, 1))).ToString();
                                }
                                break;
                            case CIEComms.VariableCodes.CALLPOINTOVERRIDE:
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += ((CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                                    offsetter++;
                                }
                                break;
                            case CIEComms.VariableCodes.CONFIGSIZE:
                                if (opCode == CIEComms.OperatingCodes.GET)
                                {
                                    output += "Config: " + ((TalvoMex.CIEComms.SystemPartitionCodes)Enum.Parse(typeof(TalvoMex.CIEComms.SystemPartitionCodes), thePacketStr.Substring(offsetter, 2))).ToString();
                                }
                                if (opCode == CIEComms.OperatingCodes.RETURN)
                                {
                                    // A RETURN gives the packet count as everything left in the
                                    // frame.
                                    output += thePacketStr.Substring(offsetter) + " pkts";
                                }
                                break;
                            case CIEComms.VariableCodes.CIENUMBER:
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += thePacketStr.Substring(offsetter, 2);
                                }
                                break;
                            case CIEComms.VariableCodes.ALERTTYPE:
                                address = thePacketStr.Substring(offsetter, 3);
                                offsetter += 3;
                                addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                offsetter++;
                                output += DecodeAddress(addrDomain, address) + " ";
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += ((CaldaTia.AlertTypes)Enum.Parse(typeof(CaldaTia.AlertTypes), thePacketStr.Substring(offsetter, 1))).ToString();
                                }
                                break;
                            case CIEComms.VariableCodes.IOBEHAVIOUR:
                                {
                                    output += ((TalvoMex.CIEComms.OperatingCodes)Enum.Parse(typeof(TalvoMex.CIEComms.OperatingCodes), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                                    offsetter += 2;
                                    address = thePacketStr.Substring(offsetter, 3);
                                    offsetter += 3;
                                    addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                                    offsetter++;
                                    output += DecodeAddress(addrDomain, address) + " ";
                                    if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                    {
                                        // Each output's behaviour is one hex digit of IOSetting
                                        // flags. With the Reset bit set the output is FirstTime,
                                        // otherwise Latching. With the Fault bit set the trigger
                                        // is AnyFault, otherwise AnyFire or AnyAlert depending on
                                        // the domain.
                                        uint input1io = uint.Parse(thePacketStr.Substring(offsetter, 1), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                                        offsetter++;
                                        IOSetting input2io = (IOSetting)uint.Parse(thePacketStr.Substring(offsetter, 1), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                                        offsetter++;

                                        OutputOffType fire1_Out1 = ((input1io & (int)IOSetting.Reset) == (int)IOSetting.Reset) ? CaldaTia.OutputOffType.FirstTime : CaldaTia.OutputOffType.Latching;
                                        OutputOffType fire1_Out2 = ((input2io & IOSetting.Reset) == IOSetting.Reset) ? CaldaTia.OutputOffType.FirstTime : CaldaTia.OutputOffType.Latching;

                                        FireFaultType fire1_In1 = ((input1io & (int)IOSetting.Fault) == (int)IOSetting.Fault) ? CaldaTia.FireFaultType.AnyFault : CaldaTia.FireFaultType.AnyFire;
                                        FireFaultType fire2_In2 = ((input2io & IOSetting.Fault) == IOSetting.Fault) ? CaldaTia.FireFaultType.AnyFault : CaldaTia.FireFaultType.AnyFire;

                                        AlertFaultType alert1_In1 = ((input1io & (int)IOSetting.Fault) == (int)IOSetting.Fault) ? CaldaTia.AlertFaultType.AnyFault : CaldaTia.AlertFaultType.AnyAlert;
                                        AlertFaultType alert2_In2 = ((input2io & IOSetting.Fault) == IOSetting.Fault) ? CaldaTia.AlertFaultType.AnyFault : CaldaTia.AlertFaultType.AnyAlert;

                                        // Only physical fire and info devices print the behaviour.
                                        // Any other domain shows the address alone.
                                        switch (addrDomain)
                                        {
                                            case DomainCodes.PHYSICAL_FIRE_DEVICE:
                                                output += "Out1Off:" + fire1_Out1.ToString() + ", " + fire1_In1.ToString() + "   ";
                                                output += "Out2Off:" + fire1_Out2.ToString() + ", " + fire2_In2.ToString();
                                                break;
                                            case DomainCodes.PHYSICAL_INFO_DEVICE:
                                                output += "Out1Off:" + fire1_Out1.ToString() + ", " + alert1_In1.ToString() + "   ";
                                                output += "Out2Off:" + fire1_Out2.ToString() + ", " + alert2_In2.ToString();
                                                break;
                                        }
                                    }
                                    break;
                                }
                            case CIEComms.VariableCodes.TIMEDATE:
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += thePacketStr.Substring(offsetter, 2) + ":";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + " ";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + "/";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + "/";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + " ";
                                    offsetter += 2;
                                    // After five 2-digit fields comes a 1-digit day of week, then
                                    // a 4-character time zone.
                                    output += ((CaldaTia.DoWSetting)Enum.Parse(typeof(CaldaTia.DoWSetting), thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                                    offsetter++;
                                    output += "Tz:" + thePacketStr.Substring(offsetter, 4);
                                }
                                break;
                            case CIEComms.VariableCodes.DATEFORMAT:
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    output += ((CaldaTia.PanelDateFormatType)Enum.Parse(typeof(CaldaTia.PanelDateFormatType), thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                                    offsetter++;
                                    output += "Remote Update:" + ((CaldaTia.YesNoSetting)Enum.Parse(typeof(CaldaTia.YesNoSetting), thePacketStr.Substring(offsetter, 1))).ToString();
                                }
                                break;
                            case CIEComms.VariableCodes.DAYLIGHTSAVINGS:
                                if ((opCode == CIEComms.OperatingCodes.SET) || (opCode == CIEComms.OperatingCodes.RETURN))
                                {
                                    // A flag, then the start and the end, each given as three
                                    // 2-digit date fields, hh:mm and a 2-digit adjustment. A
                                    // 4-character time zone ends the frame.
                                    output += ((CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1))).ToString() + " From:";
                                    offsetter++;
                                    output += thePacketStr.Substring(offsetter, 2) + "/";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + "/";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + " ";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + ":";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + " ";
                                    offsetter += 2;
                                    output += "Adj:" + thePacketStr.Substring(offsetter, 2) + " to:";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + "/";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + "/";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + " ";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + ":";
                                    offsetter += 2;
                                    output += thePacketStr.Substring(offsetter, 2) + " ";
                                    offsetter += 2;
                                    output += "Adj:" + thePacketStr.Substring(offsetter, 2) + " ";
                                    offsetter += 2;
                                    output += "Tz:" + thePacketStr.Substring(offsetter, 4);
                                }
                                break;
                        }
                        break;
                    }
                case OperatingCodes.ADDDEVICE:
                    {
                        // Fields are a 2-digit device type, a 3-digit address with zeros trimmed,
                        // a 1-digit domain and a 6-character ID.
                        CIEComms.DeviceTypeCodes devType = (CIEComms.DeviceTypeCodes)Enum.Parse(typeof(CIEComms.DeviceTypeCodes), thePacketStr.Substring(offsetter, 2));
                        offsetter += 2;
                        output += devType.ToString() + " ";
                        address = thePacketStr.Substring(offsetter, 3).TrimStart(new char[] { '0' });
                        offsetter += 3;
                        addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        output += DecodeAddress(addrDomain, address) + " ";
                        output += "ID" + thePacketStr.Substring(offsetter, 6) + " ";
                        break;
                    }
            }

            // For short codes extendedVariableCode is still NONE, so nothing in this switch
            // matches.
            switch (extendedVariableCode)
            {
                case ExtendedVariableCodes.EXTENDED_VARIABLES_PRESENT:
                    if (opCode == OperatingCodes.RETURNLONG)
                    {
                        output += thePacketStr.Substring(offsetter, 3);
                    }
                    break;
                case ExtendedVariableCodes.NUMBER_OF_CONFIGURATIONS:
                    if (opCode == OperatingCodes.RETURNLONG)
                    {
                        output += thePacketStr.Substring(offsetter, 2);
                    }
                    break;
                case ExtendedVariableCodes.ACTIVE_CONFIGURATION:
                    if ((opCode == OperatingCodes.RETURNLONG) || (opCode == OperatingCodes.SETLONG))
                    {
                        output += thePacketStr.Substring(offsetter, 2);
                    }
                    break;
                case ExtendedVariableCodes.SELECTED_CONFIGURATION:
                    if ((opCode == OperatingCodes.RETURNLONG) || (opCode == OperatingCodes.SETLONG))
                    {
                        output += thePacketStr.Substring(offsetter, 2);
                    }
                    break;
                case ExtendedVariableCodes.CONFIG_ACTIVATION_PROGRESS:
                    if (opCode == OperatingCodes.RETURNLONG)
                    {
                        // Zeros are trimmed: "050" gives "50%", and "000" gives "%".
                        output += thePacketStr.Substring(offsetter, 3).TrimStart(new char[] { '0' }) + "%";

                    }
                    break;
                case ExtendedVariableCodes.CONFIG_LOGON_PROGRESS:
                    if (opCode == OperatingCodes.RETURNLONG)
                    {
                        output += "ToAdd:" + thePacketStr.Substring(offsetter, 2) + " ";
                        offsetter += 2;
                        output += "Tried:" + thePacketStr.Substring(offsetter, 2) + " ";
                        offsetter += 2;
                        output += "Failed:" + thePacketStr.Substring(offsetter, 2) + " ";
                        offsetter += 2;
                        output += thePacketStr.Substring(offsetter, 3).TrimStart(new char[] { '0' }) + "%";
                    }
                    break;
                case ExtendedVariableCodes.DEVICE_SKU:
                    address = thePacketStr.Substring(offsetter, 3);
                    offsetter += 3;
                    pointaddr = thePacketStr.Substring(offsetter, 1);
                    offsetter++;
                    addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                    offsetter++;
                    output += DecodeAddress(addrDomain, address) + " Pt" + pointaddr + " ";
                    if ((opCode == CIEComms.OperatingCodes.SETLONG))
                    {
                        // SETLONG carries an 18-character SKU. Other operation codes show the
                        // address only.
                        output += thePacketStr.Substring(offsetter, 18) + " ";
                    }
                    break;
                case ExtendedVariableCodes.EXTENDED_DEVICEDISABLEMENT:
                    address = thePacketStr.Substring(offsetter, 3);
                    offsetter += 3;
                    addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                    offsetter++;
                    output += DecodeAddress(addrDomain, address) + " ";
                    if ((opCode == CIEComms.OperatingCodes.RETURNLONG))
                    {
                        // The RETURNLONG payload is a device setting, four zone settings, a
                        // 4-digit time, four point settings and four 4-digit times. That is 29
                        // characters.
                        CaldaTia.EnableDisableSettings deviceEnableSetting = (CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        CaldaTia.EnableDisableSettings deviceEnableSetting1 = (CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        CaldaTia.EnableDisableSettings deviceEnableSetting2 = (CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        CaldaTia.EnableDisableSettings deviceEnableSetting3 = (CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        CaldaTia.EnableDisableSettings deviceEnableSetting4 = (CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        int time = int.Parse(thePacketStr.Substring(offsetter, 4));
                        offsetter += 4;

                        CaldaTia.EnableDisableSettings devicePointEnableSetting = (CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        CaldaTia.EnableDisableSettings devicePointEnableSetting1 = (CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        CaldaTia.EnableDisableSettings devicePointEnableSetting2 = (CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        CaldaTia.EnableDisableSettings devicePointEnableSetting3 = (CaldaTia.EnableDisableSettings)Enum.Parse(typeof(CaldaTia.EnableDisableSettings), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        int time1 = int.Parse(thePacketStr.Substring(offsetter, 4));
                        offsetter += 4;
                        int time2 = int.Parse(thePacketStr.Substring(offsetter, 4));
                        offsetter += 4;
                        int time3 = int.Parse(thePacketStr.Substring(offsetter, 4));
                        offsetter += 4;
                        int time4 = int.Parse(thePacketStr.Substring(offsetter, 4));

                        // Each setting is shown as the first three letters of its name. A value
                        // whose name is shorter than three characters, or an undefined value
                        // printed as one or two digits, throws here.
                        output += "Set:" + deviceEnableSetting.ToString().Substring(0, 3) + ", ";
                        output += "Pz0:" + deviceEnableSetting1.ToString().Substring(0, 3) + ", ";
                        output += "Pz1:" + deviceEnableSetting2.ToString().Substring(0, 3) + ", ";
                        output += "Pz2:" + deviceEnableSetting3.ToString().Substring(0, 3) + ", ";
                        output += "Pz3:" + deviceEnableSetting4.ToString().Substring(0, 3) + ", ";
                        output += "Tim:" + time.ToString("D4") + ", ";
                        output += "Pt0:" + devicePointEnableSetting.ToString().Substring(0, 3) + ", ";
                        output += "Pt1:" + devicePointEnableSetting1.ToString().Substring(0, 3) + ", ";
                        output += "Pt2:" + devicePointEnableSetting2.ToString().Substring(0, 3) + ", ";
                        output += "Pt3:" + devicePointEnableSetting3.ToString().Substring(0, 3) + ", ";
                        output += "Tp0:" + time1.ToString("D4") + ", ";
                        output += "Tp1:" + time2.ToString("D4") + ", ";
                        output += "Tp2:" + time3.ToString("D4") + ", ";
                        output += "Tp3:" + time4.ToString("D4");
                    }
                    break;
                case ExtendedVariableCodes.EXTENDEDDELAYEDOUTPUTS:
                    if (opCode == OperatingCodes.SETLONG || opCode == OperatingCodes.RETURNLONG)
                    {
                        CaldaTia.YesNoSetting fireactivator = (CaldaTia.YesNoSetting)Enum.Parse(typeof(CaldaTia.YesNoSetting), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        CaldaTia.YesNoSetting sounderActivator = (CaldaTia.YesNoSetting)Enum.Parse(typeof(CaldaTia.YesNoSetting), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        CaldaTia.YesNoSetting FaultActivator = (CaldaTia.YesNoSetting)Enum.Parse(typeof(CaldaTia.YesNoSetting), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        CaldaTia.YesNoSetting SilenceActivator = (CaldaTia.YesNoSetting)Enum.Parse(typeof(CaldaTia.YesNoSetting), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        // Delays arrive as 2-digit step counts: fire and fault in 10-second steps,
                        // silence in 5-second steps. "06" gives 60s, or 30s for silence.
                        int FireDelay = int.Parse(thePacketStr.Substring(offsetter, 2));
                        offsetter += 2;
                        int FaultDelay = int.Parse(thePacketStr.Substring(offsetter, 2));
                        offsetter += 2;
                        int SilenceDelay = int.Parse(thePacketStr.Substring(offsetter, 2));
                        offsetter += 2;
                        int FireDelay2 = int.Parse(thePacketStr.Substring(offsetter, 2));
                        offsetter += 2;

                        output += "Fire:" + fireactivator.ToString() + ", ";
                        output += "Sndr:" + sounderActivator.ToString() + ", ";
                        output += "Flt:" + FaultActivator.ToString() + ", ";
                        output += "Slnc:" + SilenceActivator.ToString() + ", ";
                        output += "FireDly:" + (FireDelay * 10).ToString() + "s, ";
                        output += "FltDly:" + (FaultDelay * 10).ToString() + "s, ";
                        output += "SilDly:" + (SilenceDelay * 5).ToString() + "s, ";
                        output += "FireDly2:" + (FireDelay2 * 10).ToString() + "s";
                    }
                    break;
                case ExtendedVariableCodes.EXTENDED_IOBEHAVIOUR:
                    {
                        output += ((TalvoMex.CIEComms.OperatingCodes)Enum.Parse(typeof(TalvoMex.CIEComms.OperatingCodes), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                        offsetter += 2;
                        address = thePacketStr.Substring(offsetter, 3);
                        offsetter += 3;
                        addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                        offsetter++;
                        output += DecodeAddress(addrDomain, address) + " ";
                        if ((opCode == CIEComms.OperatingCodes.SETLONG) || (opCode == CIEComms.OperatingCodes.RETURNLONG))
                        {
                            IOSetting input1io = (IOSetting)uint.Parse(thePacketStr.Substring(offsetter, 1), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                            offsetter++;
                            IOSetting input2io = (IOSetting)uint.Parse(thePacketStr.Substring(offsetter, 1), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                            offsetter++;
                            OutputOffType fire1_Out1 = ((input1io & IOSetting.Reset) == IOSetting.Reset) ? OutputOffType.FirstTime : OutputOffType.Latching;
                            OutputOffType fire1_Out2 = ((input2io & IOSetting.Reset) == IOSetting.Reset) ? OutputOffType.FirstTime : OutputOffType.Latching;

                            FireFaultType fire1_In1 = FireFaultType.AnyFire;
                            FireFaultType fire2_In2 = FireFaultType.AnyFire;
                            // IOSetting.Detector serves as the mask over the input-type bits. The
                            // four values the mask can yield select the trigger, and any other
                            // value keeps AnyFire.
                            switch (input1io & IOSetting.Detector)
                            {
                                case IOSetting.Silence: fire1_In1 = FireFaultType.AnyFire; break;
                                case IOSetting.Fault: fire1_In1 = FireFaultType.AnyFault; break;
                                case IOSetting.MCP: fire1_In1 = FireFaultType.AnyCallPoint; break;
                                case IOSetting.Detector: fire1_In1 = FireFaultType.AnyDetector; break;
                            }
                            switch (input2io & IOSetting.Detector)
                            {
                                case IOSetting.Silence: fire2_In2 = FireFaultType.AnyFire; break;
                                case IOSetting.Fault: fire2_In2 = FireFaultType.AnyFault; break;
                                case IOSetting.MCP: fire2_In2 = FireFaultType.AnyCallPoint; break;
                                case IOSetting.Detector: fire2_In2 = FireFaultType.AnyDetector; break;
                            }

                            AlertFaultType alert1_In1 = AlertFaultType.AnyAlert;
                            AlertFaultType alert2_In2 = AlertFaultType.AnyAlert;
                            // Info devices only tell Fault apart. Every other pattern stays
                            // AnyAlert.
                            switch (input1io & IOSetting.Detector)
                            {
                                case IOSetting.Silence: alert1_In1 = AlertFaultType.AnyAlert; break;
                                case IOSetting.Fault: alert1_In1 = AlertFaultType.AnyFault; break;
                            }
                            switch (input2io & IOSetting.Detector)
                            {
                                case IOSetting.Silence: alert2_In2 = AlertFaultType.AnyAlert; break;
                                case IOSetting.Fault: alert2_In2 = AlertFaultType.AnyFault; break;
                            }
                            switch (addrDomain)
                            {
                                case DomainCodes.PHYSICAL_FIRE_DEVICE:
                                    output += "Out1:" + fire1_Out1.ToString() + ", " + fire1_In1.ToString() + "   ";
                                    output += "Out2:" + fire1_Out2.ToString() + ", " + fire2_In2.ToString();
                                    break;
                                case DomainCodes.PHYSICAL_INFO_DEVICE:
                                    output += "Out1Off:" + fire1_Out1.ToString() + ", " + alert1_In1.ToString() + "   ";
                                    output += "Out2Off:" + fire1_Out2.ToString() + ", " + alert2_In2.ToString();
                                    break;
                            }
                        }
                        break;
                    }
                case ExtendedVariableCodes.EXTENDED_ALERTTYPE:
                    address = thePacketStr.Substring(offsetter, 3);
                    offsetter += 3;
                    addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                    offsetter++;
                    output += DecodeAddress(addrDomain, address) + " ";
                    if ((opCode == CIEComms.OperatingCodes.RETURNLONG) || (opCode == CIEComms.OperatingCodes.SETLONG))
                    {
                        output += ((CIEComms.AlertTypeCodes1)Enum.Parse(typeof(CIEComms.AlertTypeCodes1), thePacketStr.Substring(offsetter, 1))).ToString() + " ";
                        offsetter++;
                        // The sounder time is two hex digits: "1E" is 30 mins.
                        int soundermins = int.Parse(thePacketStr.Substring(offsetter,2),System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                        offsetter += 2;
                        output += "Time: " + soundermins.ToString() + " mins";
                    }
                    break;
                case ExtendedVariableCodes.TIMER_CONTROL:
                    output += "Timer:" + thePacketStr.Substring(offsetter, 2) + " ";
                    offsetter += 2;
                    if (opCode == OperatingCodes.RETURNLONG || opCode == OperatingCodes.SETLONG)
                    {
                        output += "DoW:" + thePacketStr.Substring(offsetter, 2) + " ";
                        offsetter += 2;
                        output += "Hr:" + thePacketStr.Substring(offsetter, 2) + " ";
                        offsetter += 2;
                        output += "Mn:" + thePacketStr.Substring(offsetter, 2) + " ";
                        offsetter += 2;
                        // The function is two hex digits cast to TimerFunctions. An undefined
                        // value prints as its number.
                        int whichone = int.Parse(thePacketStr.Substring(offsetter, 2), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);

                        output += "Func:" + ((TimerFunctions)whichone).ToString();
                    }
                    break;
                case ExtendedVariableCodes.HWCOMMSMODULESETTINGS:
                    if (opCode == OperatingCodes.RETURNLONG || opCode == OperatingCodes.SETLONG)
                    {
                        // Twelve 1-digit flags printed raw, with a 2-digit acknowledge timeout
                        // after the eighth flag.
                        output += "Present:" + thePacketStr.Substring(offsetter, 1) + " ";
                        offsetter++;
                        output += "FireOut:" + thePacketStr.Substring(offsetter, 1) + " ";
                        offsetter++;
                        output += "FireFlt:" + thePacketStr.Substring(offsetter, 1) + " ";
                        offsetter++;
                        output += "FireFltEol:" + thePacketStr.Substring(offsetter, 1) + " ";
                        offsetter++;
                        output += "FireFltInv:" + thePacketStr.Substring(offsetter, 1) + " ";
                        offsetter++;
                        output += "Ack:" + thePacketStr.Substring(offsetter, 1) + " ";
                        offsetter++;
                        output += "AckEol:" + thePacketStr.Substring(offsetter, 1) + " ";
                        offsetter++;
                        output += "AckInv:" + thePacketStr.Substring(offsetter, 1) + " ";
                        offsetter++;
                        output += "AckTout:" + thePacketStr.Substring(offsetter, 2) + " ";
                        offsetter += 2;
                        output += "FltOut:" + thePacketStr.Substring(offsetter, 1) + " ";
                        offsetter++;
                        output += "FltFlt:" + thePacketStr.Substring(offsetter, 1) + " ";
                        offsetter++;
                        output += "FltFltEol:" + thePacketStr.Substring(offsetter, 1) + " ";
                        offsetter++;
                        output += "FltFltInv:" + thePacketStr.Substring(offsetter, 1);
                    }
                    break;
                case ExtendedVariableCodes.INPUT_BEHAVIOUR_SETTINGS:
                    output += ((TalvoMex.CIEComms.OperatingCodes)Enum.Parse(typeof(TalvoMex.CIEComms.OperatingCodes), thePacketStr.Substring(offsetter, 2))).ToString() + " ";
                    offsetter += 2;
                    address = thePacketStr.Substring(offsetter, 3);
                    offsetter += 3;
                    addrDomain = (CIEComms.DomainCodes)Enum.Parse(typeof(CIEComms.DomainCodes), thePacketStr.Substring(offsetter, 1));
                    offsetter++;
                    output += DecodeAddress(addrDomain, address) + " ";
                    if ((opCode == CIEComms.OperatingCodes.RETURNLONG) || (opCode == CIEComms.OperatingCodes.SETLONG))
                    {
                        // IP1 and IP2 are each a 2-digit InputBehaviour code.
                        output += "IP1:" + ((InputBehaviour)Enum.Parse(typeof(InputBehaviour), thePacketStr.Substring(offsetter, 2))).ToString() + ", ";
                        offsetter += 2;
                        output += "IP2:" + ((InputBehaviour)Enum.Parse(typeof(InputBehaviour), thePacketStr.Substring(offsetter, 2))).ToString() + ", ";
                        offsetter += 2;
                    }
                    break;
                case ExtendedVariableCodes.ARC_OPTIONAL_SETTINGS:
                    if (opCode == OperatingCodes.RETURNLONG || opCode == OperatingCodes.SETLONG)
                    {
                        output += "Event Reporting:" + ((CaldaTia.ARCSettings)Enum.Parse(typeof(CaldaTia.ARCSettings), thePacketStr.Substring(offsetter, 1))).ToString();
                    }
                    break;
                // DEVICE_VERSION prints only the operation and variable codes.
                case ExtendedVariableCodes.DEVICE_VERSION:
                    {
                        break;
                    }
            }
            return output;
        }

        /// <summary>
        /// Formats an address as a two-letter domain prefix plus the number without leading zeros.
        /// For example, PHYSICAL_FIRE_DEVICE with "007" gives "FD7". An empty or non-numeric
        /// address, or a domain not listed here, gives "".
        /// </summary>
        private static string DecodeAddress(CIEComms.DomainCodes Dom, string address)
        {
            string output = "";
            int iaddr;
            if (int.TryParse(address, out iaddr))
            {
                string straddr = iaddr.ToString();
                try
                {
                    switch (Dom)
                    {
                        case CIEComms.DomainCodes.CIE:
                            output += "CI" + straddr;
                            break;
                        case CIEComms.DomainCodes.RANGE_EXTENDER:
                            output += "RE" + straddr;
                            break;
                        case CIEComms.DomainCodes.PHYSICAL_FIRE_DEVICE:
                            output += "FD" + straddr;
                            break;
                        case CIEComms.DomainCodes.PHYSICAL_INFO_DEVICE:
                            output += "ID" + straddr;
                            break;
                        case CIEComms.DomainCodes.FIRE_ZONE:
                            output += "FZ" + straddr;
                            break;
                        case CIEComms.DomainCodes.INFO_ZONE:
                            output += "IZ" + straddr;
                            break;
                        case CIEComms.DomainCodes.VIRTUAL_FIRE_DEVICE:
                            output += "VF" + straddr;
                            break;
                        case CIEComms.DomainCodes.VIRTUAL_INFO_DEVICE:
                            output += "VI" + straddr;
                            break;
                        case CIEComms.DomainCodes.FIRE_GROUP:
                            output += "FG" + straddr;
                            break;
                        case CIEComms.DomainCodes.INFORMATION_GROUP:
                            output += "IG" + straddr;
                            break;
                        case CIEComms.DomainCodes.THIRD_PARTY_IO_DEVICE:
                            output += "IO" + straddr;
                            break;
                    }
                }
                catch (Exception)
                {

                }
            }
            return output;
        }
        /// <summary>
        /// Packs bytes into six-bit characters, least significant bits first. The alphabet ends in
        /// '$' and '%', and no '=' padding is added. The loop stops once 64 bytes (the alphabet
        /// length) have been read, so it always returns 85 characters, and an array shorter than 64
        /// bytes throws IndexOutOfRangeException.
        /// </summary>
        public static string ToBase64(byte[] InputData)
        {
            char[] abinary = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789$%".ToCharArray();
            string output = "";
            int padding = abinary.Length;
            int encodeInput = 0;
            byte bitsInEncodeInput = 0;
            uint counter = 0;
            for (counter = 0; counter < padding; )
            {
                // bitsInEncodeInput tracks the bits left over after each character: 2, then 4,
                // then 6. With 6 left over, the next pass emits them without reading a byte, so
                // every 3 bytes give 4 characters. Example: a first byte of 65 gives 65 & 63 = 1,
                // which is 'B'.
                if (bitsInEncodeInput < 6)
                {
                    encodeInput |= InputData[counter++] << bitsInEncodeInput;
                    bitsInEncodeInput += 2;
                }
                else
                {
                    bitsInEncodeInput = 0;
                }
                output += abinary[encodeInput & (64 - 1)].ToString();
                encodeInput >>= 6;
            }
            return output;
        }

        /// <summary>
        /// Returns a copy of BaseImage with AdditionalImage alpha-blended onto it at (XOffset,
        /// YOffset). BaseImage itself is not changed. There is no clipping, so the overlay must lie
        /// wholly inside the base or the indexing runs past the data array.
        /// </summary>
        public static System.Drawing.Bitmap MergeBitmaps(System.Drawing.Bitmap BaseImage, System.Drawing.Bitmap AdditionalImage, int XOffset, int YOffset)
        {
            System.Drawing.Bitmap outputImage = new Bitmap(BaseImage);
            System.Drawing.Imaging.BitmapData bitmapDataBase = null;
            System.Drawing.Imaging.BitmapData bitmapDataAdditional = null;
            byte[] data = null;
            byte[] additionalData = null;

            bitmapDataBase = outputImage.LockBits(new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), outputImage.Size), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            bitmapDataAdditional = AdditionalImage.LockBits(new System.Drawing.Rectangle(new System.Drawing.Point(0, 0), AdditionalImage.Size),
                                                    System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            data = new byte[bitmapDataBase.Stride * bitmapDataBase.Height];
            additionalData = new byte[bitmapDataAdditional.Stride * bitmapDataAdditional.Height];

            System.Runtime.InteropServices.Marshal.Copy(bitmapDataBase.Scan0, data, 0, bitmapDataBase.Stride * bitmapDataBase.Height);
            System.Runtime.InteropServices.Marshal.Copy(bitmapDataAdditional.Scan0, additionalData, 0, bitmapDataAdditional.Stride * bitmapDataAdditional.Height);

            // Both images are locked as 32bpp ARGB, so each pixel is 4 bytes stored in B, G, R, A
            // order. yPointer starts at the byte for the overlay's top-left pixel.
            int yPointer = YOffset * bitmapDataBase.Stride + XOffset * 4;
            int xPointer;
            int xPointer2 = 0;
            for (int j = 0; j < bitmapDataAdditional.Height; j++)
            {
                xPointer = yPointer;
                for (int i = 0; i < bitmapDataAdditional.Width; i++)
                {
                    // Each channel becomes base + (overlay - base) × alpha / 255, in int
                    // arithmetic with truncation. Base 100, overlay 200 and alpha 128 give 150.
                    // Base 200, overlay 100 and alpha 128 also give 150, since -12800 / 255 = -50.
                    // The base alpha byte is left unchanged.
                    data[xPointer + 0] = (byte)(data[xPointer + 0] + ((additionalData[xPointer2 + 0] - data[xPointer + 0]) * additionalData[xPointer2 + 3] / 255));
                    data[xPointer + 1] = (byte)(data[xPointer + 1] + ((additionalData[xPointer2 + 1] - data[xPointer + 1]) * additionalData[xPointer2 + 3] / 255));
                    data[xPointer + 2] = (byte)(data[xPointer + 2] + ((additionalData[xPointer2 + 2] - data[xPointer + 2]) * additionalData[xPointer2 + 3] / 255));
                    
                    xPointer += 4;
                    // xPointer2 is not re-aligned per row, because a 32bpp row is exactly Width ×
                    // 4 bytes with no padding.
                    xPointer2 += 4;
                }

                // Base rows advance by Stride, since the overlay only covers part of each base
                // row.
                yPointer += bitmapDataBase.Stride;
            }

           

            // The blended bytes are copied back before UnlockBits, because Scan0 is no longer
            // valid once the bitmap is unlocked.
            System.Runtime.InteropServices.Marshal.Copy(data, 0, bitmapDataBase.Scan0, data.Length);

            AdditionalImage.UnlockBits(bitmapDataAdditional);
            outputImage.UnlockBits(bitmapDataBase);

            return outputImage;
        }

        /// <summary>
        /// Copies the TheSize rectangle at TheLocation in InputImage to (0, 0) of a new bitmap. Any
        /// part of the rectangle outside the source stays transparent. The caller owns the returned
        /// bitmap.
        /// </summary>
        public static System.Drawing.Bitmap GetBitmapFromSection(System.Drawing.Bitmap InputImage, System.Drawing.Point TheLocation, System.Drawing.Size TheSize)
        {
            System.Drawing.Bitmap outputBitmap = new System.Drawing.Bitmap(TheSize.Width, TheSize.Height);
            System.Drawing.Graphics graph = System.Drawing.Graphics.FromImage(outputBitmap);
            System.Drawing.Rectangle sec = new System.Drawing.Rectangle(TheLocation, TheSize);
            graph.DrawImage(InputImage, 0, 0, sec, System.Drawing.GraphicsUnit.Pixel);
            graph.Dispose();
            return outputBitmap;
        }

        //Expected screen size is 2560 x 1600
        private static int ActualScreenWidth;
        private static int ActualScreenHeight;
        private const int ScreenExpectedWidth = 2560;
        private const int ScreenExpectedHeight = 1600;

        /// <summary>
        /// Used for resizing, returns the distance from the top left corner for which a point should be to maintain the same relative distance from
        /// the top left, against proportional elements at different resolutions
        /// </summary>
        public static System.Drawing.Point CalculateNewLocation(System.Drawing.Point InPoint)
        {
            int outX;
            int outY;

            // Both axes are scaled by the smaller ratio, so the 2560×1600 layout fits the screen
            // without distortion. At 1920×1080 the ratios are 0.75 and 0.675, so 0.675 is used and
            // (1000, 800) becomes (675, 540). Results are truncated, not rounded.
            double ratioX = ActualScreenWidth / (double)ScreenExpectedWidth;
            double ratioY = ActualScreenHeight / (double)ScreenExpectedHeight;

            if (ratioX < ratioY)
            {
                outX = (int)(InPoint.X * ratioX);
                outY = (int)(InPoint.Y * ratioX);
            }
            else
            {
                outX = (int)(InPoint.X * ratioY);
                outY = (int)(InPoint.Y * ratioY);
            }

            return new System.Drawing.Point(outX, outY);
        }

        public static System.Drawing.Point CalculateNewLocation(int X, int Y)
        {
            return CalculateNewLocation(new System.Drawing.Point(X, Y));
        }

        /// <summary>
        /// Returns a new point with the co-ordinates <paramref name="X"/>,<paramref name="Y"/>, relative to the co-ordinates of <paramref name="LocationRelativeTo"/>
        /// </summary>
        public static System.Drawing.Point CalculateNewLocation(int X, int Y, System.Drawing.Point LocationRelativeTo)
        {
            return CalculateNewLocation(new System.Drawing.Point(X, Y), LocationRelativeTo);
        }

        /// <summary>
        /// Returns a new point with the co-ordinates <paramref name="Location"/>, relative to the co-ordinates of <paramref name="LocationRelativeTo"/>
        /// </summary>
        public static System.Drawing.Point CalculateNewLocation(System.Drawing.Point Location, System.Drawing.Point LocationRelativeTo)
        {
            // Only Location is scaled. LocationRelativeTo is subtracted as given, so it must
            // already be in scaled screen coordinates.
            System.Drawing.Point newLocation = CalculateNewLocation(Location);
            int outX = newLocation.X - LocationRelativeTo.X;
            int outY = newLocation.Y - LocationRelativeTo.Y;
            return new System.Drawing.Point(outX, outY);
        }

        /// <summary>
        /// Used for resizing, returns a <see cref="System.Windows.Size"/> to represent the controls size correlation with the screens size
        /// </summary>
        public static System.Windows.Size CalculateNewSize(System.Drawing.Size InSize)
        {
            int outWidth;
            int outHeight;

            double ratioWidth = ActualScreenWidth / (double)ScreenExpectedWidth;
            double ratioHeight = ActualScreenHeight / (double)ScreenExpectedHeight;

            // Same rule as CalculateNewLocation. Width and height are truncated to whole pixels
            // before being put into the WPF Size.
            if (ratioWidth < ratioHeight)
            {
                outWidth = (int)(InSize.Width * ratioWidth);
                outHeight = (int)(InSize.Height * ratioWidth);
            }
            else
            {
                outWidth = (int)(InSize.Width * ratioHeight);
                outHeight = (int)(InSize.Height * ratioHeight);
            }

            return new System.Windows.Size(outWidth, outHeight);
        }

        public static System.Windows.Size CalculateNewSize(int Width, int Height)
        {
            return CalculateNewSize(new System.Drawing.Size(Width, Height));
        }

        /// <summary>
        /// Must run before any CalculateNew* call. Until then both actual dimensions are 0, and
        /// every scaled point and size comes out as 0.
        /// </summary>
        public static void SetActualScreenSize(System.Drawing.Size TheSize)
        {
            ActualScreenWidth = TheSize.Width;
            ActualScreenHeight = TheSize.Height;
        }

        /// <summary>
        /// Select the colour assigned to the parent of the given device, if the device is an ID
        /// </summary>
        public static System.Drawing.Color GetParentColour(TELLERABasicDevice Device)
        {
            System.Drawing.Color retVal;
            int parentAddress;

            // A parent-type device is coloured by its own address, any other device by its
            // parent's address. A CIE counts as address 0 and so falls through to red. The type
            // test is exact, so a subclass of CIE would be coloured by its address. A device that
            // is not a parent type must have a parent device.
            if (Device.IsAParentDeviceType)
            {
                if (Device.GetType() == typeof(CIE)) parentAddress = 0;
                else parentAddress = Device.GetAddress();
            }
            else
            {
                if (Device.GetParentDevice().GetType() == typeof(CIE)) parentAddress = 0;
                else parentAddress = Device.GetParentDevice().GetAddress();
            }

            // Parent addresses 1 to 4 have fixed colours, and every other address, the CIE
            // included, gets red. GetParentBrush holds the same table, and the two must stay in
            // step.
            switch (parentAddress)
            {
                case 1: retVal = System.Drawing.Color.Green; break;
                case 2: retVal = System.Drawing.Color.Blue; break;
                case 3: retVal = System.Drawing.Color.Orange; break;
                case 4: retVal = System.Drawing.Color.LightSkyBlue; break;
                default: retVal = System.Drawing.Color.Red; break;
            }

            return retVal;
        }

        /// <summary>
        /// Select the (WPF) brush colour assigned to the parent of the given device, if the device is an ID
        /// </summary>
        public static System.Windows.Media.Brush GetParentBrush(TELLERABasicDevice Device)
        {
            System.Windows.Media.Brush retVal;
            int parentAddress;

            if (Device.IsAParentDeviceType)
            {
                if (Device.GetType() == typeof(CIE)) parentAddress = 0;
                else parentAddress = Device.GetAddress();
            }
            else
            {
                if (Device.GetParentDevice().GetType() == typeof(CIE)) parentAddress = 0;
                else parentAddress = Device.GetParentDevice().GetAddress();
            }

            // Same address-to-colour table as GetParentColour.
            switch (parentAddress)
            {
                case 1: retVal = System.Windows.Media.Brushes.Green; break;
                case 2: retVal = System.Windows.Media.Brushes.Blue; break;
                case 3: retVal = System.Windows.Media.Brushes.Orange; break;
                case 4: retVal = System.Windows.Media.Brushes.LightSkyBlue; break;
                default: retVal = System.Windows.Media.Brushes.Red; break;
            }
            return retVal;
        }

        /// <summary>
        /// Select the colour assigned to the parent of the given device in uint form, if the device is an ID
        /// </summary>
        public static uint GetParentColourUint(TELLERABasicDevice Device)
        {
            System.Drawing.Color tempColor = GetParentColour(Device);
            // Packs the colour as 0x00RRGGBB with the alpha dropped. Orange (255, 165, 0) gives
            // 0xFFA500.
            return ((uint)tempColor.R << 16) | ((uint)tempColor.G << 8) | (uint)tempColor.B;
        }

        /// <summary>
        /// Selects the appropriate colour for a device, if it is NOT an ID, should only be called for fire devices and zones
        /// </summary>
        public static System.Drawing.Color GetDeviceTypeColour(TELLERABasicDevice Device)
        {
            System.Drawing.Color retVal = System.Drawing.Color.Black;

            // CIE and RangeExtender share the same green. Other devices are coloured by
            // FireInfoType, and any device that is neither Fire nor Info stays black.
            if (Device.GetType() == typeof(CIE))
            {
                retVal = System.Drawing.Color.FromArgb(255, 70, 181, 76);
            }
            else if (Device.GetType() == typeof(RangeExtender))
            {
                retVal = System.Drawing.Color.FromArgb(255, 70, 181, 76);
            }
            else if (Device.FireInfoType.Value == FireInfoType.Fire)
            {
                retVal = System.Drawing.Color.FromArgb(255, 214, 73, 80);
            }
            else if (Device.FireInfoType.Value == FireInfoType.Info)
            {
                retVal = System.Drawing.Color.FromArgb(255, 79, 149, 225);
            }

            return retVal;
        }

        /// <summary>
        /// Select the (uint form) colour assigned to the device type of the given device, if the device is NOT an ID
        /// </summary>
        public static uint GetDeviceTypeColourUint(TELLERABasicDevice Device)
        {
            System.Drawing.Color tempColor = GetDeviceTypeColour(Device);
            // Same packing as GetParentColourUint: (214, 73, 80) gives 0xD64950.
            return ((uint)tempColor.R << 16) | ((uint)tempColor.G << 8) | (uint)tempColor.B;
        }

        /// <summary>
        /// Determine the appropriate WPF colour for the background on hexedit controls
        /// </summary>
        public static System.Windows.Media.Color TextEditColour()
        {
            // Opaque light grey, 234 on every channel.
            return new System.Windows.Media.Color()
            {
                A = (byte)255,
                R = (byte)(234),
                G = (byte)(234),
                B = (byte)(234),
            };
        }

        public static DateTime GetBuildTimestamp()
        {
            // GetCallingAssembly means the timestamp belongs to whichever assembly calls this
            // method, not necessarily the one holding Helpers.
            string filePath = System.Reflection.Assembly.GetCallingAssembly().Location;
            if ("".Equals(filePath))
                filePath = System.Reflection.Assembly.GetCallingAssembly().Location;

            // Offset 60 of a PE file holds the position of its PE header, and the header's
            // TimeDateStamp sits 8 bytes after that position. Both must fall within the 2048 bytes
            // read below.
            const int c_PeHeaderOffset = 60;
            const int c_LinkerTimestampOffset = 8;

            byte[] b = new byte[2048];
            Stream s = null;

            try
            {
                s = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                s.Read(b, 0, 2048);
            }
            finally
            {
                if (s != null)
                    s.Close();
            }

            int i = BitConverter.ToInt32(b, c_PeHeaderOffset);
            int secondsSince1970 = BitConverter.ToInt32(b, i + c_LinkerTimestampOffset);
            // The stamp is seconds since 1970 in UTC. Only the whole-hour part of the local UTC
            // offset is added.
            var dt = new DateTime(1970, 1, 1, 0, 0, 0);
            dt = dt.AddSeconds(secondsSince1970);

            dt = dt.AddHours(TimeZone.CurrentTimeZone.GetUtcOffset(dt).Hours);

            DateTime fileDateTime = File.GetLastWriteTime(filePath);

            //From 2038 the linker timestamp overflows, so fall back to the file's write time
            if (DateTime.Now.Year >= 2038)
            {
                if (dt.Year != fileDateTime.Year)
                {
                    return fileDateTime;
                }
            }
            return dt;
        }

        /// <summary>
        /// GetExecutingAssembly gives the version of the assembly holding Helpers, unlike
        /// GetBuildTimestamp, which uses the calling assembly.
        /// </summary>
        public static string GetRunningVersion()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Walks the tree depth-first. Each match is yielded before its own descendants, and the
        /// search continues inside matches. The walk is lazy and happens as the caller enumerates.
        /// A null root yields nothing.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<T> FindVisualChildren<T>(System.Windows.DependencyObject depObj)  where T : System.Windows.DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    System.Windows.DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        #region Error Logging

        /// <summary>
        /// Appends a timestamped entry to ErrorLog.txt in the application folder, with a blank line
        /// ending each entry. Any failure while writing is ignored, so logging never throws to the
        /// caller.
        /// </summary>
        public static void WriteErrorLog(this Exception e, string Message = "")
        {
            try
            {
                TextWriter tw = (System.IO.File.AppendText(AppDomain.CurrentDomain.BaseDirectory + "ErrorLog.txt"));

                tw.WriteLine(DateTime.Now.ToString());
                tw.WriteLine(e.ToString());
                // The message goes after a blank line, so it stands apart from the exception text.
                if (Message != "") tw.WriteLine("\n" + Message);
                tw.WriteLine();
                tw.Flush();
                tw.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Same file and entry format as the Exception overload, for callers that only have text.
        /// </summary>
        public static void WriteErrorLog(string exception)
        {
            try
            {
                TextWriter tw = (System.IO.File.AppendText(AppDomain.CurrentDomain.BaseDirectory + "ErrorLog.txt"));

                tw.WriteLine(DateTime.Now.ToString());
                tw.WriteLine(exception);
                tw.WriteLine();
                tw.Flush();
                tw.Close();
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Writes one timestamped line per call to DebugLog.txt. Failures are ignored.
        /// </summary>
        public static void DebugLog(string message)
        {
            try
            {
                TextWriter tw = (System.IO.File.AppendText(AppDomain.CurrentDomain.BaseDirectory + "DebugLog.txt"));

                tw.Write(DateTime.Now.ToString() + "    ");
                tw.WriteLine(message);
                tw.Flush();
                tw.Close();
            }
            catch (Exception) { }
        }

        #endregion

        #region Tool Tips

        /// <summary>
        /// Word-wraps m and attaches a red tooltip, 280 wide, to c. A null m leaves c's existing
        /// tooltip unchanged.
        /// </summary>
        public static void RedToolTip(System.Windows.Controls.Image c, string m)
        {
            System.Windows.Controls.ToolTip tt = new System.Windows.Controls.ToolTip();
            tt.Background = System.Windows.Media.Brushes.White;
            tt.Foreground = System.Windows.Media.Brushes.Red;
            tt.BorderBrush = System.Windows.Media.Brushes.Red;
            tt.BorderThickness = new System.Windows.Thickness(4);
            tt.Width = 280;

            if (m != null)
            {
                string[] array = m.Split(' ');
                string newLine = "";
                string toolTipContent = "";
                for (int i = 0; i < array.Length; i++)
                {
                    // A word joins the current line while the measured widths stay under 265,
                    // which is 280 less a 15 margin. Otherwise the line is closed with "\n" and
                    // the word starts the next line. An empty line is measured as "Hello World",
                    // so the first word of a line must fit alongside that width.
                    if (MeasureString(newLine, tt).Width + MeasureString(array[i], tt).Width < tt.Width - 15)
                    {
                        newLine = newLine + array[i] + " ";
                    }
                    else
                    {
                        toolTipContent = toolTipContent + newLine + "\n";
                        newLine = array[i] + " ";
                    }
                    // After the last word, the line still being built is added to the content.
                    if (array.Length == i + 1)
                    {
                        toolTipContent += newLine;
                    }
                }


                tt.Content = toolTipContent;
                c.ToolTip = tt;
            }
        }

        public static void RedToolTip(System.Windows.Controls.TextBox c, string m)
        {
            System.Windows.Controls.ToolTip tt = new System.Windows.Controls.ToolTip();
            tt.Background = System.Windows.Media.Brushes.White;
            tt.Foreground = System.Windows.Media.Brushes.Red;
            tt.BorderBrush = System.Windows.Media.Brushes.Red;
            tt.BorderThickness = new System.Windows.Thickness(4);
            tt.Width = 280;
            // m must not be null here. Unlike the Image overload, this one has no null check.
            string[] array = m.Split(' ');
            string newLine = "";
            string toolTipContent = "";
            for (int i = 0; i < array.Length; i++)
            {
                if (MeasureString(newLine, tt).Width + MeasureString(array[i], tt).Width < tt.Width - 15)
                {
                    newLine = newLine + array[i] + " ";
                }
                else
                {
                    toolTipContent = toolTipContent + newLine + "\n";
                    newLine = array[i] + " ";
                }
                if (array.Length == i + 1)
                {
                    toolTipContent += newLine;
                }
            }
            tt.Content = toolTipContent;
            c.ToolTip = tt;
        }

        /// <summary>
        /// Same wrapping as RedToolTip, with black text and a 1-unit border.
        /// </summary>
        public static void RbToolTip(System.Windows.Controls.RadioButton rb, string m)
        {
            System.Windows.Controls.ToolTip tt = new System.Windows.Controls.ToolTip();
            tt.Background = System.Windows.Media.Brushes.White;
            tt.Foreground = System.Windows.Media.Brushes.Black;
            tt.BorderBrush = System.Windows.Media.Brushes.Black;
            tt.BorderThickness = new System.Windows.Thickness(1);
            tt.Width = 280;
            string[] array = m.Split(' ');
            string newLine = "";
            string toolTipContent = "";
            for (int i = 0; i < array.Length; i++)
            {
                if (MeasureString(newLine, tt).Width + MeasureString(array[i], tt).Width < tt.Width - 15)
                {
                    newLine = newLine + array[i] + " ";
                }
                else
                {
                    toolTipContent = toolTipContent + newLine + "\n";
                    newLine = array[i] + " ";
                }
                if (array.Length == i + 1)
                {
                    toolTipContent += newLine;
                }
            }
            tt.Content = toolTipContent;
            rb.ToolTip = tt;
        }

        private static System.Windows.Size MeasureString(string candidate, System.Windows.Controls.ToolTip tt)
        {
            // Empty text is measured as "Hello World" rather than as zero width.
            if (candidate.Length == 0)
                candidate = "Hello World";

            // Uses a fixed 1.25 pixels per DIP, and MaxTextWidth is the tooltip width. Long text
            // therefore wraps inside the measurement, and a measured width never exceeds 280.
            var formattedText = new FormattedText(
                candidate,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(tt.FontFamily, tt.FontStyle, tt.FontWeight, tt.FontStretch),
                tt.FontSize, System.Windows.Media.Brushes.Black, 1.25)
            {
                TextAlignment = System.Windows.TextAlignment.Left,
                Trimming = System.Windows.TextTrimming.None,
                MaxTextWidth = tt.Width
            };

            // Both dimensions are rounded up to whole units.
            return new System.Windows.Size(Math.Ceiling(formattedText.Width), Math.Ceiling(formattedText.Height));
        }

        #endregion

    }
}
