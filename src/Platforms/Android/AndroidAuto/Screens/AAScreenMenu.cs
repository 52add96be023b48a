/*
 * Android Auto list screen titled "Menu" with four rows, one for each AAScreen value it offers.
 * Each row hands its value to a NavigationOnClickListener, together with this screen's CarContext
 * and ScreenManager, so tapping the row acts on that target.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;
using CalraRa.Platforms.Android.AndroidAuto.Enums;
using CalraRa.Platforms.Android.AndroidAuto.Listeners;

namespace CalraRa.Platforms.Android.AndroidAuto.Screens
{
    /// <summary>
    /// Android Auto menu: one row for each screen NavigationOnClickListener can push.
    /// </summary>
    class AAScreenMenu : Screen
    {
        public AAScreenMenu(CarContext carContext) : base(carContext)
        {
        }

        /// <summary>
        /// Each row gets its own listener bound to one AAScreen value, so the row tapped decides
        /// the target. The title is display text only; for example, "Accessible Spaces" maps to
        /// AAScreen.Map.
        /// </summary>
        Row MenuRow(string title, AAScreen screen)
        {
            return new Row.Builder().SetTitle(title).SetOnClickListener(new NavigationOnClickListener(CarContext, ScreenManager, screen)).Build();
        }

        public override ITemplate OnGetTemplate()
        {
            ItemList itemList = new ItemList.Builder()
                .AddItem(MenuRow("Accessible Spaces", AAScreen.Map))
                .AddItem(MenuRow("Message", AAScreen.MessageTemplate))
                .AddItem(MenuRow("Pane", AAScreen.PaneTemplate))
                .AddItem(MenuRow("Grid", AAScreen.GridTemplate))
                .Build();
            // The header shows the app icon, not the Back action that the other three screens use.
            return new ListTemplate.Builder().SetHeaderAction(AndroidX.Car.App.Model.Action.AppIcon).SetTitle("Menu").SetSingleList(itemList).Build();
        }
    }
}
