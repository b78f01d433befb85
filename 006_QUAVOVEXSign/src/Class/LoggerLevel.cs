/*
 * Two log levels. By declaration order, Debug is 0 and Error is 1.
 */
namespace QUAVOVEX.Sign.Class
{
    public enum LoggerLevel
    {
        Debug,
        Error
    }
}
