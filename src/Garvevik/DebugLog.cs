/*
 * Declares a log severity enum and a struct pairing severity with message text.
 */
namespace Garvevik
{
    public enum DebugLogType
    {
        Normal,
        Warning,
        Error
    }

    internal struct LogObj
    {
        public DebugLogType lv;
        public string msg;
    }
}
