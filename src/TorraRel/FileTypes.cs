/*
 * Numbers nine file kinds explicitly from 0 to 8, so reordering the members leaves their values
 * unchanged.
 */
using BrabeTra;
using System.Xml.Serialization;

namespace TorraRel
{
    public enum FileTypes
    {
        ProjectData = 0,
        Connectionsettings = 1,
        Configurationdata = 2,
        Log = 3,

        Channelscans = 4,
        Displaylayout = 5,
        Systemdata = 6,
        Status = 7,
        Firmware = 8
    };
}
