/*
 * Base for the view models: it keeps the page navigation and a crash-logging service taken from
 * the service helper, and offers a title, label text whose language follows the Irish setting, and
 * shared popup and loading helpers. CrashError shows the generic error toast and then logs the
 * exception when a logging service was found. ShowLoading and HideLoading keep IsBusy and
 * IsNotBusy in step with the loading dialog. ShowLoading hides any open loading dialog before it
 * shows its own.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Timers;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using UserDialogs = Acr.UserDialogs.UserDialogs;
using CalraRa.Service;

namespace CalraRa.ViewModels
{
    /// <summary>
    /// ObservableObject's SetProperty raises PropertyChanged only when the value actually changes,
    /// and every settable property here goes through it.
    /// </summary>
    public class ViewModelBase : ObservableObject
    {
        /// <summary>
        /// Set once in the constructor and may be null, which is why CrashError checks it before
        /// logging.
        /// </summary>
        internal IFirebaseCrashlyticsService _firebaseCrashlyticsService;
        internal INavigation Navigation { get; set; }

        /// <summary>
        /// Navigation defaults to null, so a view model built without it has no Navigation to push
        /// pages onto; the crash service is looked up for every instance.
        /// </summary>
        public ViewModelBase(INavigation navigation = null)
        {
            Navigation = navigation;
            _firebaseCrashlyticsService = ServiceHelper.GetService<IFirebaseCrashlyticsService>();
        }

        string title;
        public string Title
        {
            // Gives an empty string rather than null while no title has been set.
            get { return title ?? ""; }
            set { SetProperty(ref title, value); }
        }

        /// <summary>
        /// Read from Settings on every get; this getter raises no change notification itself, so
        /// bindings see a new value only when they read it again.
        /// </summary>
        public bool ShowIrishEnglish
        {
            get { return Settings.GetShowIrishBool(); }
        }

        /// <summary>
        /// Always the inverse of ShowIrishEnglish, for bindings that need the opposite flag.
        /// </summary>
        public bool ShowEnglishOnly
        {
            get { return !Settings.GetShowIrishBool(); }
        }

        /// <summary>
        /// Each placeholder property below follows the same rule: with the Irish setting on it
        /// returns the Irish text, a bar and then the English, otherwise only the English.
        /// </summary>
        public string PasswordPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    return "Pasfhocal | Password";
                }
                else
                {
                    return "Password";
                }
            }
        }

        public string EmailPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    return "R-Phost | Email";
                }
                else
                {
                    return "Email";
                }
            }
        }

        public string RegisterNowPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    return "Níl aon chuntas agat? Cláraigh anois  |  Don’t have an account? Register now";
                }
                else
                {
                    return "Don’t have an account? Register now";
                }
            }
        }

        public string ForgotPasswordPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    return "Pasfhocal Dearmadta agat? | Forgot your Password?";
                }
                else
                {
                    return "Forgot your Password?";
                }
            }
        }

        public string LoginPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    return "Logáil Isteach | Log In";
                }
                else
                {
                    return "Log In";
                }
            }
        }

        public string ParkNowPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    return "Páirceáil anois | Park Now";
                }
                else
                {
                    return "Park Now";
                }
            }
        }

        public string AlreadyHaveAnAccountPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    // Here the two languages are separated by two CR LF pairs instead of a bar, so
                    // the Irish and English texts appear as separate paragraphs.
                    return "Má tá cuntas CalraRa agat cheana féin, bain úsáid as d’fhaisnéis aitheantais do CalraRa chun logáil isteach\r\n\r\nIf you have an existing CalraRa account, Please use your CalraRa credentials to login";
                }
                else
                {
                    return "If you have an existing CalraRa account, Please use your CalraRa credentials to login";
                }
            }
        }

        public string EmailAddressPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    return "Seoladh ríomhphoist | Email Address";
                }
                else
                {
                    return "Email Address";
                }
            }
        }

        public string ConfirmPasswordPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    return "Deimhnigh Pasfhocal | Confirm Password";
                }
                else
                {
                    return "Confirm Password";
                }
            }
        }

        public string MobileNumberPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    return "Uimhir ghuthán póca | Mobile Number";
                }
                else
                {
                    return "Mobile Number";
                }
            }
        }

        public string VehicleRegistrationPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    return "Cláruimhir na feithicle | Vehicle Registration";
                }
                else
                {
                    return "Vehicle Registration";
                }
            }
        }

        public string RegisterPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    return "Cláraigh | Register";
                }
                else
                {
                    return "Register";
                }
            }
        }

        public string AcceptTermsPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    return "Glacaim leis na téarmaí agus leis na coinníollacha   |  I accept the terms and conditions";
                }
                else
                {
                    return "I accept the terms and conditions";
                }
            }
        }

        public string OptInMarketingPlaceholder
        {
            get
            {
                if (ShowIrishEnglish == true)
                {
                    return "Glacaim le margaíocht a fháil | I opt-in to receive marketing";
                }
                else
                {
                    return "I opt-in to receive marketing";
                }
            }
        }






        /// <summary>
        /// The toast is shown first, so the user sees the generic notice even when no logging
        /// service was resolved.
        /// </summary>
        public void CrashError(Exception ex)
        {
            ShowTimedPopupError(K.warning_GenericIssueNotice); // Tell the customer somehow

            if (_firebaseCrashlyticsService != null) //This is null in tests
            {
                _firebaseCrashlyticsService.Log(ex);
            }
        }



        bool isBusy;
        /// <summary>
        /// True while the loading indicator shows; pulled lists bind their spinner to it.
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
            set
            {
                // Raises IsNotBusy only when IsBusy really changed; IsNotBusy has no field of its
                // own, so without this its bindings would never refresh.
                if (SetProperty(ref isBusy, value))
                    OnPropertyChanged(nameof(IsNotBusy));
            }
        }

        /// <summary>
        /// Derived on every read, so it relies on the IsBusy setter to announce its changes.
        /// </summary>
        public bool IsNotBusy => !IsBusy;

        /// <summary>
        /// Hiding first means a repeated call swaps the message instead of stacking dialogs; IsBusy
        /// becomes true only after the dialog is shown.
        /// </summary>
        public void ShowLoading(string specificMessage = "Loading...")
        {
            HideLoading();
            UserDialogs.Instance.ShowLoading(specificMessage, Acr.UserDialogs.MaskType.Clear);
            IsBusy = true;
        }

        /// <summary>
        /// Always sets IsBusy false, whatever state the dialog was in.
        /// </summary>
        public void HideLoading()
        {
            UserDialogs.Instance.HideLoading();
            IsBusy = false;
        }

        /// <summary>
        /// The library call takes the message before the title, which is the reverse of this
        /// method's parameter order.
        /// </summary>
        public async Task<bool> ConfirmDialog(string title, string msg, string yesTxt, string noTxt)
        {
            return await UserDialogs.Instance.ConfirmAsync(msg, title, yesTxt, noTxt);
        }


        /// <summary>
        /// Null or empty text shows nothing; otherwise a green toast appears at the top for
        /// K.ShowTimedPopupSuccessTimeoutInSeconds seconds.
        /// </summary>
        public void ShowSuccessPopup(string txt)
        {
            if (!string.IsNullOrEmpty(txt))
            {
            UserDialogs.Instance.Toast(new Acr.UserDialogs.ToastConfig(txt)
                                        .SetBackgroundColor(System.Drawing.Color.DarkSeaGreen)
                                        .SetMessageTextColor(System.Drawing.Color.White)
                                        .SetDuration(System.TimeSpan.FromSeconds(K.ShowTimedPopupSuccessTimeoutInSeconds))
                                        .SetPosition(Acr.UserDialogs.ToastPosition.Top));
            }
        }

        /// <summary>
        /// Works like the success toast but in red with its own timeout; onTop false moves it to
        /// the bottom. Null or empty text is ignored, so a server message can be passed straight
        /// in.
        /// </summary>
        public void ShowTimedPopupError(string txt, bool onTop = true)
        {
            if (!string.IsNullOrEmpty(txt))
            {
                UserDialogs.Instance.Toast(new Acr.UserDialogs.ToastConfig(txt)
                    .SetBackgroundColor(System.Drawing.Color.Red)
                    .SetMessageTextColor(System.Drawing.Color.White)
                    .SetDuration(System.TimeSpan.FromSeconds(K.ShowTimedPopupErrorTimeoutInSeconds))
                    .SetPosition((onTop == true) ? Acr.UserDialogs.ToastPosition.Top : Acr.UserDialogs.ToastPosition.Bottom));
            }
        }

        public void ProgrammaticallyOpenFlyoutSideMenu()
        {
            // The behaviour is set to Locked and then to Flyout before FlyoutIsPresented is set,
            // which leaves the shell in Flyout mode with the menu open.
            Shell.Current.FlyoutBehavior = FlyoutBehavior.Locked; //This is what normally happens in at the app load
            Shell.Current.FlyoutBehavior = FlyoutBehavior.Flyout;
            Shell.Current.FlyoutIsPresented = true;
        }

        /// <summary>
        /// The message is passed through Settings rather than as a route parameter, so it has to be
        /// stored before GoToAsync navigates to the "status" route.
        /// </summary>
        public async Task TransferToStatusPage(string msg)
        {
            Settings.StatusPageMessage = msg;
            await Shell.Current.GoToAsync("status");
        }

    }
}
