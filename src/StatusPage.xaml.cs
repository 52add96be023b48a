/*
 * Shows a single message, either passed in or read once from Settings, on a page with no back
 * button, whose home button swaps the whole main page for a new AppShell.
 */
namespace CalraRa;

public partial class StatusPage : ContentPage
{
	public StatusPage()
	{
		InitializeComponent();

        this.Title = AppInfo.Name;
        String msg = Settings.StatusPageMessage ?? "";
        lblMessage.Text = msg;
        // Clearing the stored message means a later parameterless page starts blank.
        Settings.StatusPageMessage = "";
    }

    public StatusPage(String msg)
    {
        InitializeComponent();

        this.Title = AppInfo.Name;
        lblMessage.Text = msg;
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        NavigationPage.SetHasBackButton(this, false);       
    }

    private void btnHome_Clicked(object sender, EventArgs e) 
    {
        // Replacing MainPage drops the current navigation stack instead of popping back.
        Application.Current.MainPage = new AppShell();
    }
}
