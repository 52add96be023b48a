/*
 * A zone's weekly schedule: lists of active and inactive days, and opening and closing times held
 * as separate hour and minute values, all zero by default.
 */
using System.Collections.Generic;

namespace CalraRa.Shared.HubModels
{
    public class HubZoneOperationPeriod
    {
        public HubZoneOperationPeriod()
        {
            activeDays = new List<HubActiveDay>();
            inactiveDays = new List<HubInactiveDay>();
            openingHour = 0;
            openingMinute = 0;
            closingHour = 0;
            closingMinute = 0;
        }
        public List<HubActiveDay> activeDays { get; set; }
        public List<HubInactiveDay> inactiveDays { get; set; }
        public int openingHour { get; set; }
        public int openingMinute { get; set; }
        public int closingHour { get; set; }
        public int closingMinute { get; set; }
        /// <summary>
        /// The constructor does not set this, so it stays null unless it is assigned or
        /// deserialized.
        /// </summary>
        public List<HubZoneAdditionalInformation> additionalInformation { get; set; }
    }
}
