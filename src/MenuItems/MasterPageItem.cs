/*
 * Describes one menu entry: its title, group, sort order, icon, target page type and whether it is
 * shown.
 */
namespace CalraRa.MenuItems
{
    public class MasterPageItem
    {
        public string Title { get; set; }
        public string GroupTitle { get; set; }
        public int OrderID { get; set; }
        public string Icon { get; set; }
        public System.Type TargetType { get; set; }
        public bool IsVisible { get; set; }
    }
}
