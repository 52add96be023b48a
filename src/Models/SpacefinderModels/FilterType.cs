/*
 * Pairs a ShowThis flag with the SensorType it applies to.
 */
using System.Net.Http.Json;
using Microsoft.Maui.Controls.Internals;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CalraRa.Models.SpacefinderModels
{
    public class FilterType
    {
        public bool ShowThis { get; set; }
        public SensorType sensorType { get; set; }

        public FilterType()
        {
            ShowThis = false;
            sensorType = new SensorType();
        }

        //constructor
        public FilterType(bool _showThis, SensorType _sensorType)
        {
            // Keeps the given SensorType object itself, so filters built from one instance share
            // it; the parameterless constructor makes a new one with ShowThis false.
            ShowThis = _showThis;
            sensorType = _sensorType;
        }
    }
}
