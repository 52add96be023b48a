/*
 * Loads the customer's transactions for a date window and groups them by date for display, and
 * lets the user email a statement after a confirmation dialog. GetTransactions clears both
 * collections, fills the flat list from the response, and then rebuilds the grouped list from it,
 * so the grouped view always follows the flat list. The statement path goes from the confirm
 * dialog to SendStatement, which reports the server's message as a green or red toast.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using MvvmHelpers;
using CalraRa.Extensions;
using CalraRa.Models;
using CalraRa.RequestModels;
using CalraRa.Service;

namespace CalraRa.ViewModels
{
    public class TransactionViewModel : ViewModelBase
    {
        public ObservableRangeCollection<Transaction> transactions { get; } = new ObservableRangeCollection<Transaction>();
        public ObservableRangeCollection<Grouping<string, Transaction>> transactionsGrouped { get; } = new ObservableRangeCollection<Grouping<string, Transaction>>();

        /// <summary>
        /// The default window runs from seven days before this object was created to one hour after
        /// it; for example, a creation time of 10:00 gives 10:00 seven days earlier up to 11:00.
        /// Both values are read when GetTransactions builds its request, so they can be changed
        /// first.
        /// </summary>
        public DateTime fromDate { get; set; } = DateTime.Now.AddDays(-7);
        public DateTime toDate { get; set; } = DateTime.Now.AddHours(1);

        bool noTransactionsFound;
        public bool NoTransactionsFound
        {
            get { return noTransactionsFound; }
            set { SetProperty(ref noTransactionsFound, value); }
        }

        private readonly IRestService _api;

        public TransactionViewModel(INavigation navigation) : base(navigation)
        {
            _api = ServiceHelper.GetService<IRestService>();
        }

        public ICommand GetTransactionsCommand => new Command(async () => await GetTransactions());
        public ICommand SendStatementCommand => new Command(async () => await ShowStatementDialog());

        /// <summary>
        /// GroupByDate reads the flat list, so this must run after transactions has been filled.
        /// </summary>
        void Sort()
        {
            transactionsGrouped.ReplaceRange(transactions.GroupByDate());
        }

        async Task GetTransactions()
        {
            try
            {
                ShowLoading("Loading...");

                var request = new TransactionHistoryRequest(Settings.UserAuthenticationToken, fromDate, toDate);

                var response = await _api.Transactions_GetCustomerTransactions(request);

                // Both lists are cleared only after the call returns, so an empty response leaves
                // the screen empty with NoTransactionsFound set, while an exception from the call
                // leaves the old lists in place.
                transactionsGrouped.Clear();
                transactions.Clear();

                if (response.transactions.Count > 0)
                {
                    NoTransactionsFound = false;
                    transactions.ReplaceRange(response.transactions);
                    Sort();
                }
                else
                {
                    NoTransactionsFound = true;
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            finally
            {
                HideLoading();
            }
        }

        /// <summary>
        /// Nothing is sent unless the user taps Yes; the dialog shows the stored email address the
        /// statement goes to.
        /// </summary>
        async Task ShowStatementDialog()
        {
            var message =
                $"Your transaction history records will be sent to the email address attached to this account ({Settings.EncryptedEmailAddress}). Records will include VAT breakdowns of each transaction.\n\nWould you like to send transaction statement?";

            var result = await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(message, "Send Statement?", "Yes", "No");

            if (result)
            {
                await SendStatement();
            }
        }

        async Task SendStatement()
        {
            try
            {
                ShowLoading("Sending...");

                var request = new TransactionStatementRequest(Settings.UserAuthenticationToken);

                var response = await _api.Transactions_SendTransactionStatement(request);

                // Closed before the toast so the toast is not covered by the loading mask. The
                // catch path closes it too.
                HideLoading();

                if (response.success)
                {
                    // Both branches show a five-second toast with white text and the server's
                    // message; only the background differs, green for success and red for failure.
                    var config = new Acr.UserDialogs.ToastConfig(response.response)
                    {
                        Duration = TimeSpan.FromSeconds(5),
                        MessageTextColor = System.Drawing.Color.White,
                        BackgroundColor = System.Drawing.Color.Green
                    };

                    Acr.UserDialogs.UserDialogs.Instance.Toast(config);
                }
                else
                {
                    var config = new Acr.UserDialogs.ToastConfig(response.response)
                    {
                        Duration = TimeSpan.FromSeconds(5),
                        MessageTextColor = System.Drawing.Color.White,
                        BackgroundColor = System.Drawing.Color.Red
                    };

                    Acr.UserDialogs.UserDialogs.Instance.Toast(config);
                }
            }
            catch (Exception ex)
            {
                HideLoading();
                CrashError(ex);
            }
        }
    }
}
