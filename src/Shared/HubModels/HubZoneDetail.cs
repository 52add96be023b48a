/*
 * Holds a zone's pricing and schedule and builds display text from them. ReturnListOfDurations
 * steps from the minimum to the maximum unit duration to make HubDuration choices, each labelled
 * by ReturnDescriptionTime. ReturnDescriptionTime rewrites minute counts of an hour or more as
 * hours and minutes. ReturnZoneHourDisplay matches today's weekday against the active days. Both
 * public methods read the HubZoneDetail passed in, not this instance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CalraRa.Helpers;
using static Microsoft.Maui.ApplicationModel.Permissions;
using static System.Net.Mime.MediaTypeNames;

namespace CalraRa.Shared.HubModels
{
    public class HubZoneDetail
    {
        public HubZoneDetail()
        {
            zone = new HubZone();
            timeUnit = new HubTimeUnit();
            minUnitDuration = 0.0;
            maxUnitDuration = 0.0;
            operationPeriod = new HubZoneOperationPeriod();
            pricePerTimeUnit = 0.0;
            maxTariff = 0.0;
            currency = new HubCurrency();

        }
        public HubZone zone { get; set; }
        public HubTimeUnit timeUnit { get; set; }
        public double minUnitDuration { get; set; }
        public double maxUnitDuration { get; set; }
        public HubZoneOperationPeriod operationPeriod { get; set; }
        public double pricePerTimeUnit { get; set; }
        public double maxTariff { get; set; }
        public HubCurrency currency { get; set; }

        /// <summary>
        /// JsonIgnore keeps this out of Newtonsoft serialization in both directions, so it holds
        /// only text set locally.
        /// </summary>
        [JsonIgnore] //local UI use only
        public string zoneHours { get; set; }
        

        /// <summary>
        /// Steps up in units of the minimum and always ends on the maximum. Min 15 and max 60 give
        /// 15, 30, 45, 60. Min 20 and max 50 give 20, 40, 50, because the step to 60 is clamped.
        /// </summary>
        public List<HubDuration> ReturnListOfDurations(HubZoneDetail z)
        {
            List<HubDuration> lstDurations = new List<HubDuration>();
            decimal min = (decimal)z.minUnitDuration;
            decimal max = (decimal)z.maxUnitDuration;

            // With the constructor defaults both values are zero, so the list holds one
            // zero-length entry.
            if (min == max)
            {
                //only 1 duration
                lstDurations.Add(new HubDuration(min, ReturnDescriptionTime(min, z.timeUnit)));
            }
            else
            {
                // A zero min with a different max makes this decimal division throw
                // DivideByZeroException. A min above max gives a ratio below 1, so the list holds
                // only max.
                decimal valueSteps = max / min;

                decimal durVal = 0;
                for (int i = 0; i <= valueSteps; i++)
                {
                    //add time unit within range (ie every 15 mins)
                    durVal = durVal + min;
                    // When the total reaches max it is clamped and i jumps to the step count, so
                    // the loop's i++ then ends the loop and max is added once.
                    if (durVal >= max)
                    {
                        //last duration
                        durVal = max;
                        i = (int)valueSteps;
                    }
                    lstDurations.Add(new HubDuration(durVal, ReturnDescriptionTime(durVal, z.timeUnit)));
                }
            }
            return lstDurations;
        }

        private string ReturnDescriptionTime(decimal dur, HubTimeUnit units)
        {
            string output = dur.ToString() + " " + units.unitName;
            if(dur > 1)
            {
                output = output + "s";
            }
            // Units whose name contains "min" are rewritten once dur is 60 or more, with dur
            // truncated to whole minutes. 90 gives "1 hour 30 minutes" and 120 gives "2 hours".
            if(units.unitName.ToLowerInvariant().Trim().Contains("min") && (dur >= 60) )
            {
                //convert to hours/mins format
                TimeSpan dblTime = TimeSpan.FromMinutes((int)dur);
                int hours = (int)dblTime.TotalHours;
                int mins = dblTime.Minutes;
                string displayHour = "hour";
                string displayMinute = "minute";
                string displayHourSeconday = string.Empty;
                string displayMinuteSeconday = string.Empty;
              
                string displayComp = string.Empty;

                if (hours > 1)
                {
                    displayHourSeconday = "s";
                }
                if(mins>0)
                {
                    if(mins>1)
                    {
                        displayMinuteSeconday = "s";
                    }
                    displayComp = " " + mins.ToString() + " " + displayMinute + displayMinuteSeconday;
                }
                if (hours > 0)
                {
                   
                    output = hours.ToString() + " " + displayHour + displayHourSeconday + displayComp;
                }
                else
                {
                   
                    output = displayComp;
                }
            }
            return output;
        }

        /// <summary>
        /// Returns "Hours (08:00 - 20:00)"-style text when today is an active day, "( Currently
        /// Closed )" when it is not, and empty text for a null z. The current time and inactiveDays
        /// are not checked. The result is returned, not stored in zoneHours.
        /// </summary>
        public string ReturnZoneHourDisplay(HubZoneDetail z)
        {
            string zoneHours = string.Empty;

            //ie Hours (08:00 - 20:00) ( 0800 - 2000)
            bool isOpenToday = false;
            // DayOfWeek converts to 0 for Sunday through 6 for Saturday, so dayID values must
            // follow that numbering to match.
            int currentDay = (int) DateTime.Now.DayOfWeek;
            if (z != null)
            {
                if (z.operationPeriod != null)
                {
                    if (z.operationPeriod.activeDays!=null)
                    {
                        foreach(HubActiveDay a in z.operationPeriod.activeDays)
                        {
                            if(a!=null)
                            {
                                if(a.dayID == currentDay)
                                {
                                    isOpenToday = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // isOpenToday is true only when operationPeriod is non-null, which the formatting
                // below relies on.
                if(isOpenToday)
                {
                    // active today
                    zoneHours = String.Format("Hours ({0} - {1})",
                        (FormattingHelper.PadZero(z.operationPeriod.openingHour) + ":" + FormattingHelper.PadZero(z.operationPeriod.openingMinute)),
                        (FormattingHelper.PadZero(z.operationPeriod.closingHour) + ":" + FormattingHelper.PadZero(z.operationPeriod.closingMinute)));
                }
                else
                {
                    //inactive today
                    zoneHours = "( Currently Closed )";
                }
            }
            return zoneHours;
        }
    }
}
