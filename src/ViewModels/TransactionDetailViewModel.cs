/*
 * Holds one Transaction for the detail screen and raises a change notification when it is
 * replaced; the parameterless constructor passes null navigation and keeps an empty Transaction.
 */
using Microsoft.Maui.Controls;
using CalraRa.Models;

namespace CalraRa.ViewModels
{
    public class TransactionDetailViewModel : ViewModelBase
    {
        Transaction transaction = new Transaction();

        public TransactionDetailViewModel() : base(null)
        {

        }

        public TransactionDetailViewModel(INavigation navigation, Transaction t) : base(navigation)
        {
            Transaction = t;
        }

        public Transaction Transaction
        {
            get => transaction;
            set => SetProperty(ref transaction, value);
        }
    }
}
