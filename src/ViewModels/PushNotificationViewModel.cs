/*
 * Sends the device's push token to the server, and clears PushTokenNeedsUpdating in Settings once
 * the server accepts it.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using CalraRa.RequestModels;
using CalraRa.ResponseModels;
using CalraRa.Service;

namespace CalraRa.ViewModels
{
    public class PushNotificationViewModel : ViewModelBase
    {
        private IRestService _api;

        public PushNotificationViewModel() : base(null)
        {
            _api = ServiceHelper.GetService<IRestService>();

        }

    

        /// <summary>
        /// Returns without calling the server when the auth token or push token in Settings is
        /// empty. A failed response or an exception leaves PushTokenNeedsUpdating unchanged.
        /// </summary>
        public async Task SendToken()
        {
            try
            {
                if (string.IsNullOrEmpty(Settings.UserAuthenticationToken))
                    return;

                if (string.IsNullOrEmpty(Settings.PushToken))
                    return;



                PushTokenRequest request = new PushTokenRequest
                {
                    token = Settings.PushToken
                };


                RCResponse result = await _api.PushNotification_SendTokenToServer(request);

                if (result.success == true)
                {
                    // Cleared only on a successful response.
                    Settings.PushTokenNeedsUpdating = false;
                }
            }
            catch (Exception e)
            {
                CrashError(e);
            }
        }

    }
}
