/*
 * Backs the top-up preferences page. It loads the selectable auto top-up amounts, the current auto
 * top-up amount, the account's balance and payment type, and the payment type list, and it sends
 * amount or payment type changes to the server. OnPageLoad fetches these in a fixed order, because
 * the current amount is matched by index into the amount list fetched just before it. The two
 * picker indexes write through to SelectedAmount and SelectedPaymentType, which Save and
 * RequestPaymentTypeChange send. Server errors appear as timed popups and exceptions go to
 * CrashError.
 */
using System.Windows.Input;
using Microsoft.Extensions.DependencyInjection;
using MvvmHelpers;
using CalraRa.Helpers;
using CalraRa.Models;
using CalraRa.ResponseModels;
using CalraRa.Service;

namespace CalraRa.ViewModels
{
    public class TopUpPreferenceViewModel : ViewModelBase
    {
        private TopUpAmounts amounts = new ();
        private PaymentTypes payTypes = new ();
        private string minMax = string.Empty;
        private string amountAndThreshold = string.Empty;
        private string topupFee = string.Empty;
        private string paymentType = "N/A";
        private bool _showSetAutoTopUpAmount, _showChangePaymentType;
        private decimal balance;
        /// <summary>
        /// -1 means no amount has been picked. Save then asks for one instead of sending it.
        /// </summary>
        private decimal SelectedAmount = -1;
        /// <summary>
        /// Both start at -1. The setters only copy a selection for a non-negative index, so setting
        /// -1 later leaves the previous selection in place.
        /// </summary>
        private int amountsSelectedIndex = -1, ptSelectedIndex = -1;
        private PaymentType SelectedPaymentType = new ();
        private IRestService _api;

        public TopUpAmounts Amounts
        {
            get => amounts;
            set { SetProperty(ref amounts, value); }
        }

        public PaymentTypes PaymentTypes
        {
            get => payTypes;
            set { SetProperty(ref payTypes, value); }
        }

        public bool ShowSetAutoTopUpAmount
        {
            get => _showSetAutoTopUpAmount;
            set { SetProperty(ref _showSetAutoTopUpAmount, value); }
        }

        public bool ShowChangePaymentType
        {
            get => _showChangePaymentType;
            set { SetProperty(ref _showChangePaymentType, value); }
        }

        public string MinMax
        {
            get => minMax;
            set { SetProperty(ref minMax, value); }
        }

        public string AmountAndThreshold
        {
            get => amountAndThreshold;
            set { SetProperty(ref amountAndThreshold, value); }
        }

        public string TopupFee
        {
            get => topupFee;
            set { SetProperty(ref topupFee, value); }
        }

        public string PaymentType
        {
            get => paymentType;
            set { SetProperty(ref paymentType, value); }
        }

        public decimal Balance
        {
            get => balance;
            set { SetProperty(ref balance, value); }
        }

