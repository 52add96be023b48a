/*
 * Pairs a userReference with a TollTagDetails object, both set non-null by the constructor.
 */
namespace CalraRa.Models
{
    public class UpdateTollTagRequest
    {
        public string userReference { get; set; }
        public TollTagDetails tollTagDetails { get; set; }

        public UpdateTollTagRequest()
        {
            userReference = "";
            tollTagDetails = new TollTagDetails();
        }
    }
}
