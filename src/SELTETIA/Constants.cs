namespace SELTETIA
{
    public static class NumericConstant
    {
        public const int NUMERIC_ZERO = 0;
        public const int MINUS_ONE = -1;
    }

    /// <summary>
    /// The link control bytes as the comms log shows them: STX, ETX, EOT, ETB and ACK are the
    /// ASCII codes, the others the panel's answer codes (numbered as TalvoMex.ASCIICodes).
    /// </summary>
    public enum ascii
    {
        STX = 0x02,
        ETX = 0x03,
        EOT = 0x04,
        ACK = 0x06,
        NAK = 0x08,
        WRONG_LENGTH = 0x09,
        UNKNOWN_TYPE = 0x0A,
        INVALID_HEADER = 0x0B,
        BUSY_REJECTED = 0x0C,
        TACK = 0x0D,
        BUSY_WAIT = 0x0E,
        DISALLOWED = 0x0F,
        TNAK = 0x10,
        ACK_FIRE = 0x14,
        ETB = 0x17,
        ABORT = 0x36
    }
}
