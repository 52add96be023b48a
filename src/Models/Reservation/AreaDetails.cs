/*
 * Describes one area's settings: its Area, a currency ID, which customer data it requires, whether
 * account login is allowed, terms, directions, map and FAQ links, and page layout.
 */
namespace CalraRa.Models.Reservation
{
    public class AreaDetails
    {
        public Area area { get; set; }
        public int currencyID { get; set; }
        public bool requiresContactDetails { get; set; }
        public bool requiresVRN { get; set; }
        public bool requiresMobile { get; set; }
        public bool allowsUserAccountLogin { get; set; }
        public string termsAndConditions { get; set; }
        public string directions { get; set; }
        public string mapURI { get; set; }
        public string faqURI { get; set; }
        public AreaLayout layout { get; set; }

        public AreaDetails()
        {
            area = new Area();
            // currencyID defaults to 3, not 0; code that reads it before the real details are
            // filled in gets that value.
            currencyID = 3;
            requiresContactDetails = false;
            requiresVRN = false;
            requiresMobile = false;
            allowsUserAccountLogin = false;
            termsAndConditions = "";
            directions = "";
            mapURI = "";
            faqURI = "";
            layout = new AreaLayout();
        }
    }
}
