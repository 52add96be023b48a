/*
 * Decides which cached important notice to show, if any, and records when one has been viewed.
 * GetImportantNotice picks the first eligible notice from the list held in Settings and fills the
 * content, title, button and checkbox properties; if no notice is eligible, it moves straight on
 * to the final shell. ProceedCommand enforces the checkbox when one is required and stores a
 * viewed record. It reports the view to the API when the notice asks for that, then replaces
 * MainPage. The notice list and the viewed records live in Settings and are deserialized again on
 * each use.
 */
using System.Drawing;
using CommunityToolkit.Mvvm.ComponentModel;
using CalraRa.Models;
using CalraRa.Service;
using CalraRa.Service.Interfaces;
using CalraRa.Shared.Models.VehicleManagement.Response;
using Acr.UserDialogs;
using System.Windows.Input;

namespace CalraRa.ViewModels;

public class ImportantNoticePageViewModel : ViewModelBase
{
    #region construct

    private bool canExecute = true;
    IRestService _api;
    InfoContentType selectedType { get; set; }

    private ImportantNotice content = new ImportantNotice();
    public  ImportantNotice Content
    {
        get => content;
        set => SetProperty(ref content, value);
    }
    private bool isHTMLContent;
    public  bool IsHTMLContent
    {
        get => isHTMLContent;
        set => SetProperty(ref isHTMLContent, value);
    }
    private bool isURL;
    public  bool IsURL
    {
        get => isURL;
        set => SetProperty(ref isURL, value);
    }
    private string btnText;
    public  string BtnText
    {
        // A null button text falls back to "Continue", so bindings never receive null.
        get => btnText ?? "Continue";
        set => SetProperty(ref btnText, value);
    }
    private string checkboxLabel;
    public  string CheckboxLabel
    {
        get => checkboxLabel ?? "";
        set => SetProperty(ref checkboxLabel, value);
    }
    private bool checkboxAccepted;
    public  bool CheckboxAccepted
    {
        get => checkboxAccepted;
        set => SetProperty(ref checkboxAccepted, value);
    }
    private bool requiresCheckbox;
    public  bool RequiresCheckbox
    {
        get => requiresCheckbox;
        set => SetProperty(ref requiresCheckbox, value);
    }
    
    /// <summary>
    /// Each read of this property creates a new Command instance.
    /// </summary>
    public ICommand GetDisplayContentCommand
    {
        get
        {
            return new Command(async () => await GetImportantNotice());
        }
    }
    public ICommand ProceedCommand
    {
        get
        {
            return new Command(async () => await MarkAsReadAndContinue());
        }
    }
    
    public ImportantNoticePageViewModel(INavigation navigation) : base(navigation)
    {
        Title = "";
        _api  = ServiceHelper.GetService<IRestService>();
    }

    #endregion

    /// <summary>
    /// When a checkbox is required, proceeding depends only on CheckboxAccepted. A failed response
    /// from marking the notice only shows a toast; navigation still goes ahead.
    /// </summary>
    private async Task MarkAsReadAndContinue()
    {
        var doProceed = true;

        // If checkbox is required then let's consider it is for the user to confirm they have read and accepted
        if (RequiresCheckbox)
        {
            doProceed = CheckboxAccepted;
        }

        if (doProceed)
        {
            var rcResponse = await MarkImportantNoticeAsViewed();
            if(rcResponse != null)
            {
                if (!rcResponse.success)
                {
                    ShowToastNotice(rcResponse.response);
                }
            }
            ContinueToFinalDestination();
        }
        else
        {
            // The alert uses Content.checkboxLabel directly rather than the CheckboxLabel property
            // with its empty-string fallback.
            var msg = "The " + Content.checkboxLabel + " indicator has not been selected.";
            Acr.UserDialogs.UserDialogs.Instance.Alert(msg, null, null);
        }
    }

    private void ShowToastNotice(string txt)
    {
        // The toast shows black text on a white background for two seconds.
        var toastConfig = new ToastConfig(txt)
                          {
                              Duration          = TimeSpan.FromSeconds(2),
                              MessageTextColor = System.Drawing.Color.Black,
                              BackgroundColor  = System.Drawing.Color.White
                          };

        UserDialogs.Instance.Toast(toastConfig);
    }

    #region navigation

    private void NotingToShowContinue()
    {
        ContinueToFinalDestination();
    }

    /// <summary>
    /// A non-empty stored token leads to AppShell; otherwise GotoLoginShell is shown. Replacing
    /// MainPage discards the current navigation stack.
    /// </summary>
    private void ContinueToFinalDestination()
    {
        if (!string.IsNullOrEmpty(Settings.UserAuthenticationToken))
        {
            Application.Current.MainPage = new AppShell();
        }
        else
        {
            Application.Current.MainPage = new GotoLoginShell();
        }

    }

    #endregion

    #region get DisplayMessage

