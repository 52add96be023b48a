/*
 * Backs a modal intro page whose only command pops that modal off the navigation stack.
 */
using System.Windows.Input;
using CalraRa.Models;
using System.ComponentModel.DataAnnotations;

namespace CalraRa.ViewModels;

public class ParkingPermitIntroViewModel : ViewModelBase
{
    public ParkingPermitIntroViewModel(INavigation navigation) : base(navigation)
    {
    }

    public ICommand ClosePageCommand => new Command(async () => await ClosePage());

    async Task ClosePage()
    {
        await Navigation.PopModalAsync();
    }

}
