/*
 * Android Auto screen showing a pane with one row, "Accessible Spaces", under the title "Pane"
 * with a back header action. The row has no click listener, so it only displays text.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;

namespace CalraRa.Platforms.Android.AndroidAuto.Screens
{
    /// <summary>
    /// Android Auto screen showing a pane template.
    /// </summary>
    class AAScreenPaneTemplate : Screen
    {
        public AAScreenPaneTemplate(CarContext carContext) : base(carContext)
        {
        }

        public override ITemplate OnGetTemplate()
        {
            Pane pane = new Pane.Builder().AddRow(new Row.Builder().SetTitle("Accessible Spaces").Build()).Build();
            return new PaneTemplate.Builder(pane).SetHeaderAction(AndroidX.Car.App.Model.Action.Back).SetTitle("Pane").Build();
        }
    }
}
