using CalraRa.Helpers;
using Newtonsoft.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using System.Net.Http.Json;
using Microsoft.Maui.Graphics;

namespace CalraRa.Models.SpacefinderModels
{
    /// <summary>
    /// A bay sensor. Its favourite state raises change notices for the view, while the subtitle
    /// getters work out status and distance again on each read.
    /// </summary>
    public class Sensor :ObservableObject
    {
        #region GeneralInfo

        public int sensorLocationID { get; set; }
        public int sensorID { get; set; }
        public int cityID { get; set; }
        public SensorType sensorType { get; set; }
        public SensorGPSPosition sensorGPSPosition { get; set; }
        public SensorExtraInformation sensorExtraInformation { get; set; }
        public SensorStatus sensorStatus { get; set; }
        [JsonIgnore]
        public double distanceInKms { get; set; }

        //add a nice lil title bar so we dont HAVE to modify all the strings everywhere, trying to keep same design and requirement as reference vs supporting alot of devices
        public string sensorSubTitle
        {
            // Each read calls GetDistance, which may read the stored user location again.
            get
            {
                return GetStatusAndDistance();
          
            }
        }

        public string sensorSubTitleStatus
        {
            get
            {
                return GetStatusDisplay();
          
            }
        }

        public string sensorSubTitleDistance
        {
            get
            {
                return GetDistanceDisplay();
            }
        }
        #endregion


        private Microsoft.Maui.Graphics.Color starColour = K.lightgreycolor;
        bool isInFavList;
        /// <summary>
        /// Starts true to match Favourited starting false; code that sets one of the pair has to
        /// set the other too.
        /// </summary>
        bool isNotInFavList = true;
        string favbtnText = K.sMarkAsFav;

        public bool Favourited
        {
            get => isInFavList;
            set => SetProperty(ref isInFavList, value);
        }

      
        public bool NotFavourited
        {
            get => isNotInFavList;
            set => SetProperty(ref isNotInFavList, value);
        }


        public string FavouriteButtonText
        {
            get => favbtnText;
            set => SetProperty(ref favbtnText, value);
        }
        public Microsoft.Maui.Graphics.Color StarColor
        {
            get => starColour;
            set => SetProperty(ref starColour, value);

        }


        #region Constructor
        public Sensor()
        {
            sensorLocationID = 0;
            sensorID = 0;
            cityID = 0;
            sensorType = new SensorType();
            sensorGPSPosition = new SensorGPSPosition();
            sensorExtraInformation = new SensorExtraInformation();
            sensorStatus = new SensorStatus();
        }
    
        #endregion
    



             #region Methods

        /// <summary>
        /// Returns the distance in km from the sensor. When both arguments are 0 it uses the stored
        /// user location, and it returns 0 when no location is known.
        /// </summary>
        public double GetDistance(double fromLat = 0, double fromLong = 0)
        {
            double distanceInKms = 0;
            //get current position, pass to method below
            if (fromLat == 0 && fromLong == 0)
            {
                Microsoft.Maui.Devices.Sensors.Location userLocation = GpsHelper.DeserializeAndReturnUserLocation();
         
                if (userLocation != null)
                {
                    fromLat = userLocation.Latitude;
                    fromLong = userLocation.Longitude;
                }
            }

            //if user has location enabled in the app, then do the distance calc
            if (fromLat != 0 && fromLong != 0)
            {
                distanceInKms = GpsHelper.CalculateDistanceToRegionHelper(sensorGPSPosition.latititude, sensorGPSPosition.longitude, fromLat, fromLong);
            }      
            //else the location will have a value of 0 (but that should never happen seeing as we dont let user enter the map without dictating they should turn on GPS)
            return distanceInKms;
        }

        /// <summary>
        /// Returns an empty string when the distance is 0, so the text disappears when there is no
        /// location.
        /// </summary>
        public string GetDistanceDisplay()
        {
            double distance = GetDistance();
            string sdistanceDisplay = "";

            if (distance > 0)
            {
                // Works the distance out a second time and prints it in full precision, for
                // example "Distance: 1.2345km".
                sdistanceDisplay = "Distance: " + GetDistance().ToString() + "km";
            }


            return sdistanceDisplay;
        }

        public string GetStatusDisplay()
        {
            // A null name from the helper becomes an empty string.
            return GpsHelper.SensorOccupanyNameHelper(this.sensorStatus.isOccupied) ?? "";
        }


        /// <summary>
        /// Starts with two spaces for the layout, then adds the status and, when the distance is
        /// greater than 0, the distance.
        /// </summary>
        public string GetStatusAndDistance()
        {
            double distance = GetDistance();
            string statusAndDistanceDisplay = "  ";

            //presumably if they have no GPS then this is null(but should be enforced on app startup anyways)
            statusAndDistanceDisplay += GpsHelper.SensorOccupanyNameHelper(this.sensorStatus.isOccupied);

            if(distance > 0)
            {
                statusAndDistanceDisplay = statusAndDistanceDisplay + " - Distance: " + GetDistance().ToString() + "km";
            }
            

            return statusAndDistanceDisplay;
        }

        #endregion
    }
}
