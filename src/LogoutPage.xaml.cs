namespace CalraRa;

public partial class LogoutPage : ContentPage
{
	public LogoutPage()
	{
		InitializeComponent();

		// Logout runs during construction, so merely creating this page signs out.
		LogoutAction();
	}

	internal void LogoutAction()
	{
		Settings.Logout_ClearSettings();

		// Replacing MainPage drops the current navigation stack entirely.
		Application.Current.MainPage = new GotoLoginShell();
	}
}
