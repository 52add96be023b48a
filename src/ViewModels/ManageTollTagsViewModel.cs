/*
 * Loads the user's toll tags and merges them with the car park access tag list into
 * CustomTollTagView items for display. OnPageLoad fetches the normal tags first and requests
 * access tags only when at least one normal tag exists, matching the two lists by serial number.
 * Both fetch helpers report errors and return default responses rather than throwing.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;
using CalraRa.Models;

namespace CalraRa.ViewModels
{
    public class ManageTollTagsViewModel : ViewModelBase
    {
        IRestService _api;
        /// <summary>
        /// Rebuilt in full on each OnPageLoad.
        /// </summary>
        public MvvmHelpers.ObservableRangeCollection<CustomTollTagView> TagsCollection { get; }    = new();

        /// <summary>
        /// Passes null navigation to the base and leaves Title unset. The other constructor sets
        /// Title to "TollTags".
        /// </summary>
        public ManageTollTagsViewModel():base(null)
        {
            _api = CalraRa.Service.ServiceHelper.GetService<IRestService>();
        }

        public ManageTollTagsViewModel(INavigation navigation) : base(navigation)
        {
            Title = "TollTags";
            _api = CalraRa.Service.ServiceHelper.GetService<IRestService>();
        }

        public ICommand GetTagsCommand => new Command(async () => await OnPageLoad());
        public ICommand NavigateOrderTollTagPageCommand => new Command(async () => 
        {
            await Navigation.PushAsync(new OrderTollTagPage());
        });

        

        /// <summary>
        /// Returns the service's response, or a default one after CrashError if the call throws.
        /// </summary>
        public async Task<TollTagsResponse> GetTollTags()
        {
            TollTagsResponse response = new();
            try
            {
                response = await _api.Tolling_GetUserTollTags();
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            return response;
        }

        /// <summary>
        /// A failed status shows the server message, but the same response is still returned, so
        /// the caller decides from its contents. A thrown error yields a default response.
        /// </summary>
        public async Task<AccessTagsListResponse> GetCarParkAccessTags()
        {
            AccessTagsListResponse response = new();
            try
            {
                response = await _api.Tolling_AccessTagList();
                if (response.status.success)
                {
                    return response;
                }
                else
                {
                    ShowTimedPopupError(response.status.response);
                }
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            return response;
        }

        public async Task OnPageLoad()
        {
            // Clears any overlay left from an earlier call before showing a new one.
            HideLoading();
            try
            {
                ShowLoading("Loading...");
                // The collection is emptied before fetching, and the merged items are added in a
                // single AddRange at the end.
                TagsCollection.Clear();
                List<CustomTollTagView> TempItems = new();
                var normalTollTags = await GetTollTags();
                if (normalTollTags.tags.Count > 0)
                {
                    CustomTollTagView customTag;
                    var accessTolling = await GetCarParkAccessTags();
                    // With at least one access tag, each normal tag whose serial number matches an
                    // access entry is marked as an access tag with "Active" or "Not Active" text.
                    // Tags with no match keep the default values of a new CustomTollTagView.
                    if (accessTolling.list.Count > 0)
                    {
                        //has atleast 1 access tag.
                        //loop thru normal to check which ones have an access status against them
                        foreach (var t in normalTollTags.tags)
                        {
                            customTag = new();
                            customTag.tollTag = t;
                            var accessTagMatchingTm = accessTolling.list.Where(x => x.tag.tagDetails.serialNumber.Equals(t.tagDetails.serialNumber)).FirstOrDefault();
                            if (accessTagMatchingTm != null)
                            {
                                customTag.isAccessTag = true;
                                customTag.accessTagActive = accessTagMatchingTm.active;
                                if (accessTagMatchingTm.active)
                                {
                                    customTag.statusText = "Active";

                                }
                                else
                                {
                                    customTag.statusText = "Not Active";
                                }
                            }
                            TempItems.Add(customTag);
                        }
                    }
                    else
                    {
                        // With no access tags at all, every normal tag is shown as "Not Added".
                        foreach (var t in normalTollTags.tags)
                        {
                            customTag = new();
                            customTag.tollTag = t;
                            customTag.statusText = "Not Added";
                            TempItems.Add(customTag);
                        }
                    }
                }
                TagsCollection.AddRange(TempItems);
                // Title includes the item count; for example, three tags give "TollTags(3)".
                Title = $"TollTags({TagsCollection.Count})";
            }
            catch (Exception ex)
            {
                CrashError(ex);
            }
            finally
            {
                HideLoading();
            }
        }
    }
}
