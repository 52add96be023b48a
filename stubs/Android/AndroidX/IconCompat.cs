// Stand-in for AndroidX.Core.Graphics.Drawable.IconCompat (AndroidX Core binding) so the Android
// Auto code compiles and runs on net10.0. An icon is the resource id it was made from.
namespace AndroidX.Core.Graphics.Drawable
{
    public sealed class IconCompat : Java.Lang.Object
    {
        public const int TypeResource = 2;

        private IconCompat(int resId) { ResId = resId; }

        public int ResId { get; }

        public int Type => TypeResource;

        public static IconCompat CreateWithResource(global::Android.Content.Context context, int resId) => new IconCompat(resId);

        public override string ToString() => $"icon 0x{ResId:X8}";
    }
}
