/*
 * Lists the user's vehicles and acts on a tap in one of two modes, chosen by the isModal flag the
 * caller sets before the page appears. In modal mode, the tapped vehicle becomes a
 * CustomParkVehicleSelection. It is written to whichever parent view models are set, the SMS
 * reminder flags are adjusted, and the modal closes. Otherwise the tap opens the main vehicle's
 * registration page or the edit page for another vehicle. Back presses outside modal mode open the
 * side menu instead.
 */
using Microsoft.Maui.Controls.Xaml;
using CalraRa.ViewModels;
using CalraRa.Shared.Models.VehicleManagement;

namespace CalraRa;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AdditionalVehiclePage : ContentPage
{
    #region Properties
    private AdditionalVehicleVM vm;

    /// <summary>
    /// Set this before the page appears: OnAppearing copies it into the view model, whose copy the
    /// back-button handler reads.
    /// </summary>
    public bool isModal = false;
    /// <summary>
    /// Both parents may be set at once; each non-null one receives the same selection object.
    /// </summary>
    public ParkingViewModel parentViewModel = null;
    public HubParkingViewModel hubParentViewModel = null;
    #endregion

    public AdditionalVehiclePage()
	{
        InitializeComponent();

        BindingContext = vm = new AdditionalVehicleVM(this.Navigation);

        lvVehicles.ItemSelected += LvTransactions_ItemSelected;
    }

    #region Events
    protected override void OnAppearing()
    {
        base.OnAppearing();

        vm.isModal = this.isModal;
        // Vehicles reload on every appearance, after isModal has been copied, so returning from an
        // edit page shows fresh data.
        vm.GetVehiclesCommand.Execute(true);
    }

    private async void LvTransactions_ItemSelected(object sender, SelectedItemChangedEventArgs e)
    {
        // A null selection returns here, including the reset at the end of this handler, which
        // raises ItemSelected again.
        if (!(lvVehicles.SelectedItem is AdditionalVehicle item))
        {
            return;
        }

        if (isModal)
        {
            // if this modal is a selection.
            CustomParkVehicleSelection selection = new CustomParkVehicleSelection()
            {
                id = item.friendID,
                displayText = item.vrn + " - " + item.label,
                vrn = item.vrn,
            };

            if (hubParentViewModel != null)
            {
                hubParentViewModel.VehicleSelection = selection;
            }

            if (parentViewModel != null)
            {
                parentViewModel.VehicleSelection = selection;

                // A friendID of -1 marks the main vehicle; if the zone lacks SMS reminders,
                // ShowSms keeps its previous value.
                if (item.friendID.Equals(-1))
                {
                    if (parentViewModel.Zone.smsReminderAvailable)
                    {
                        // Main vehicle: show the reminder option, unchecked.
                        parentViewModel.SMSExpiryReminder = false;
                        parentViewModel.ShowSms = true;
                    }
                }
                else
                {
                    // Disable it.
                    parentViewModel.SMSExpiryReminder = false;
                    parentViewModel.ShowSms = false;
                }
            }

            // close this modal.
            await Navigation.PopModalAsync();
        }
        else
        {
            // if this modal is just a viewing purpose.
            if (item.friendID == -1)
            {
                ChangeRegistrationPage pages = new ChangeRegistrationPage();
                await Navigation.PushAsync(pages);
            }
            else
            {
                await Navigation.PushAsync(new AdditionalVehicleEditPage(item));
            }
        }

        // Clearing the selection lets the same row be tapped again.
        lvVehicles.SelectedItem = null;
    }

    protected override bool OnBackButtonPressed()
    {
        if (!vm.isModal)
        {
            Dispatcher.Dispatch(() =>
            {
                vm.ProgrammaticallyOpenFlyoutSideMenu();
            });

            // Returning true consumes the back press so the flyout opens; in modal mode, false
            // lets the system close the modal.
            return true;
        }

        return false;
    }
    #endregion
}
