/*
 * Android Auto screen showing one fixed message about finding accessible spaces, titled "Message",
 * with a back header action and no other actions.
 */
using AndroidX.Car.App;
using AndroidX.Car.App.Model;

namespace CalraRa.Platforms.Android.AndroidAuto.Screens
{
    /// <summary>
    /// Android Auto screen showing a message template.
    /// </summary>
    class AAScreenMessageTemplate : Screen
    {
        public AAScreenMessageTemplate(CarContext carContext) : base(carContext)
        {
        }

        public override ITemplate OnGetTemplate()
        {
            return new MessageTemplate.Builder("Find accessible spaces near you.").SetHeaderAction(AndroidX.Car.App.Model.Action.Back).SetTitle("Message").Build();
        }
    }
}
