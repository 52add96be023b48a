/*
 * Abstracts user prompts: a confirm answered as a bool, and an action sheet answered with a
 * string.
 */
namespace CalraRa.Service;

public interface IDialogService
{
    Task<bool> DisplayConfirm(string title, string message, string accept, string cancel);
    Task<string> DisplayActionSheet(string title, string cancel, string destruction,
        params string[] buttons);
}
