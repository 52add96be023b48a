#pragma warning disable 1591

namespace CalraRa {
	
	
	/// <summary>
	/// Helper class to get access to the <c>Microsoft.Maui.Resource</c> class.
	/// </summary>
	public class Resource : global::_Microsoft.Android.Resource.Designer.ResourceConstant {
	}
}
#pragma warning restore 1591
