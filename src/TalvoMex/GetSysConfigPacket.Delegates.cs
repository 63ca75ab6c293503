/*
 * Declares the GetSysConfigPacket response attributes and a parameterless delegate type,
 * ProgressStepEventDelegate.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SYSTEMCONFIGURATION)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SYSTEMCONFIGURATION)]
    public partial class GetSysConfigPacket : Packet
    {
        public delegate void ProgressStepEventDelegate();
    }
}
