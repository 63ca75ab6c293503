using TalvoMex;
using System.Linq;

namespace TalvoMex
{
    public class CIECommand
    {
        public CIEComms.OperatingCodes TheOpCode;
        public CIEComms.VariableCodes TheVarCode;
        public CIEComms.ExtendedVariableCodes TheExtVarCode;
        public System.Collections.Generic.List<byte> RawData;

        public CIECommand()
        {

        }
        public CIECommand(System.Collections.Generic.List<byte> InData)
        {
            int Offset = 0;

            RawData = InData;

            CIEComms.MessageElement<CIEComms.OperatingCodes> OpCode = CIEComms.OperatingCodes.ERROR;
            CIEComms.MessageElement<CIEComms.VariableCodes> VarCode = CIEComms.VariableCodes.NONE;
            CIEComms.MessageElement<CIEComms.ExtendedVariableCodes> ExtVarCode = CIEComms.ExtendedVariableCodes.NONE;

            OpCode = InData.Skip(Offset).Take((int)OpCode.Width).ToArray();
            Offset += (int)OpCode.Width;

            if ((CIEComms.OperatingCodes)OpCode == CIEComms.OperatingCodes.RETURNLONG || (CIEComms.OperatingCodes)OpCode == CIEComms.OperatingCodes.SETLONG)
            {
                ExtVarCode = InData.Skip(Offset).Take((int)ExtVarCode.Width).ToArray();

                TheOpCode = (CIEComms.OperatingCodes)OpCode;
                TheExtVarCode = (CIEComms.ExtendedVariableCodes)ExtVarCode;
            }
            else if ((CIEComms.OperatingCodes)OpCode == CIEComms.OperatingCodes.RETURN || (CIEComms.OperatingCodes)OpCode == CIEComms.OperatingCodes.SET)
            {
                VarCode = InData.Skip(Offset).Take((int)VarCode.Width).ToArray();

                TheOpCode = (CIEComms.OperatingCodes)OpCode;
                TheVarCode = (CIEComms.VariableCodes)VarCode;
            }
        }
    }
}
