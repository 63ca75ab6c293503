/*
 * Numbers the panel access levels and the user functions. Level1Unit is an alias of AccessLevel1,
 * so both names hold 1 and compare equal.
 */
namespace BrabeTra
{
    public enum AccessLevels
    {
        AccessLevel0 = 0,
        AccessLevel1 = 1,
        AccessLevel2 = 2,
        AccessLevel3 = 3,
        AccessLevel4 = 4,
        Level1Unit = AccessLevel1
    };

    public enum UserFunctions
    {
        None = 0,
        SoundAlarmsButton = 1,
        SilenceAlarmsButton = 2,
        ResetButton = 3,
        Function1Button = 4,
        Function2Button = 5,
        ConfigureDisablements = 6,
        SetTimeDate = 7,
        ViewEventLogs = 8,
        KeyUser = 9,
        MasterUser = 10
    };
}
