/*
 * Two states, Offline or Online; Offline is the default value (0).
 */
namespace CalraRa.Services
{
    public enum ConnectionStatus
    {
        Offline,
        Online
    }
}
