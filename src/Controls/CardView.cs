/*
 * A Frame subclass that zeroes its padding, so content fills the frame to its border.
 */
namespace CalraRa.Controls;

public class CardView : Frame
{
	public CardView()
	{
		Padding = 0;
	}
}
