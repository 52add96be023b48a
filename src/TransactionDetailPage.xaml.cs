/*
 * Builds the page for one transaction and binds it to a new view model given the page's
 * navigation.
 */
namespace CalraRa;
using CalraRa.ViewModels;
using CalraRa.Models;

public partial class TransactionDetailPage : ContentPage
{
    TransactionDetailViewModel vm;
    /// <summary>
    /// Caches the BindingContext cast on first use; null if the context is another type.
    /// </summary>
    TransactionDetailViewModel ViewModel => vm ?? (vm = BindingContext as TransactionDetailViewModel);

    public TransactionDetailPage(Transaction transaction)
    {
        InitializeComponent();

        BindingContext = vm = new TransactionDetailViewModel(Navigation, transaction);
    }
}
