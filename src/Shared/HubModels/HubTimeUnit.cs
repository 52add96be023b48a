/*
 * A time unit given by ID and name. ReturnDescriptionTime appends unitName to duration numbers.
 */
namespace CalraRa.Shared.HubModels
{
    public class HubTimeUnit
    {
        public HubTimeUnit()
        {
            unitID = 0;
            unitName = "";
        }
        public int unitID { get; set; }
                public string unitName { get; set; }
    }
}
