/*
 * Internal contract with a single method that receives an exception to log.
 */
namespace CalraRa.Service;

internal interface IFirebaseCrashlyticsService
{
    void Log(Exception ex);
}
