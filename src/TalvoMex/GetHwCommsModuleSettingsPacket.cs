/*
 * Builds a GETLONG request for the hardware comms module settings and decodes the RETURNLONG reply
 * into a CaldaTia.HwCommsModuleSettingsStruct. The constructor encodes only the op code and
 * variable code and subscribes the response handler. The handler walks the reply with a running
 * byte offset, reads each setting in wire order, and converts them to the struct's enum types. A
 * decoded struct is raised through TriggerEvent. A reply with any other op or variable code raises
 * a null event instead, and both paths set Finished. The read order here must match the order
 * SetHwCommsModuleSettingsPacket writes the same fields.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURNLONG, ExtendedVariableCodes.HWCOMMSMODULESETTINGS)]
    [HandlesResponse(OperatingCodes.GETLONG, ExtendedVariableCodes.HWCOMMSMODULESETTINGS)]
    public class GetHwCommsModuleSettingsPacket : Packet
    {
        public GetHwCommsModuleSettingsPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            // The request carries no parameters: its body is just the op code followed by the
            // variable code.
            MessageElement<OperatingCodes> CommandSetCommand = OperatingCodes.GETLONG;
            MessageElement<ExtendedVariableCodes> CommandVariable = ExtendedVariableCodes.HWCOMMSMODULESETTINGS;

            OnResponse += GetHwCommsModuleSettingsPacket_OnResponse;

            ByteString fullCommand = CommandSetCommand + CommandVariable;
            Payload.Add(fullCommand);
            TheOp = CommandSetCommand;
            TheExtJob = CommandVariable;
        }

        /// <summary>
        /// Runs when the reply arrives. It checks the op and variable codes in turn, then reads the
        /// settings fields at increasing offsets, so each read depends on the widths of all the
        /// fields before it.
        /// </summary>
        private void GetHwCommsModuleSettingsPacket_OnResponse(Packet TheResponse)
        {
            MessageElement<OperatingCodes> CommandSetCommand;
            MessageElement<ExtendedVariableCodes> CommandVariable;
            // Each element starts as 0 so that its Width can be read before any reply bytes are
            // assigned to it. The GetRange calls below use that Width to decide how many bytes to
            // take.
            MessageElementStandard<HwCommsSettingPresent> HwCommsPresentSettingValue = 0;
            MessageElementStandard<HwCommsSettingOutputConnected> HwCommsFireOutputConnectedSettingValue = 0;
            MessageElementStandard<HwCommsSettingOutputConnected> HwCommsFaultOutputConnectedSettingValue = 0;
            MessageElementStandard<HwCommsSettingInputNumber> HwCommsFireFaultInputSettingValue = 0;
            MessageElementStandard<HwCommsSettingInputEol> HwCommsFireFaultEolSettingValue = 0;
            MessageElementStandard<HwCommsSettingInvert> HwCommsFireFaultInvertSettingValue = 0;
            MessageElementStandard<HwCommsSettingInputNumber> HwCommsAckInputSettingValue = 0;
            MessageElementStandard<HwCommsSettingInputEol> HwCommsAckEolSettingValue = 0;
            MessageElementStandard<HwCommsSettingInvert> HwCommsAckInvertSettingValue = 0;
            MessageElementStandard<HwCommsSettingInputNumber> HwCommsFaultFaultInputSettingValue = 0;
            MessageElementStandard<HwCommsSettingInputEol> HwCommsFaultFaultEolSettingValue = 0;
            MessageElementStandard<HwCommsSettingInvert> HwCommsFaultFaultInvertSettingValue = 0;
            MessageElementStandard<HwCommsSettingAckTimeout> AckTimeout = 0;

            // The command bytes are copied into a list so that fields can be sliced by offset with
            // Skip and GetRange.
            List<byte> receivedPacket = TheResponse.Payload.GetCommand().ToList();
            int position = 0;

            // The op element is built from all the remaining bytes, and position then moves past
            // it by its Width only.
            CommandSetCommand = receivedPacket.Skip(position).ToArray();
            position += CommandSetCommand.Width;

            // Only a RETURNLONG reply is decoded. Any other op, GETLONG included, skips straight
            // to the null event below.
            if ((OperatingCodes)CommandSetCommand == OperatingCodes.RETURNLONG)
            {
                CommandVariable = receivedPacket.Skip(position).ToArray();
                position += CommandVariable.Width;
                if ((ExtendedVariableCodes)CommandVariable == ExtendedVariableCodes.HWCOMMSMODULESETTINGS)
                {
                    // Fields are read back to back. For example, with a 2-byte op and a 2-byte
                    // variable, this field starts at index 4. GetRange throws ArgumentException if
                    // the reply is shorter than the offset plus the width.
                    HwCommsPresentSettingValue = receivedPacket.GetRange(position, HwCommsPresentSettingValue.Width).ToArray();
                    position += HwCommsPresentSettingValue.Width;

                    HwCommsFireOutputConnectedSettingValue = receivedPacket.GetRange(position, HwCommsFireOutputConnectedSettingValue.Width).ToArray();
                    position += HwCommsFireOutputConnectedSettingValue.Width;

                    HwCommsFireFaultInputSettingValue = receivedPacket.GetRange(position, HwCommsFireFaultInputSettingValue.Width).ToArray();
                    position += HwCommsFireFaultInputSettingValue.Width;

                    HwCommsFireFaultEolSettingValue = receivedPacket.GetRange(position, HwCommsFireFaultEolSettingValue.Width).ToArray();
                    position += HwCommsFireFaultEolSettingValue.Width;

                    HwCommsFireFaultInvertSettingValue = receivedPacket.GetRange(position, HwCommsFireFaultInvertSettingValue.Width).ToArray();
                    position += HwCommsFireFaultInvertSettingValue.Width;

                    HwCommsAckInputSettingValue = receivedPacket.GetRange(position, HwCommsAckInputSettingValue.Width).ToArray();
                    position += HwCommsAckInputSettingValue.Width;

                    HwCommsAckEolSettingValue = receivedPacket.GetRange(position, HwCommsAckEolSettingValue.Width).ToArray();
                    position += HwCommsAckEolSettingValue.Width;

                    HwCommsAckInvertSettingValue = receivedPacket.GetRange(position, HwCommsAckInvertSettingValue.Width).ToArray();
                    position += HwCommsAckInvertSettingValue.Width;

                    UInt16.Parse(Encoding.UTF8.GetString(receivedPacket.GetRange(position, AckTimeout.Width).ToArray()), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture);
                    // The ack timeout field sits between the ack invert field and the fault output
                    // field. Skipping its width keeps the fault fields aligned.
                    position += AckTimeout.Width;

                    HwCommsFaultOutputConnectedSettingValue = receivedPacket.GetRange(position, HwCommsFaultOutputConnectedSettingValue.Width).ToArray();
                    position += HwCommsFaultOutputConnectedSettingValue.Width;

                    HwCommsFaultFaultInputSettingValue = receivedPacket.GetRange(position, HwCommsFaultFaultInputSettingValue.Width).ToArray();
                    position += HwCommsFaultFaultInputSettingValue.Width;

                    HwCommsFaultFaultEolSettingValue = receivedPacket.GetRange(position, HwCommsFaultFaultEolSettingValue.Width).ToArray();
                    position += HwCommsFaultFaultEolSettingValue.Width;

                    // This is the last field, so position is not advanced after it.
                    HwCommsFaultFaultInvertSettingValue = receivedPacket.GetRange(position, HwCommsFaultFaultInvertSettingValue.Width).ToArray();

                    // Each element's text form goes through Enum.Parse, which accepts a member
                    // name or a numeric string. The result is then cast through the plural enum
                    // type to the singular setting type the struct stores. IsPresent is the one
                    // field cast straight to its enum.
                    CaldaTia.HwCommsModuleSettingsStruct returnedSettings = new CaldaTia.HwCommsModuleSettingsStruct
                    {
                        IsPresent = (CaldaTia.HwCommsIsPresent)Enum.Parse(typeof(CaldaTia.HwCommsIsPresent), HwCommsPresentSettingValue.ToString()),

                        IsFireOutConnected = (CaldaTia.CommsOutputSetting)(CaldaTia.CommsOutputSettings)Enum.Parse(typeof(CaldaTia.CommsOutputSettings), HwCommsFireOutputConnectedSettingValue.ToString()),
                        IsFireFaultInput = (CaldaTia.CommsChannelSetting)(CaldaTia.CommsChannelSettings)Enum.Parse(typeof(CaldaTia.CommsChannelSettings), HwCommsFireFaultInputSettingValue.ToString()),
                        IsFireFaultInputEol = (CaldaTia.CommsEOLSetting)(CaldaTia.CommsEOLSettings)Enum.Parse(typeof(CaldaTia.CommsEOLSettings), HwCommsFireFaultEolSettingValue.ToString()),
                        IsFireFaultInvert = (CaldaTia.CommsInputInvertSetting)(CaldaTia.CommsInputInvertSettings)Enum.Parse(typeof(CaldaTia.CommsInputInvertSettings), HwCommsFireFaultInvertSettingValue.ToString()),

                        IsAckInput = (CaldaTia.CommsChannelSetting)(CaldaTia.CommsChannelSettings)Enum.Parse(typeof(CaldaTia.CommsChannelSettings), HwCommsAckInputSettingValue.ToString()),
                        IsAckInputEol = (CaldaTia.CommsEOLSetting)(CaldaTia.CommsEOLSettings)Enum.Parse(typeof(CaldaTia.CommsEOLSettings), HwCommsAckEolSettingValue.ToString()),
                        IsAckInvert = (CaldaTia.CommsInputInvertSetting)(CaldaTia.CommsInputInvertSettings)Enum.Parse(typeof(CaldaTia.CommsInputInvertSettings), HwCommsAckInvertSettingValue.ToString()),

                        IsFaultOutConnected = (CaldaTia.CommsOutputSetting)(CaldaTia.CommsOutputSettings)Enum.Parse(typeof(CaldaTia.CommsOutputSettings), HwCommsFaultOutputConnectedSettingValue.ToString()),
                        IsFaultFaultInput = (CaldaTia.CommsChannelSetting)(CaldaTia.CommsChannelSettings)Enum.Parse(typeof(CaldaTia.CommsChannelSettings), HwCommsFaultFaultInputSettingValue.ToString()),
                        IsFaultFaultInputEol = (CaldaTia.CommsEOLSetting)(CaldaTia.CommsEOLSettings)Enum.Parse(typeof(CaldaTia.CommsEOLSettings), HwCommsFaultFaultEolSettingValue.ToString()),
                        IsFaultFaultInvert = (CaldaTia.CommsInputInvertSetting)(CaldaTia.CommsInputInvertSettings)Enum.Parse(typeof(CaldaTia.CommsInputInvertSettings), HwCommsFaultFaultInvertSettingValue.ToString())
                    };
                    // Finished is set before the event so that the fallback below does not raise a
                    // second, null event for the same reply.
                    Finished = true;
                    TriggerEvent(returnedSettings);
                }
            }

            // This is reached without Finished set when the op or variable code did not match, so
            // callers receive null instead of settings.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }
}
