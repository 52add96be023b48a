using CalraRa.ViewModels;

namespace CalraRa;

public partial class ParkingPermitPageOne : ContentPage
{
    private ParkingPermitPageOneViewModel vm;
    public ParkingPermitPageOne()
    {
        InitializeComponent();
        // pass navigation object to viewmodel
        vm = new ParkingPermitPageOneViewModel(this.Navigation);
        this.BindingContext = vm;
        // Runs once per page instance, before the first OnAppearing.
        vm.ShowPermitIntroPageCommand.Execute(false);
    }

    // if page first opens then load the permit types
    protected  override async void OnAppearing()
    {
        base.OnAppearing();
        // Loads only while the list is empty, so returning to this page keeps the types already
        // fetched.
        if (vm.PermitTypes.Count == 0)
        {           
            await vm.OnPageLoad();
        }
    }

    // any overrides must be placed here and not in the viewmodel! abstract or virtual overrides
    protected override bool OnBackButtonPressed()
    {
        this.Dispatcher.Dispatch(() =>
        {                
            this.vm.ProgrammaticallyOpenFlyoutSideMenu();
        });
        // Returning true consumes the hardware back press, so the page is not popped; the side
        // menu opens instead.
        return true;
    }
}
