using System.Windows.Input;
using CalraRa.Models.Reservation;
using CalraRa.ViewModels;

namespace CalraRa;

public partial class ResSelectPage : ContentPage
{
    readonly MasterReservationsSteps vm;

    public ResSelectPage(Area area)
    {
        InitializeComponent();
        BindingContext = vm = new MasterReservationsSteps(Navigation, area);
        // The terms pane shows the area's own terms.
        vm.PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == nameof(vm.ShowTerms) && vm.ShowTerms)
                TermsBrowser.Source = new HtmlWebViewSource { Html = vm.AreaDetailsContent.termsAndConditions };
        };
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        vm.OnPageLoadCommand.Execute(null);
    }

    /// <summary>The start date is chosen through the date prompt, not typed.</summary>
    void Entry_Focused(object sender, FocusEventArgs e)
    {
        ((Entry)sender).Unfocus();
        vm.ShowDatePickerCommand.Execute(null);
    }

    // The payment commands are created only once step three has loaded, after the buttons were
    // bound, so the clicks run them.
    void btnNewCard_Clicked(object sender, EventArgs e) => Pay(sender, vm.NewCardCommand);
    void btnStoredCard_Clicked(object sender, EventArgs e) => Pay(sender, vm.StoredCardCommand);
    void btnStoredCredit_Clicked(object sender, EventArgs e) => Pay(sender, vm.StoredCreditCommand);

    /// <summary>Back steps through the panes; from step one it leaves the page.</summary>
    protected override bool OnBackButtonPressed()
    {
        vm.HandleBackButtonClick();
        return true;
    }

    static void Pay(object sender, ICommand command)
    {
        if (((Button)sender).Command == null)
            command?.Execute(null);
    }
}
