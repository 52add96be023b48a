/*
 * Loads announcements from the REST service, walks the user through urgent unopened ones one
 * dialog at a time, and can also fill a bindable list. GetAnnouncements keeps the raw result in
 * announcementList. ShowUrgentAnnouncements reads that list and updates it in place, marking each
 * confirmed item opened after AnnoucementOpened reports it to the service. The view binds to
 * Announcements and NoAnnouncementsFound. GetAnnouncementsCommand passes isListView true; with the
 * default false, a call refreshes announcementList and runs the urgent popups without touching the
 * visible list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using MvvmHelpers;
using CalraRa.Models;
using CalraRa.Service;
using CalraRa.Models.User;
using Acr.UserDialogs;
        


namespace CalraRa.ViewModels
{
    public class AnnouncementViewModel : ViewModelBase
    {
        public AnnouncementViewModel(Announcement announcement) : base()
        {
            Announcement = announcement;
            _api = ServiceHelper.GetService<IRestService>();
        }
        public AnnouncementViewModel() : base()
        {

            _api = ServiceHelper.GetService<IRestService>();
        }

        private IRestService _api;

       private Announcement announcement = new Announcement();
        public Announcement Announcement
        {
            get { return announcement; }
            set
            {
                SetProperty(ref announcement, value);
            }
        }

        private bool noAnnouncementsFound = false;
        public bool NoAnnouncementsFound
        {
            get { return noAnnouncementsFound; }
            set
            {
                SetProperty(ref noAnnouncementsFound, value);
            }
        }

        public ICommand GetAnnouncementsCommand => new Command(async () => await GetAnnouncements(isListView: true));
        public ObservableRangeCollection<Announcement> Announcements { get; } = new ObservableRangeCollection<Announcement>();

        /// <summary>
        /// Latest fetched announcements, shared with ShowUrgentAnnouncements. It is replaced only
        /// when a fetch succeeds with at least one item, so an empty or failed fetch leaves the
        /// previous list in place.
        /// </summary>
        public List<Announcement> announcementList = new List<Announcement>();
     

        public async Task GetAnnouncements(bool isListView = false)
        {
            AnnouncementListResponse anc = new AnnouncementListResponse();
            try
            {
                ShowLoading();

                anc = await _api.Announcements_GetAnnouncements();
                if (anc.status.success)
                {
                    if (anc.announcements.Count > 0)
                    {
                        announcementList = anc.announcements;

                        // Urgent dialogs are awaited before the list is filled, so the visible
                        // list updates only after the user has answered each one.
                        await this.ShowUrgentAnnouncements();
                        if (isListView)
                        {
                            // Newest first by recordID: ids 3, 9, 5 show as 9, 5, 3.
                            Announcements.ReplaceRange(announcementList.OrderByDescending(x => x.recordID));
                        }
                    }
                    else
                    {
                        NoAnnouncementsFound = true;
                    }
                }

            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            finally
            {
                // Recomputed here so the flag follows the final response, whichever branch ran.
                NoAnnouncementsFound = anc.announcements.Count == 0;
                HideLoading();
            }
        }

        public void ShowLoading(bool isFinished = false, string specificMessage = "Loading...")
        {
            if (isFinished)
            {
                UserDialogs.Instance.HideLoading();
            }
            else
            {
                // Passing true first hides any dialog already shown and clears IsBusy, so repeated
                // calls replace the dialog rather than stack it. IsBusy is then set true below.
                ShowLoading(true, "Loading...");
                UserDialogs.Instance.ShowLoading(specificMessage, MaskType.Clear);
            }
            IsBusy = !isFinished;
        }

        public async Task ShowUrgentAnnouncements()
        {
            List<Announcement> urgentAnnouncements = announcementList.Where(x => x.urgent == true && x.opened == false).ToList();//announcement with uregent is true and opened is false ....launch popup  after confirmations edit opened as true...    
            if (urgentAnnouncements.Count > 0)
            {
                foreach (Announcement _announc in urgentAnnouncements)
                {
                    // Only a true answer marks the announcement opened, both locally and on the
                    // service; any other answer leaves it unopened in announcementList.
                    bool login = await UserDialogs.Instance.ConfirmAsync(_announc.message, _announc.title, "OK", "");
                    if (login)
                    {
                        await AnnoucementOpened(_announc.recordID);
                        // Every entry with the same recordID is updated, in case the list holds
                        // duplicates.
                        foreach (Announcement item in announcementList)
                        {
                            if (item.recordID == _announc.recordID)
                            {
                                item.opened = true;
                            }
                        }
                    }
                }
            }
        }

        public async Task AnnoucementOpened(int recordID)
        {
            var result = false;
            AnnouncementOpened a = new AnnouncementOpened();
            a.recordID = recordID;
            var response = await _api.Announcements_Opened(a);
            result = response.success;
        }

    }
}
