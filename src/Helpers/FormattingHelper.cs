/*
 * Pads values below 10 with a leading zero for clock display: 8 becomes "08", and 12 stays "12".
 */
namespace CalraRa.Helpers
{
    public static class FormattingHelper
    {
        public static string PadZero(int i)
        {
            if (i<10)
            {
                //pad
                return "0" + i.ToString();
            }
            return i.ToString();
        }
    }
}
