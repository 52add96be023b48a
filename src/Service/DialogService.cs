/*
 * Forwards action-sheet and confirm prompts to the current application's main page, so callers can
 * show dialogs through IDialogService.
 */
using System;
using Microsoft.Maui.Controls;

namespace CalraRa.Service;


public class DialogService : IDialogService
{
    public async Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
    {
        // The null-forgiving operators assume an application and a main page already exist; if
        // either is null, a NullReferenceException is thrown.
        return await Application.Current!.MainPage!.DisplayActionSheet(title, cancel, destruction, buttons);
    } 
	public async Task<bool> DisplayConfirm(string title, string message, string accept, string cancel)
	{
        return await Application.Current!.MainPage!.DisplayAlert(title, message, accept, cancel);
    }
}
