/*
 * Holds the feature switches and extra settings that decide which parts of the app are on, plus a
 * wrapper that pairs them with a status result. Every switch starts false and both strings start
 * empty. An instance that is never filled in therefore reports every feature off. The wrapper
 * builds its status with RCResponse(false) and a fresh settings object, so neither member is null
 * after construction.
 */
namespace CalraRa.Models
{
    public class AppControlSettings
    {
        public bool on_parking { get; set; }
        public bool on_parkInFuture { get; set; }
        public bool on_tolling { get; set; }
        public bool on_reservations { get; set; }
        public bool on_bikeparking { get; set; }
        public bool on_parking_offstreet_tag { get; set; }
        public bool on_parking_offstreet_anpr { get; set; }
        public bool on_sensors { get; set; }
		public bool on_googlepay { get; set; }
		public bool on_applepay { get; set; }
		public bool on_zoneCityList { get; set; }
        public bool on_MapOverlay { get; set; }
        public bool on_permitControls { get; set; }
        public bool on_calraRaTopUpFee { get; set; }
		/// <summary>
		/// Raw text kept as a string; nothing here parses it.
		/// </summary>
		public string json_AdditionalSettings { get; set; }
        /// <summary>
        /// Kept as text next to the on_calraRaTopUpFee switch, not as a number.
        /// </summary>
        public string calraRaTopUpFee { get; set; }

        public AppControlSettings()
        {
            on_parking = false;
            on_parkInFuture = false;
            on_tolling = false;
            on_reservations = false;
            on_bikeparking = false;
            on_parking_offstreet_tag = false;
            on_parking_offstreet_anpr = false;
            on_sensors = false;
            on_googlepay = false;
            on_applepay = false;
            on_zoneCityList = false;
            on_MapOverlay = false;
            on_permitControls = false;
            on_calraRaTopUpFee = false;
            json_AdditionalSettings = "";
            calraRaTopUpFee = "";
        }
    }

    public class AppControlSettingsResponse
    {
        public RCResponse status { get; set; }
        public AppControlSettings appSettings { get; set; }

        public AppControlSettingsResponse()
        {
            status = new RCResponse(false);
            appSettings = new AppControlSettings();
        }
    }
}
