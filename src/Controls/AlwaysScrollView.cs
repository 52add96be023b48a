/*
 * A ScrollView subclass that adds no members or behavior of its own.
 */
using Microsoft.Maui.Controls;

namespace CalraRa.Controls;

internal class AlwaysScrollView : ScrollView
{
	public AlwaysScrollView()
	{
	}
}
