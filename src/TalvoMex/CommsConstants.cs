/*
 * Shared integer constants for the comms code: message counts per category, interval counts and
 * durations, all public compile-time constants read directly by other classes.
 */
namespace TalvoMex
{
    public class CommsConstants
    {
        public const int ZONE_MSG_COUNT = 1;
        public const int INFO_MSG_COUNT = 1;
        public const int CIE_MSG_COUNT = 45;
        public const int INPUT_MSG_COUNT = 3;
        public const int SOUNDER_MSG_COUNT = 4;
        public const int BEACON_MSG_COUNT = 1;
        public const int OUTPUT_MSG_COUNT = 2;
        public const int ACCOUNT_MSG_COUNT = 45;
        public const int USER_MSG_COUNT = 2;
        public const int NO_OF_10_SECOND_INTERVALS = 10;
        public const int NO_OF_5_SECOND_INTERVALS = 5;
        public const int TEN_MINUTES = 10;
        public const int TEN_SECONDS = 10000;
        public const int THIRTY_SECONDS = 30000;
    }
}
