/*
 * Fetches the list of accessible sensors for an in-car display, without the loading dialogs or
 * error popups of the other view models. Failures come back inside the response status rather than
 * as exceptions.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using CalraRa.Service;
using MvvmHelpers;
using Acr.UserDialogs;
using CalraRa.Models.SpacefinderModels;
using CalraRa.ResponseModels;
using CalraRa.Models;
using Newtonsoft.Json;


namespace CalraRa.ViewModels
{
    /// <summary>
    /// this class only used for Carplay integration as sensors and carplay dont mix
    /// </summary>
    public class CarPlaySensorViewModel
    {
        private IRestService _api;

        public CarPlaySensorViewModel()
        {
            _api = ServiceHelper.GetService<IRestService>();
        }

        /// <summary>
        /// authenticated list of accessible sensors
        /// </summary>
        /// <returns></returns>
        public async Task<SensorLocationDataResponse> GetAccessibleSensorsForCity()
        {
            SensorLocationDataResponse dr = new SensorLocationDataResponse();

            try
            {
                // When offline, no request is made; the status carries code -1 and a message.
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    dr = await _api.Sensor_Accessible_List("0");
                }
                else
                {
                    dr.status = new RCResponse(_rc: -1, _response: "No Internet Access");
                }
            }
            catch (Exception)
            {
                // Any request failure becomes code -2, so callers can tell it apart from the
                // offline case.
                dr.status = new RCResponse(_rc: -2, _response: "A request error has occurred, please try again later.");
            }


            return dr;
        }
    }
}
