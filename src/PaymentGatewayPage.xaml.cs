/*
 * Shows a payment web page and watches each navigation URL for result markers. A match stores a
 * status message in Settings and moves Shell to the "status" route. Pressing back reports a
 * cancelled payment the same way.
 */
using System.Threading.Tasks;

namespace CalraRa
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PaymentGatewayPage : ContentPage
	{
		public PaymentGatewayPage(string url, string title = "Secure Payment")
		{
			InitializeComponent();


			Browser.Source = url;
			Title = title;
		}

		protected override bool OnBackButtonPressed()
		{
			// Navigation is async, so it is queued on the main thread while the handler returns at
			// once.
			MainThread.BeginInvokeOnMainThread (async () =>
			{
				await TransferToStatusPage(K.status_PaymentCancelled);
			});

			return true;
		}

		private void btnBack_Clicked(object sender, EventArgs e)
		{
			
		}

		private void webOnNavigating(object sender, WebNavigatingEventArgs e)
		{
			var response = string.Empty;
			var currentUrl = e.Url;

			// Markers are matched as lowercase substrings in this order, and only the first match
			// acts; a URL holding both "fail" and "cancel" reports the contact-support error. URLs
			// with no marker do nothing.
			if (currentUrl.ToLower().Contains("parking_success"))
			{
				response = string.Format(K.status_SuccessfullyParked);
				SendToSuccessPage(response);
			}
			else if (currentUrl.ToLower().Contains("newcardadded"))
			{
				response = string.Format(K.status_CardStored);
				SendToSuccessPage(response);
			}
			else if (currentUrl.ToLower().Contains("topup_success"))
			{
				SendToSuccessPage(K.status_TopupSuccessful);
			}
			else if (currentUrl.ToLower().Contains("fail"))
			{
				SendToSuccessPage(K.warning_ContactSupport_ErrorHappened);
			}
			else if (currentUrl.ToLower().Contains("cancel"))
			{
				SendToSuccessPage(K.status_PaymentCancelledMessage);
			}
			else if (currentUrl.ToLower().Contains("reservationbooking_success"))
			{
				SendToSuccessPage(K.status_ReservationSuccess);
			}
		}

		private async Task TransferToStatusPage(string msg)
		{
			Settings.StatusPageMessage = msg;
			await Shell.Current.GoToAsync("status");
		}

		private void webOnEndNavigating(object sender, WebNavigatedEventArgs e)
		{
		}

		async void SendToSuccessPage(string msg)
		{
			await TransferToStatusPage(msg);
		}
	}
}
