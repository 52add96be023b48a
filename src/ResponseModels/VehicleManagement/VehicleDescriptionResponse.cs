/*
 * Status plus a vehicle description, both created in the constructor so neither starts null.
 */
using CalraRa.Models.Vehicle;

namespace CalraRa.ResponseModels.VehicleManagement
{
    public class VehicleDescriptionResponse
    {
		public RCResponse status { get; set; }
		public VehicleDescription details { get; set; }
		public VehicleDescriptionResponse()
		{
			status = new RCResponse();
            details = new VehicleDescription();
		}
    }
}
