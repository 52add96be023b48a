/*
 * Shows terms in a web view, rendering the string as HTML when it contains HTML elements and
 * otherwise loading it as a URL, and makes the toolbar Done button close the modal page.
 */
#pragma warning disable

namespace CalraRa;

using CalraRa.Helpers;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class TermsAndConditionsPage : ContentPage
{
    public TermsAndConditionsPage()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Any string without HTML elements goes to DisplayURL, so plain text is loaded as an address.
    /// </summary>
    public TermsAndConditionsPage(string terms)
    {
        InitializeComponent();

        if (HTMLOrStringHelper.ContainsHTMLElements(terms))
        {
            this.DisplayHTML(terms);
        }
        else
        {
            this.DisplayURL(terms);
        }

    }

    void DisplayURL(string url)
    {
        // On null or empty input neither the browser source nor the Done command is set here.
        if (!string.IsNullOrEmpty(url))
        {
            //Function to dynamically update the browser source
            this.Browser.Source = new UrlWebViewSource() { Url = url.Trim() };
            // PopModalAsync expects this page to have been pushed modally.
            ToolbarDone.Command = new Command(async () => { await this.Navigation.PopModalAsync(); });
        }
    }

    void DisplayHTML(string html)
    {
        if (!string.IsNullOrEmpty(html))
        {
            //Function to dynamically update the browser source
            this.Browser.Source = new HtmlWebViewSource { Html = html };
            ToolbarDone.Command = new Command(async () => { await this.Navigation.PopModalAsync(); });
        }
    }
}
