/*
 * Wraps a status with one ZoneExtendedDetails; the constructor creates both, so neither is null on
 * a new object.
 */
using CalraRa.Models;
using System.Net.Http.Json;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;

namespace CalraRa.Models.ResponseModels.Parking
{
    public class ParkingZoneDetailResponse
    {
        public RCResponse status { get; set; }
        public ZoneExtendedDetails details { get; set; }

        public ParkingZoneDetailResponse()
        {
            status = new RCResponse();
            details = new ZoneExtendedDetails();
        }
    }
}
