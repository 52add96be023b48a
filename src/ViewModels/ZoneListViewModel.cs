/*
 * Loads parking zones for the selected city from one of two sources and exposes them as bindable
 * lists, with the user's current zone moved to the top. Hub zones come first from
 * _hub.LoadHubZonesFromJsonFile: either the merchant whose ID matches Settings.SelectedCityID, or
 * all merchants merged when no city is selected. The hub service is called only when that gives no
 * successful response. Other zones come from the REST service, with "0" sent when no city is
 * selected. In each method every exception becomes a generic popup, and the loading dialog is
 * closed in finally.
 */
using System.Windows.Input;
using Microsoft.Maui.Controls;
using MvvmHelpers;
using CalraRa.Models;
using CalraRa.ResponseModels;
using CalraRa.Service;
using CalraRa.Service.Interfaces;
using CalraRa.Shared.HubModels;
using CalraRa.Shared.HubModels.Response;

namespace CalraRa.ViewModels
{
    public class ZoneListViewModel : ViewModelBase
    {
        public ObservableRangeCollection<ZoneExtendedDetails> ListZones { get; set; } = new ObservableRangeCollection<ZoneExtendedDetails>();
        public ObservableRangeCollection<HubZoneDetail> HubZones { get; set; } = new ObservableRangeCollection<HubZoneDetail>();
        
        private readonly IRestService _api;
        private readonly IHubService _hub;

        public ZoneListViewModel() : base(null)
        {
            // Both constructors resolve the same two services; the parameterless one passes null
            // navigation.
            _api = ServiceHelper.GetService<IRestService>();
            _hub = ServiceHelper.GetService<IHubService>();
        }

        public ZoneListViewModel(INavigation navigation) : base(navigation)
        {
            _api = ServiceHelper.GetService<IRestService>();
            _hub = ServiceHelper.GetService<IHubService>();
        }

        /// <summary>
        /// The command runs only the REST-based city load; the hub load has to be called directly.
        /// </summary>
        public ICommand GetZonesCommand => new Command(async () => await GetParkingZonesForCity());
        /// <summary>
        /// Both flags read Settings on every access and are always opposites.
        /// </summary>
        public bool IsAHubCity => Settings.SelectedCityIDIsOnTheHub;
        public bool IsACalraRaCity => !Settings.SelectedCityIDIsOnTheHub;

        public async Task GetParkingZonesForHub()
        {
            try
            {
                ShowLoading("Loading...");

                var response = new HubZoneDetailResponse();

                // A null or empty list skips the loop and leaves the fresh response for the
                // service fallback below.
                var merchantZoneDetails = _hub.LoadHubZonesFromJsonFile();

                if (merchantZoneDetails != null && merchantZoneDetails.Count > 0)
                {
                    foreach (var merchantZoneDetail in merchantZoneDetails)
                    {
                        // With a city selected, the first merchant whose merchantID matches
                        // supplies its whole zoneList and the loop stops. Without a city, the
                        // zones of all merchants are appended into one response; for example,
                        // merchants with 3 and 2 zones give 5 zones.
                        if (Settings.SelectedCityID > 0)
                        {
                            if (merchantZoneDetail.merchantID == Settings.SelectedCityID)
                            {
                                response = merchantZoneDetail.zoneList;
                                break;
                            }
                        }
                        else
                        {
                            // Marks the merged response successful on the first merchant, even one
                            // with no zones, so any non-empty local list skips the service
                            // fallback.
                            if (!response.status.success)
                            {
                                response.status = new RCResponse(true);
                            }

                            response.zoneDetails.AddRange(merchantZoneDetail.zoneList.zoneDetails);
                        }
                    }
                }
                        
                // Falls back to the hub service when the local data gave no successful response:
                // all zones when no city is selected, otherwise only the selected merchant's
                // zones.
                if (!response.status.success)
                {
                    if (Settings.SelectedCityID <= 0)
                    {
                        response =  await _hub.ZoneDetailsAll();
                    }
                    else
                    {
                        response =  await _hub.ZoneDetailsMerchant(Settings.SelectedCityID);
                    }
                }
                
                if (response.status.success)
                {
                    if (response.zoneDetails.Count > 0)
                    {
                        // Ordering descending by a bool puts the zone equal to Settings.ZoneID
                        // first, because true sorts after false; LINQ ordering is stable, so the
                        // other zones keep the response order.
                        HubZones.ReplaceRange(response.zoneDetails.OrderByDescending(x => x.zone.zoneID.Equals(Settings.ZoneID)).ToList());

                        HubZones.ToList().ForEach(cc =>
                        {
                            cc.zoneHours = cc.ReturnZoneHourDisplay(cc);
                        });
                    }
                    else
                    {
                        // An empty successful result clears HubZones so that zones from an earlier
                        // load do not remain.
                        HubZones.Clear();
                    }
                }
                else
                {
                    ShowTimedPopupError(response.status.response);
                }
            }
            catch (Exception)
            {
                // The exception details are dropped, and the user sees only the generic notice.
                ShowTimedPopupError(K.warning_GenericIssueNotice);
            }
            finally
            {
                HideLoading();
            }
        }

