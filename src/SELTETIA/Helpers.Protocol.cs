namespace SELTETIA
{
    public static partial class Helpers
    {
        // Control bytes of the panel link, numbered as TalvoMex.ASCIICodes and Handshake.
        public const byte SOT = 0x01;
        public const byte ETX = 0x03;
        public const byte EOT = 0x04;
        public const byte PING = 0x05;
        public const byte ACK = 0x06;
        public const byte PING_ACK = 0x07;
        public const byte NAK = 0x08;
        /// <summary>
        /// NAK_DAT has the same value as NAK, so a received 0x08 cannot tell them apart, and the
        /// two cannot both be case labels in one switch.
        /// </summary>
        public const byte NAK_DAT = 0x08;
        public const byte NAK_BUSY = 0x0C;
        public const byte ACK_BUSY = 0x0E;
        public const byte ACK_DIS = 0x0F;
        public const byte ACK_FIRE = 0x14;
        public const byte ABORT = 0x36;
    }
}
