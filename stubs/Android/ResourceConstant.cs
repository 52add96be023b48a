// Stand-in for the _Microsoft.Android.Resource.Designer assembly that an Android build generates
// from the app's resources, so src/Resource.Designer.cs (CalraRa.Resource) and the Android Auto
// code compile and run on net10.0. Only the ids the code names; the values follow Android's
// 0x7Ftt#### layout and stand for no real resource.
namespace _Microsoft.Android.Resource.Designer
{
    public partial class ResourceConstant
    {
        public partial class Array
        {
            /// <summary>The car hosts allowlist (AACarAppService's HostValidator in non-debuggable builds).</summary>
            public const int hosts_allowlist_sample = 0x7F030000;
        }

        public partial class Mipmap
        {
            public const int ic_launcher_foreground = 0x7F0E0000;
            public const int playstore_icon_round = 0x7F0E0001;
        }
    }
}
