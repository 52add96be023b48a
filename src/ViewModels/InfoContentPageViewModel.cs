/*
 * Loads the About, Terms or Privacy content chosen at construction and classifies it for display.
 * GetDisplayContentCommand runs GatherInformation, which fetches the content through
 * GatherInformationFromType and sets IsHTMLContent or IsURL for the view to pick from. AppVersion
 * builds a display string from the app name, the app version and an API suffix.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CalraRa.Models;
using CalraRa.Service;
using CalraRa.Service.Interfaces;
using CalraRa.Shared.Models.VehicleManagement.Response;
using System.Windows.Input;

namespace CalraRa.ViewModels;

public class InfoContentPageViewModel : ViewModelBase
{
    #region construct

    private bool canExecute = true;
    IRestService _api;
    InfoContentType selectedType { get; set; }
    
    private InformationContentResponse content = new InformationContentResponse();
    public InformationContentResponse Content
    {
        get => content;
        set => SetProperty(ref content, value);
    }
    private bool isHTMLContent;
    public bool IsHTMLContent
    {
        get => isHTMLContent;
        set => SetProperty(ref isHTMLContent, value);
    }
    private bool isURL;
    public bool IsURL
    {
        get => isURL;
        set => SetProperty(ref isURL, value);
    }
    /// <summary>
    /// The suffix is "2" only when Settings.APIAddress exactly equals one fixed address, and "1"
    /// otherwise. This gives text such as "Name (v1.2.0-2)".
    /// </summary>
    public string AppVersion
    {
        get
        {
            var apiVersion = "1";
            if (Settings.APIAddress == "https://api2.parkingservice.example/PRTAPI/")
            {
                apiVersion = "2";
            }

            var returnValue = string.Format("{0} (v{1}-{2})", AppInfo.Name, AppInfo.Version, apiVersion);

            return returnValue;
        }
    }

    /// <summary>
    /// Each read of this property creates a new Command instance.
    /// </summary>
    public ICommand GetDisplayContentCommand
    {
        get
        {
            return new Command(async () => await GatherInformation());
        }
    }
    
    public InfoContentPageViewModel(INavigation navigation, InfoContentType type) : base(navigation)
    {
        selectedType = type;
        _api = ServiceHelper.GetService<IRestService>();
    }
    
    #endregion

    #region get DisplayMessage

    public async Task GatherInformation()
    {
        // Values are assigned through the properties below, so bound views get change notification
        // for Content, IsHTMLContent and IsURL.
        Content = await GatherInformationFromType();

        if (content != null)
        {
            if(content.status.success)
            { 
                if(content.isHTML)
                {
                    IsHTMLContent = true;
                }
                // Only load a WebView in these cases
                else if(!string.IsNullOrEmpty(content.content))
                {
                    if(content.content.ToLowerInvariant().Trim().Contains("https://"))
                    {
                        IsURL = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Any other type value returns an empty response without making a request.
    /// </summary>
    public async Task<InformationContentResponse> GatherInformationFromType()
    {
        switch(selectedType)
        {
            case InfoContentType.About:
                return await _api.PageContent_About();

            case InfoContentType.Terms:
                return await _api.PageContent_Terms();

            case InfoContentType.Privacy:
                return await _api.PageContent_Privacy();

            default:
                return new InformationContentResponse();
        }
    }

    #endregion


}