        /// <summary>
        /// Works like GetParkingZonesForCity, except that an empty zone list leaves ListZones
        /// unchanged instead of clearing it.
        /// </summary>
        public async Task GetParkingZonesForCalraRa()
        {
            try
            {
                ShowLoading("Loading...");

                var response = new ParkingZonesResponse();

                // No selected city (an ID of zero or less) is sent to the service as "0".
                if (Settings.SelectedCityID <= 0)
                {
                    response = await _api.Parking_GetParkingZonesForCity("0");
                }
                else
                {
                    response = await _api.Parking_GetParkingZonesForCity(Settings.SelectedCityID.ToString());
                }

                if (response.status.success)
                {
                    if (response.zones.Count > 0)
                    {
                        // Puts the zone matching Settings.ZoneID first and keeps the rest in
                        // response order.
                        ListZones.ReplaceRange(response.zones.OrderByDescending(x => x.zone.zoneID.Equals(Settings.ZoneID)).ToList());

                        ListZones.ToList().ForEach(cc =>
                        {
                            // TrimEnd removes trailing whitespace only; for example, opening
                            // "08:00  " and closing "18:00 " give "Hours (08:00 - 18:00)".
                            cc.zoneHours = $"Hours ({cc.availability.access.opening.TrimEnd()} - {cc.availability.access.closing.TrimEnd()})";
                        });
                    }
                }
                else
                {
                    ShowTimedPopupError(response.status.response);
                }
            }
            catch (Exception)
            {
                ShowTimedPopupError(K.warning_GenericIssueNotice);
            }
            finally
            {
                HideLoading();
            }
        }
        
        /// <summary>
        /// Same logic as GetParkingZonesForCalraRa, and this is the one the zones command calls.
        /// </summary>
        public async Task GetParkingZonesForCity()
        {
            try
            {
                ShowLoading("Loading...");

                var response = new ParkingZonesResponse();

                // A city ID of zero or less means no city is selected, and the request then sends
                // "0".
                if (Settings.SelectedCityID <= 0)
                {
                    response = await _api.Parking_GetParkingZonesForCity("0");
                }
                else
                {
                    response = await _api.Parking_GetParkingZonesForCity(Settings.SelectedCityID.ToString());
                }

                if (response.status.success)
                {
                    if (response.zones.Count > 0)
                    {
                        // Same current-zone-first ordering as the hub list.
                        ListZones.ReplaceRange(response.zones.OrderByDescending(x => x.zone.zoneID.Equals(Settings.ZoneID)).ToList());

                        ListZones.ToList().ForEach(cc =>
                        {
                            // The hours label is built after ReplaceRange, from each zone's access
                            // opening and closing text, with trailing whitespace trimmed.
                            cc.zoneHours = $"Hours ({cc.availability.access.opening.TrimEnd()} - {cc.availability.access.closing.TrimEnd()})";
                        });
                    }
                    else
                    {
                        // Clearing here makes sure zones from a previously selected city do not
                        // stay on screen when the new city has none.
                        ListZones.Clear();
                    }
                }
                else
                {
                    ShowTimedPopupError(response.status.response);
                }
            }
            catch (Exception)
            {
                // Any exception, including one from building the hours label, ends in the same
                // generic popup.
                ShowTimedPopupError(K.warning_GenericIssueNotice);
            }
            finally
            {
                HideLoading();
            }
        }
        
    }
}
