/*
 * Shows the login screen, binding a LoginViewModel, moving focus from email to password and
 * running the login command when the password is completed. Each time the page appears, it checks
 * location permission, requesting it on Android if needed, and shows a red-on-white toast if it is
 * still not granted.
 */
using CalraRa.ViewModels;
using Acr.UserDialogs;

namespace CalraRa;

public partial class LoginPage : ContentPage
{
	private LoginViewModel vm;

	public LoginPage()
	{
		InitializeComponent();
		// The view model is kept in a field so the password handler can run its LoginCommand.
		BindingContext = this.vm = new LoginViewModel(Navigation);
		
		NavigationPage.SetHasNavigationBar(this, false); //Hide top black top bar

        txtEmail.Completed += (a, e) => { txtPassword.Focus(); };
        txtPassword.Completed += (a, e) => { vm.LoginCommand.Execute(null); };

		btnParkOnceOff.IsVisible = Settings.ShowParkNowButtonInThisApp();
	}

	protected override async void OnAppearing()
	{
		base.OnAppearing();

		if (!(await CheckPermissions())) ShowToast("Please allow Location permissions for this app.");
	}

	async Task<bool> CheckPermissions() => IsGranted(await CheckLocationPermissions());

	async Task<PermissionStatus> CheckLocationPermissions()
	{
		var status = PermissionStatus.Granted;

		if (DeviceInfo.Platform == DevicePlatform.Android)
		{
			status = await CheckPermissions<Permissions.LocationWhenInUse>();
			// Always-on location is requested only if when-in-use is not granted; other platforms
			// skip both and report Granted.
			if (! IsGranted(status)) status = await CheckPermissions<Permissions.LocationAlways>();
		}
		return status;
	}

	async Task<PermissionStatus> CheckPermissions<TPermission>() where TPermission : Permissions.BasePermission, new()
	{
		var status = await Permissions.CheckStatusAsync<TPermission>();
		
		// A Limited status is not Granted, so it is requested again here.
		if (status != PermissionStatus.Granted) status = await Permissions.RequestAsync<TPermission>();

		return status;
	}

	static bool IsGranted(PermissionStatus status) => status == PermissionStatus.Granted || status == PermissionStatus.Limited;

	void ShowToast(string txt)
	{
		UserDialogs.Instance.Toast(new ToastConfig(txt)
			.SetBackgroundColor(System.Drawing.Color.White)
			.SetMessageTextColor(System.Drawing.Color.Red)
			.SetDuration(TimeSpan.FromSeconds(K.ShowTimedPopupSuccessTimeoutInSeconds))
			.SetPosition(ToastPosition.Bottom)
		);
	}
}
