/*
 * Holds whether a sensor is online and occupied, plus when its state last changed, starting false,
 * false and 1 January 1900.
 */
using System;

namespace CalraRa.Models.SpacefinderModels
{
    public class SensorStatus
    {

        public bool isOnline { get; set; }
        public bool isOccupied { get; set; }
        public DateTime lastChangedState { get; set; }

        public SensorStatus()
        {
            isOnline = false;
            isOccupied = false;
            lastChangedState = DateTime.Parse("1900-01-01");
        }
    }
}
