/*
 * Describes a named sensor area: its ID, title, a radius in miles, a map zoom value and a
 * SensorGPSPosition.
 */
namespace CalraRa.Models.SpacefinderModels
{
    public class SensorArea
    {
        public int sensorAreaID { get; set; }
        public string title { get; set; }
        public double radiusMiles { get; set; }
        public double mapZoom { get; set; }
        public SensorGPSPosition areaGPS { get; set; }

        #region Constructors
        public SensorArea()
        {
            sensorAreaID = 0;
            title = "";
            // Defaults are a 10-mile radius and a zoom of 0.45, not zero, so a new area is not
            // zero-sized.
            radiusMiles = 10;
            mapZoom = 0.45;
            areaGPS = new SensorGPSPosition();
        }

        /// <summary>
        /// Keeps the passed SensorGPSPosition object rather than a copy.
        /// </summary>
        public SensorArea(int _sensorAreaID, string _title, double _radiusMiles, double _mapZoom, SensorGPSPosition _areaGPS)
        {
            sensorAreaID = _sensorAreaID;
            title = _title;
            radiusMiles = _radiusMiles;
            mapZoom = _mapZoom;
            areaGPS = _areaGPS;
        }

        #endregion
    }
}
