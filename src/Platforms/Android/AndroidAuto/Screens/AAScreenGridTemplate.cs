/*
 * Android Auto screen showing a grid with one fixed item titled "Accessible Spaces", under the
 * title "Grid" with a back header action.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;

namespace CalraRa.Platforms.Android.AndroidAuto.Screens
{
    /// <summary>
    /// Android Auto screen showing a grid template.
    /// </summary>
    class AAScreenGridTemplate : Screen
    {
        public AAScreenGridTemplate(CarContext carContext) : base(carContext)
        {
        }

        /// <summary>
        /// Builds a new template on every call, always with the same fixed content. No click
        /// listener is set on the item, so tapping it does nothing.
        /// </summary>
        public override ITemplate OnGetTemplate()
        {
            ItemList itemList = new ItemList.Builder().AddItem(new GridItem.Builder().SetTitle("Accessible Spaces").Build()).Build();
            return new GridTemplate.Builder().SetHeaderAction(AndroidX.Car.App.Model.Action.Back).SetTitle("Grid").SetSingleList(itemList).Build();
        }
    }
}
