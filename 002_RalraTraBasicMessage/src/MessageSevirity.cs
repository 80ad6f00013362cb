/*
 * Lists how grave a message is: Error, Warning or Info.
 */
namespace RalraTra.Basic.Message
{
    public enum MessageSevirity
    {
        Error,
        Warning,
        Info
    }
}
