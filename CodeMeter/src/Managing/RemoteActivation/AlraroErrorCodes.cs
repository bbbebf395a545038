/*
 * Numbered error codes. ReadBytes uses a member's name as a message resource key.
 */
namespace CodeMeter.Managing.RemoteActivation
{
    internal enum AlraroErrorCodes
    {
        _BadFile = 1031,
        _FileType = 1036,
        _FileVersion = 1114,
        _ProfileBadData = 1142,
        _ProfileNoPath = 1144
    }
}