        /// <summary>
        /// Maps the picker index to an entry in Amounts.topUpAmounts, so Amounts must already hold
        /// the list the picker shows. Example: amounts [20, 50, 100] with index 1 set
        /// SelectedAmount to 50. A negative index, such as a failed FindIndex, leaves
        /// SelectedAmount unchanged.
        /// </summary>
        public int AmountsSelectedIndex
        {
            get => amountsSelectedIndex;
            set
            {
                if (amountsSelectedIndex != value)
                {
                    amountsSelectedIndex = value;
                    OnPropertyChanged();
                    if (amountsSelectedIndex >= 0)
                    {
                        SelectedAmount = Amounts.topUpAmounts[amountsSelectedIndex];
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same pattern for payment types: a non-negative index picks the matching entry
        /// from PaymentTypes.types.
        /// </summary>
        public int PaymentTypeSelectedIndex
        {
            get => ptSelectedIndex;
            set
            {
                if (ptSelectedIndex != value)
                {
                    ptSelectedIndex = value;
                    OnPropertyChanged();
                    if (ptSelectedIndex >= 0)
                    {
                        SelectedPaymentType = PaymentTypes.types[ptSelectedIndex];
                    }
                }
            }
        }

        /// <summary>
        /// These are expression-bodied, so each read of one of these properties creates a new
        /// Command.
        /// </summary>
        public ICommand OnPageLoadCommand => new Microsoft.Maui.Controls.Command(async () => { await OnPageLoad(); });
        public ICommand SaveCommand => new Microsoft.Maui.Controls.Command(async () => { await Save(); });
        public ICommand ChangePaymentTypeCommand => new Microsoft.Maui.Controls.Command(async () => { await ShowChangePaymentTypeSection(); });
        public ICommand RequestPaymentTypeChangeCommand => new Microsoft.Maui.Controls.Command(async () => { await RequestPaymentTypeChange(); });

        /// <summary>
        /// Sets the page title and resolves the REST service from the service container; the base
        /// constructor receives null.
        /// </summary>
        public TopUpPreferenceViewModel(Microsoft.Maui.Controls.INavigation navigation) : base(null)
        {
            Title = "Topup Preferences";
            _api = ServiceHelper.Services.GetService<IRestService>();
        }

        /// <summary>
        /// Amounts load before the current amount and threshold, because that step looks up the
        /// current amount's index among them. The loading overlay is hidden in finally even if a
        /// step throws.
        /// </summary>
        private async Task OnPageLoad()
        {
            try
            {
                ShowLoading("Loading...");
                ShowChangePaymentType = false;
                await GetAutoTopupAmounts();
                await GetAutoTopupAmountAndThreshold();
                await GetCurrentPaymentVariables();
                await GetPaymentTypes();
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

        private async Task GetCurrentPaymentVariables()
        {
            try
            {
                LoginResponse accountDetails = await _api.Customer_GetAccountDetails();
                if (accountDetails.status.success)
                {
                    Balance = (decimal)accountDetails.details.balance;
                    PaymentType = accountDetails.details.paymentInfo.paymentType;
                    // The auto top-up amount section is shown for every payment type ID except 2.
                    ShowSetAutoTopUpAmount = accountDetails.details.paymentInfo.paymentTypeID != 2;
                }
                else
                {
                    ShowTimedPopupError(accountDetails.status.response, true);
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        /// <summary>
        /// Uses the stored payment types when they exist, succeeded and are non-empty. It calls the
        /// server otherwise, or whenever forceListUpdate is true.
        /// </summary>
        public async Task GetPaymentTypes(bool forceListUpdate = false)
        {
            PaymentTypes list = new PaymentTypes();
            bool success = false;
            try
            {
                PaymentTypes storedList = Settings.DeserializeAndReturnPaymentTypesResponse();
                if (storedList is not null && storedList.status.success && storedList.types.Count > 0)
                {
                    list = storedList;
                    success = true;
                }
                if (!success || forceListUpdate)
                {
                    list = await _api.Customer_GetPaymentTypes();
                }
                // A failed server reply keeps the previously bound list and shows the error.
                if (list.status.success)
                {
                    PaymentTypes = list;
                }
                else
                {
                    ShowTimedPopupError(list.status.response, true);
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        private async Task GetAutoTopupAmounts()
        {
            try
            {
                TopUpAmountSettings response = await _api.Customer_GetAutoTopUpAmounts();
                if (response.status.success)
                {
                    // The value 111 is never offered as an amount: its presence switches on the
                    // fee note, and it is removed before the picker list is built.
                    if (response.topUpAmounts.topUpAmounts.Contains(111))
                    {
                        TopupFee = "Transaction fees apply on all Topups below €41.00.";
                        response.topUpAmounts.topUpAmounts.Remove(111);
                    }
                    MinMax = $"Minimum auto topup amount is {CurrencyFormatter.OutputToCurrency(response.topUpAmounts.minimum)}. Maximum auto topup amount is {CurrencyFormatter.OutputToCurrency(response.topUpAmounts.maximum)}";
                    List<decimal> amountList = new List<decimal>();
                    foreach (decimal number in response.topUpAmounts.topUpAmounts)
                    {
                        // Whole amounts are shown without decimals (20.00 as 20); an amount with
                        // cents keeps them.
                        amountList.Add(number == (int)number ? (int)number : number);
                    }
                    TopUpAmounts newList = new TopUpAmounts
                    {
                        minimum = response.topUpAmounts.minimum,
                        maximum = response.topUpAmounts.maximum,
                        topUpAmounts = amountList,
                    };
                    Amounts = newList;
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        private async Task GetAutoTopupAmountAndThreshold()
        {
            try
            {
                AutoTopupAmountThresholdResponse response = await _api.Customer_CurrentAmountAndThreshold();
                if (response.status.success)
                {
                    AmountAndThreshold = $"Your current auto topup amount is {CurrencyFormatter.OutputToCurrency(response.info.autoTopupAmount)}";
                    // Decimal equality ignores scale, so a current amount of 50.00 still finds 50
                    // after the conversion above. If the amount is not in the list, FindIndex
                    // gives -1 and no amount is preselected.
                    AmountsSelectedIndex = amounts.topUpAmounts.FindIndex(x => x.Equals(response.info.autoTopupAmount));
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
        }

        /// <summary>
        /// Toggles the section and fetches payment types only when opening it, so closing the
        /// section makes no server call.
        /// </summary>
        private async Task ShowChangePaymentTypeSection()
        {
            ShowChangePaymentType = !ShowChangePaymentType;

            if (ShowChangePaymentType)
            {
                await GetPaymentTypes();
            }
        }

        /// <summary>
        /// Sends the selected amount and, on success, moves to the status page with the server's
        /// message.
        /// </summary>
        private async Task Save()
        {
            if (SelectedAmount == -1)
            {
                ShowTimedPopupError("Please select an amount", true);
                return;
            }
            try
            {
                ShowLoading("Loading...");
                RCResponse response = await _api.Customer_UpdateAutoTopUpSettings(new UpdateAmount { amount = SelectedAmount });
                if (response.success)
                {
                    await TransferToStatusPage(response.response);
                }
                else
                {
                    ShowTimedPopupError(response.response, true);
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
        /// Sends the ID held in SelectedPaymentType. After success the whole page reloads through
        /// OnPageLoad, so the balance, payment type and visibility flags reflect the change.
        /// </summary>
        private async Task RequestPaymentTypeChange()
        {
            try
            {
                ShowLoading("Loading...");
                RCResponse response = await _api.Customer_UpdatePaymentType(new UpdatePaymentType { paymentTypeID = SelectedPaymentType.paymentTypeID });
                if (response.success)
                {
                    ShowSuccessPopup(response.response);
                    await OnPageLoad();
                }
                else
                {
                    ShowTimedPopupError(response.response, true);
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
    }
}