    public async Task GetImportantNotice()
    {
        // A null result or a failed status leaves the page unchanged; only an empty notice list
        // moves straight on.
        var rcNoticeInfo = ReturnImporantNoticeList();

        if (rcNoticeInfo != null)
        {
            if(rcNoticeInfo.status.success)
            {
                if (rcNoticeInfo.notices.Count() > 0)
                    {
                    // Assigns through the property so a change notification is raised for
                    // Content; the title, button and checkbox setters below also notify.
                    Content = rcNoticeInfo.notices.ToList()[0];

                    if (Content.useHTMLContent)
                    {
                        IsHTMLContent = true;
                    }
                    // Only load a WebView in these cases
                    else if(!string.IsNullOrEmpty(Content.uri))
                    {
                        if(Content.uri.ToLowerInvariant().Trim().Contains("https://"))
                        {
                            IsURL = true;
                        }
                    }

                    Title = Content.title;
                    BtnText = Content.buttonText;

                    RequiresCheckbox = Content.requiresCheckbox;
                    // CheckboxLabel is set only when a checkbox is required; otherwise its getter
                    // returns "".
                    if(RequiresCheckbox)
                       CheckboxLabel = Content.checkboxLabel;
                }
                else
                {
                    ContinueToFinalDestination();
                }
            }
        }
    }

    #endregion

    #region mark as viewed

    /// <summary>
    /// Rebuilds the viewed list and keeps only records whose reference still appears in the current
    /// notice list. Any old record for this notice is dropped, and a new one stamped with UTC now
    /// is appended. For example, viewed {A, B, C}, current notices {A, C} and viewing C give {A,
    /// C(now)}. The API is called only when recordWhenViewed is set; otherwise a locally built
    /// RCResponse(0, "") is returned.
    /// </summary>
    private async Task<RCResponse?> MarkImportantNoticeAsViewed()
    {
        var savedImportantNoticeViewedInfoList = Settings.DeserializeAndReturnViewedImportantNotices();

        var reference = Content.noticeReference.ToLowerInvariant().Trim();

        var newImportantNoticeViewedInfoList = new List<ImportantNoticeViewedInfo>();

        var exists = false;

        foreach (var importantNoticeViewedInfo in savedImportantNoticeViewedInfoList)
        {
            exists = false;
            // The notice list is deserialized again for every saved record.
            foreach (var nf in Settings.DeserializeAndReturnListImportantNoticesToView().notices)
            {
                if (nf.noticeReference.ToLowerInvariant().Trim() == importantNoticeViewedInfo.noticeReference.ToLowerInvariant().Trim())
                {
                    exists = true;
                    break;
                }
            }

            if (importantNoticeViewedInfo.noticeReference.ToLowerInvariant().Trim() != reference)
            {
                if(exists)
                    newImportantNoticeViewedInfoList.Add(importantNoticeViewedInfo);
            }
        }

        newImportantNoticeViewedInfoList.Add(new ImportantNoticeViewedInfo() { noticeReference = reference, dtViewed = DateTime.UtcNow });
        Settings.SetViewedImportantNoticeList(newImportantNoticeViewedInfoList);

        if(Content.recordWhenViewed)
            return await _api.ImportantNoticeViewed(new CalraRa.Models.ImportantNoticeViewed(Settings.UserAuthenticationToken, reference));

        return new RCResponse(0, "");
    }

    /// <summary>
    /// Returns the first notice in list order that passes the viewed-record check, as a one-item
    /// list; if none passes, a default response is returned. References are compared lowercased and
    /// trimmed.
    /// </summary>
    ImportantNoticeResponse ReturnImporantNoticeList()
    {
        ImportantNoticeResponse returnNotice = new ImportantNoticeResponse();

        bool sentForce = false;
        var rcNoticeInfo = Settings.DeserializeAndReturnListImportantNoticesToView();
        if (rcNoticeInfo.status.success)
        {
            if (rcNoticeInfo.notices.Count() > 0)
            {
                foreach (var n in rcNoticeInfo.notices)
                {

                    // sendNotice set to true keeps the notice from being returned unless sentForce
                    // is also set.
                    bool sendNotice = false;

                    // go through list of viewed notices
                    foreach (var importantNoticeViewedInfo in Settings.DeserializeAndReturnViewedImportantNotices())
                    {
                        if(importantNoticeViewedInfo.noticeReference.ToLowerInvariant().Trim() == n.noticeReference.ToLowerInvariant().Trim())
                        {
                            // A notice marked showOnce that has already been viewed is held back.
                            if(n.showOnce)
                            {
                                sendNotice = true;
                            }
                            else
                            {
                                // With hoursUntilNextShown at 24, a view 10 hours ago holds the
                                // notice back and a view 30 hours ago lets it through. A negative
                                // value takes the else branch, which also holds the notice back.
                                if (n.hoursUntilNextShown > 0)
                                {
                                    if(DateTime.UtcNow <= importantNoticeViewedInfo.dtViewed.AddHours(n.hoursUntilNextShown))
                                    {
                                        sendNotice = true;
                                    }
                                }
                                else
                                {
                                    sendNotice = true;
                                }
                            }


                            if(sendNotice)
                            {
                                // When showOnce is false and hoursUntilNextShown is 0, sentForce
                                // is set, so the notice is returned even after it has been viewed.
                                if(n.showOnce || n.hoursUntilNextShown != 0)
                                {
                                    break;
                                }
                                else
                                {
                                    sentForce = true;
                                    break;
                                }
                            }
                        }
                    }

                    // A notice with no matching viewed record keeps sendNotice false and is
                    // returned.
                    if (!sendNotice || sentForce)
                    {
                        var list = new List<ImportantNotice>();
                        list.Add(n);
                        return new ImportantNoticeResponse(new RCResponse(0,""), list);
                    }
                }
            }
        }

        return returnNotice;
    }

    #endregion
}
