/*
 * Static access to the app's service provider; Initialize must run before GetService.
 */
namespace CalraRa.Service;

public static class ServiceHelper
{
	public static IServiceProvider Services { get; private set; }

	public static void Initialize(IServiceProvider serviceProvider)
	{
		Services = serviceProvider;
	}

	public static T GetService<T>()
		=> Services.GetService<T>();
}
