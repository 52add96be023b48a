namespace CalraRa.Models;

/// <summary>
/// Enum for the diffrent Information contents
/// </summary>
public enum InfoContentType
{
    About,
    Terms,
    Privacy
}
