/*
 * Wraps MAUI Preferences as typed static members. Each getter reads its key, usually the property
 * name, with a default, and each setter writes at once, so nothing is cached and every read sees
 * the latest stored value. Server responses are kept as JSON text and read back through FromJson,
 * which gives a new object instead of null. Feature switches combine AppConfig defaults with
 * JsonOr, which parses the stored app control settings again on every call. Favourites live under
 * keys built by FavKey, and Logout_ClearSettings removes the per-user keys so that their getters
 * fall back to their defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CalraRa.Models;
using CalraRa.Models.Reservation;
using CalraRa.Models.SpacefinderModels;

namespace CalraRa;

/// <summary>
/// The app's stored values, kept in MAUI's Preferences. Defaults come from AppConfig; a value that
/// AppConfig names a *_JSONOverwriteParamName key for is replaced by that key's value in the
/// json_AdditionalSettings of the last stored app control settings.
/// </summary>
public static class Settings
{
    #region Session and device values
    /// <summary>
    /// Setting null stores an empty string. After that the getter returns "" rather than
    /// AppConfig.primaryAPIAddress, because the default applies only while the key is absent.
    /// </summary>
    public static string APIAddress { get => Preferences.Get(nameof(APIAddress), AppConfig.primaryAPIAddress); set => Preferences.Set(nameof(APIAddress), value ?? ""); }
    /// <summary>
    /// Like most string setters here, null is stored as "", so these getters never return null.
    /// </summary>
    public static string UserAuthenticationToken { get => Preferences.Get(nameof(UserAuthenticationToken), ""); set => Preferences.Set(nameof(UserAuthenticationToken), value ?? ""); }
    public static string EncryptedEmailAddress { get => Preferences.Get(nameof(EncryptedEmailAddress), ""); set => Preferences.Set(nameof(EncryptedEmailAddress), value ?? ""); }
    public static string ManagementTokenClass { get => Preferences.Get(nameof(ManagementTokenClass), ""); set => Preferences.Set(nameof(ManagementTokenClass), value ?? ""); }
    public static string ManagementUserTokenClass { get => Preferences.Get(nameof(ManagementUserTokenClass), ""); set => Preferences.Set(nameof(ManagementUserTokenClass), value ?? ""); }
    public static string StatusPageMessage { get => Preferences.Get(nameof(StatusPageMessage), ""); set => Preferences.Set(nameof(StatusPageMessage), value ?? ""); }
    public static string UserLocation { get => Preferences.Get(nameof(UserLocation), ""); set => Preferences.Set(nameof(UserLocation), value ?? ""); }
    /// <summary>
    /// Unlike the other string setters, the value is passed to Preferences as given, without
    /// turning null into "".
    /// </summary>
    public static string PushToken { get => Preferences.Get(nameof(PushToken), ""); set => Preferences.Set(nameof(PushToken), value); }
    /// <summary>
    /// PushNotificationService sets this to true along with each new token; it stays true until
    /// some code stores false.
    /// </summary>
    public static bool PushTokenNeedsUpdating { get => Preferences.Get(nameof(PushTokenNeedsUpdating), false); set => Preferences.Set(nameof(PushTokenNeedsUpdating), value); }
    public static bool HasJustRegistered { get => Preferences.Get(nameof(HasJustRegistered), false); set => Preferences.Set(nameof(HasJustRegistered), value); }
    public static bool HasOptedInForMarketing { get => Preferences.Get(nameof(HasOptedInForMarketing), false); set => Preferences.Set(nameof(HasOptedInForMarketing), value); }
    public static bool HasBusBayViewPermission { get => Preferences.Get(nameof(HasBusBayViewPermission), false); set => Preferences.Set(nameof(HasBusBayViewPermission), value); }
    public static bool HasLoadingBayViewPermission { get => Preferences.Get(nameof(HasLoadingBayViewPermission), false); set => Preferences.Set(nameof(HasLoadingBayViewPermission), value); }
    /// <summary>
    /// Read from DeviceInfo on each access; this value is never stored in Preferences.
    /// </summary>
    public static bool IsAndroid => DeviceInfo.Current.Platform == DevicePlatform.Android;
    public static bool IsIOS => DeviceInfo.Current.Platform == DevicePlatform.iOS;

    /// <summary>
    /// Only full internet access counts; ConstrainedInternet, Local and None all give false.
    /// </summary>
    public static bool HasInternet() => Connectivity.Current.NetworkAccess == NetworkAccess.Internet;
    #endregion

    #region User preferences
    public static bool ShowDarkTheme { get => Preferences.Get(nameof(ShowDarkTheme), false); set => Preferences.Set(nameof(ShowDarkTheme), value); }
    /// <summary>
    /// The AppConfig default applies only until a value has been stored.
    /// </summary>
    public static bool ShowMapOverlay { get => Preferences.Get(nameof(ShowMapOverlay), AppConfig.ShowMapOverlayByDefault); set => Preferences.Set(nameof(ShowMapOverlay), value); }
    /// <summary>
    /// Until the user chooses, follows AppConfig.showParkNowMapFirst or its JSON overwrite.
    /// </summary>
    public static bool ShowParkNowMapFirstNotList
    {
        // The fallback is worked out on every read that finds no stored value. A JSON value such
        // as "True" or "false" wins; any other JSON text leaves AppConfig.showParkNowMapFirst in
        // force.
        get => Preferences.Get(nameof(ShowParkNowMapFirstNotList), JsonOr(AppConfig.showParkNowMapFirst_JSONOverwriteParamName, AppConfig.showParkNowMapFirst));
        set => Preferences.Set(nameof(ShowParkNowMapFirstNotList), value);
    }

    /// <summary>
    /// Setting ShowDarkTheme only writes the preference and does not touch UserAppTheme, so this
    /// must be called to apply the choice.
    /// </summary>
    public static void SetTheme()
    {
        // With no Application.Current yet, the stored choice is not applied.
        if (Application.Current != null)
            Application.Current.UserAppTheme = ShowDarkTheme ? AppTheme.Dark : AppTheme.Light;
    }
    #endregion

    #region Selections
    /// <summary>
    /// Reads 0 while no city has been chosen, and again after logout removes the key.
    /// </summary>
    public static int SelectedCityID { get => Preferences.Get(nameof(SelectedCityID), 0); set => Preferences.Set(nameof(SelectedCityID), value); }
    public static bool SelectedCityIDIsOnTheHub { get => Preferences.Get(nameof(SelectedCityIDIsOnTheHub), false); set => Preferences.Set(nameof(SelectedCityIDIsOnTheHub), value); }
    /// <summary>
    /// Defaults to AppConfig.ShowCityList until a value is stored.
    /// </summary>
    public static bool ThereIsMoreThanOneCity { get => Preferences.Get(nameof(ThereIsMoreThanOneCity), AppConfig.ShowCityList); set => Preferences.Set(nameof(ThereIsMoreThanOneCity), value); }
    public static int ZoneID { get => Preferences.Get(nameof(ZoneID), 0); set => Preferences.Set(nameof(ZoneID), value); }
    public static int SelectedSensorAreaID { get => Preferences.Get(nameof(SelectedSensorAreaID), 0); set => Preferences.Set(nameof(SelectedSensorAreaID), value); }
    public static bool JumpToSelectedSensorArea { get => Preferences.Get(nameof(JumpToSelectedSensorArea), false); set => Preferences.Set(nameof(JumpToSelectedSensorArea), value); }
    /// <summary>
    /// Which favourites list (a K.key_SensorType_* value) the selected sensor was opened from.
    /// </summary>
    public static string SelectedSensorKey { get => Preferences.Get(nameof(SelectedSensorKey), ""); set => Preferences.Set(nameof(SelectedSensorKey), value ?? ""); }
    public static string SelectedReservation { get => Preferences.Get(nameof(SelectedReservation), ""); set => Preferences.Set(nameof(SelectedReservation), value ?? ""); }

    /// <summary>
    /// Stored under the literal key "SelectedSensor", which Logout_ClearSettings removes by the
    /// same literal.
    /// </summary>
    public static void SetSelectedSensor(Sensor sensor) => Preferences.Set("SelectedSensor", JsonConvert.SerializeObject(sensor));
    /// <summary>
    /// With nothing stored, or with unreadable JSON, this returns a new Sensor rather than null.
    /// </summary>
    public static Sensor GetSelectedSensor() => FromJson<Sensor>(Preferences.Get("SelectedSensor", ""));
    #endregion

    #region Stored responses
    /// <summary>
    /// Raw JSON of the last app control settings. Every JsonOr lookup and every app-settings switch
    /// below deserializes this text anew.
    /// </summary>
    public static string LastAppControlSettingsResponse { get => Preferences.Get(nameof(LastAppControlSettingsResponse), ""); set => Preferences.Set(nameof(LastAppControlSettingsResponse), value ?? ""); }
    public static string LastFullSensorResponse { get => Preferences.Get(nameof(LastFullSensorResponse), ""); set => Preferences.Set(nameof(LastFullSensorResponse), value ?? ""); }
    public static string LastSensorResponse { get => Preferences.Get(nameof(LastSensorResponse), ""); set => Preferences.Set(nameof(LastSensorResponse), value ?? ""); }
    public static string LastSensorAreaList { get => Preferences.Get(nameof(LastSensorAreaList), ""); set => Preferences.Set(nameof(LastSensorAreaList), value ?? ""); }
    public static string LastFullReservationResponse { get => Preferences.Get(nameof(LastFullReservationResponse), ""); set => Preferences.Set(nameof(LastFullReservationResponse), value ?? ""); }
    public static string PaymentTypesResponse { get => Preferences.Get(nameof(PaymentTypesResponse), ""); set => Preferences.Set(nameof(PaymentTypesResponse), value ?? ""); }
    /// <summary>
    /// Reads DateTime.MinValue until a time is first stored, so any comparison with the current
    /// time treats it as long past.
    /// </summary>
    public static DateTime LastDateTimeCheckOnSensors { get => Preferences.Get(nameof(LastDateTimeCheckOnSensors), DateTime.MinValue); set => Preferences.Set(nameof(LastDateTimeCheckOnSensors), value); }
    public static DateTime LastSensorAreaListChecked { get => Preferences.Get(nameof(LastSensorAreaListChecked), DateTime.MinValue); set => Preferences.Set(nameof(LastSensorAreaListChecked), value); }

    public static AppControlSettingsResponse DeserializeAndReturnAppControlSettingsResponse()
    {
        // FromJson gives a fresh response when nothing is stored, and the two fills below keep
        // callers from ever meeting a null status or appSettings.
        var response = FromJson<AppControlSettingsResponse>(LastAppControlSettingsResponse);
        response.status ??= new RCResponse(false);
        response.appSettings ??= new AppControlSettings();
        return response;
    }
    /// <summary>
    /// These four return a new, empty response when their key is empty or holds unreadable JSON.
    /// </summary>
    public static SensorLocationDataResponse DeserializeAndReturnFullSensorResponse() => FromJson<SensorLocationDataResponse>(LastFullSensorResponse);
    public static SensorLocationDataResponse DeserializeAndReturnSensorResponse() => FromJson<SensorLocationDataResponse>(LastSensorResponse);
    public static SensorAreaGroupResponse DeserializeAndReturnSensorAreaResponse() => FromJson<SensorAreaGroupResponse>(LastSensorAreaList);
    public static AreaCoordinatesResponse DeserializeAndReturnFullReservationResponse() => FromJson<AreaCoordinatesResponse>(LastFullReservationResponse);
    /// <summary>
    /// PaymentTypes has no constructor, so the empty result is given a failed status and an empty list.
    /// </summary>
    public static PaymentTypes DeserializeAndReturnPaymentTypesResponse()
    {
        var types = FromJson<PaymentTypes>(PaymentTypesResponse);
        types.status ??= new RCResponse();
        types.types ??= new List<PaymentType>();
        return types;
    }

    /// <summary>
    /// The whole object is serialized on each set, so the stored notices are replaced, not merged.
    /// </summary>
    public static void SetListImportantNoticesToView(ImportantNoticeResponse notices) => Preferences.Set("ListImportantNoticesToView", JsonConvert.SerializeObject(notices));
    public static ImportantNoticeResponse DeserializeAndReturnListImportantNoticesToView() => FromJson<ImportantNoticeResponse>(Preferences.Get("ListImportantNoticesToView", ""));
    /// <summary>
    /// The viewed list is likewise replaced whole, under its own literal key.
    /// </summary>
    public static void SetViewedImportantNoticeList(List<ImportantNoticeViewedInfo> viewed) => Preferences.Set("ViewedImportantNotices", JsonConvert.SerializeObject(viewed));
    public static List<ImportantNoticeViewedInfo> DeserializeAndReturnViewedImportantNotices() => FromJson<List<ImportantNoticeViewedInfo>>(Preferences.Get("ViewedImportantNotices", ""));
    #endregion

    #region Features: AppConfig defaults, JSON overwrites and app control settings
    /// <summary>
    /// A JSON value that parses as a bool replaces AppConfig.showParkNowButton; with no stored
    /// settings, the default stands.
    /// </summary>
    public static bool ShowParkNowButtonInThisApp() => JsonOr(AppConfig.showParkNowButton_JSONOverwriteParamName, AppConfig.showParkNowButton);
    /// <summary>
    /// Either the AppConfig default or the JSON value can turn it on; both must be false for it to stay off.
    /// </summary>
    public static bool ShowCarParkAccessInThisApp() => AppConfig.showCarParkAccess || JsonOr(AppConfig.showCarParkAccess_JSONOverwriteParamName, false);
    public static bool ShowHubZonesInThisApp() => JsonOr(AppConfig.showHubZones_JSONOverwriteParamName, AppConfig.showHubZones);
    public static bool ReadHubZonesFromJSON() => JsonOr(AppConfig.readHubZonesFromJSON_JSONOverwriteParamName, AppConfig.readHubZonesFromJSON);
    public static bool GetShowIrishBool() => JsonOr(AppConfig.showirishEnglighTranslation_JSONOverwriteParamName, AppConfig.showIrishEnglishTranslation);
    /// <summary>
    /// AppConfig holds the value as the text "false"; it is compared as text, so "true" in any case turns it on.
    /// </summary>
    public static bool EVTollingShow => JsonOr(AppConfig.evTollingShowControls_JSONOverwriteParamName, AppConfig.evTollingShowControls).Trim().Equals("true", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// A JSON value is returned as text whenever one is present, even an empty string, so a stored
    /// "" replaces the AppConfig URL; only a missing key or a JSON null keeps the default.
    /// </summary>
    public static string PrivacyPolicyURL => JsonOr(AppConfig.privacyPolicyURL_JSONOverwriteParamName, AppConfig.privacyPolicyURL);
    public static string ResetPasswordReturnURI => JsonOr(AppConfig.resetPasswordReturnURI_JSONOverwriteParamName, AppConfig.resetPasswordReturnURI);
    public static string ReservationDetailsURI => JsonOr(AppConfig.reservationDetailsURI_JSONOverwriteParamName, AppConfig.reservationDetailsURI);
    public static string TollingNewCardReturnURI => JsonOr(AppConfig.orderTollTagNewCardReturnURI_JSONOverwriteParamName, AppConfig.orderTollTagNewCardReturnURI);
    public static string AggregatedHUBZoneJSONFileURI => JsonOr(AppConfig.hubZoneJSONFile_JSONOverwriteParamName, AppConfig.hubZoneJSONFile);
    public static string ParkOnceOffURI => JsonOr(AppConfig.parkOnceOffURI_JSONOverwriteParamName, AppConfig.parkOnceOffURI);
    public static string PermitInfoURL => JsonOr(AppConfig.permitInfoURL_JSONOverwriteParamName, AppConfig.permitInfoURL);
    public static string EVTollingTermsAndConditionsURI => JsonOr(AppConfig.evTollingTermsReturnURI_JSONOverwriteParamName, AppConfig.evTollingTermsReturnURI);
    public static string TollingPlansInfoURI => JsonOr(AppConfig.tolltagPlansInfoUri_JSONOverwriteParamName, AppConfig.tolltagPlansInfoUri);
    /// <summary>
    /// AppConfig has no default text for this notice, so it is empty unless the JSON supplies one.
    /// </summary>
    public static string AccessTagMonthlyFeeNotice => JsonOr(AppConfig.accessTagMonthlyFeeNoticeURI_JSONOverwriteParamName, "");
    public static string CarParkAccessANPRInfo => JsonOr(AppConfig.carParkAccessANPRInfo_JSONOverwriteParamName, AppConfig.carParkAccessANPRInfo);
    public static string CarParkAccessTAGInfo => JsonOr(AppConfig.carParkAccessTAGInfo_JSONOverwriteParamName, AppConfig.carParkAccessTAGInfo);
    public static string QRCodeBaseURL => JsonOr(AppConfig.qrCodeBaseURL_JSONOverwriteParamName, AppConfig.qrCodeBaseURL);

    /// <summary>
    /// AppConfig hides sensors; the server's on_sensors switch shows them.
    /// </summary>
    public static bool ShowSensorsInThisApp => !AppConfig.hideSensors || DeserializeAndReturnAppControlSettingsResponse().appSettings.on_sensors;
    /// <summary>
    /// Reservations and park-in-future have no AppConfig default: they follow on_reservations and
    /// on_parkInFuture in the stored settings alone.
    /// </summary>
    public static bool ShowReservationsInThisApp => DeserializeAndReturnAppControlSettingsResponse().appSettings.on_reservations;
    public static bool ShowParkInFuture => DeserializeAndReturnAppControlSettingsResponse().appSettings.on_parkInFuture;
    /// <summary>
    /// Shown by default (nothing stored yet); hidden only when stored app control settings switch
    /// off every feature paid from the balance.
    /// </summary>
    public static bool HideTopUpAndMyBalanceMenuItems()
    {
        // Reads the stored settings once and checks all six switches on that one copy.
        var controls = DeserializeAndReturnAppControlSettingsResponse();
        var a = controls.appSettings;
        // For example, with a successful status and on_tolling true, the OR is true and the method
        // returns false, so the items stay; with a successful status and all six switches false,
        // it returns true.
        return controls.status.success && !(a.on_parking || a.on_tolling || a.on_reservations || a.on_parking_offstreet_tag || a.on_parking_offstreet_anpr || a.on_permitControls);
    }

    /// <summary>
    /// Counts the last sensor response, not the full response that the check below uses.
    /// </summary>
    public static bool HasAccessibleSensors => DeserializeAndReturnSensorResponse().sensorList.Count > 0;
    /// <summary>
    /// Uses the same text matches as the EV, loading and bus bay lists.
    /// </summary>
    public static bool HasEVChargingOrLoadingOrBusBaySensors => DeserializeAndReturnFullSensorResponse().sensorList.Any(s =>
    {
        // Both texts are lower-cased, and a missing type or missing extra information counts as
        // empty text.
        string type = (s.sensorType?.sensorType ?? "").ToLower(), title = (s.sensorExtraInformation?.title ?? "").ToLower();
        // The type matches on any substring. The title needs a space on each side of "ev" and
        // "bus", so "north ev bay" matches but "ev bay" does not. "loading" matches anywhere in
        // either text.
        return type.Contains("ev") || type.Contains("loading") || type.Contains("bus") || title.Contains(" ev ") || title.Contains("loading") || title.Contains(" bus ");
    });
    #endregion

    #region Favourites
    /// <summary>
    /// Each of the four lists is read from its own key through FavKey; an absent key gives an empty
    /// list.
    /// </summary>
    public static List<Sensor> GetFavList() => GetParticularFavList(K.key_SensorType_ListAccessible);
    public static List<Sensor> GetBusBayFavList() => GetParticularFavList(K.key_SensorType_ListBusBay);
    public static List<Sensor> GetEVFavList() => GetParticularFavList(K.key_SensorType_ListEV);
    public static List<Sensor> GetLoadingBayFavList() => GetParticularFavList(K.key_SensorType_ListLoadingBay);
    /// <summary>
    /// Deserializes on every call, so each call returns a new list; changes to it are kept only by
    /// passing them through SetParticularFavList.
    /// </summary>
    public static List<Sensor> GetParticularFavList(string key) => FromJson<List<Sensor>>(Preferences.Get(FavKey(key), ""));
    /// <summary>
    /// Takes JSON text, not a list, so the caller serializes first, as
    /// RemoveSensorFromListAndSaveList does.
    /// </summary>
    public static void SetParticularFavList(string json, string key) => Preferences.Set(FavKey(key), json ?? "");

    /// <summary>
    /// Sensors are the same sensor when their sensorID matches.
    /// </summary>
    public static bool IsSensorInList(List<Sensor> list, Sensor sensor) => list.Any(s => s.sensorID == sensor.sensorID);

    /// <summary>
    /// Returns false when the sensor was not in the list, so nothing was removed.
    /// </summary>
    public static bool RemoveSensorFromListAndSaveList(Sensor sensor, string key)
    {
        // RemoveAll drops every entry with that sensorID, so duplicates go together. For example,
        // a list with IDs 4, 7 and 4, given sensor 4, keeps only 7 and reports 2 removed.
        var list = GetParticularFavList(key);
        if (list.RemoveAll(s => s.sensorID == sensor.sensorID) == 0)
            return false;
        // Only a list that actually changed is written back.
        SetParticularFavList(JsonConvert.SerializeObject(list), key);
        return true;
    }

    /// <summary>
    /// Marks the sensor (favourite flags, button text, star colour) by whether it is in any of the
    /// four favourite lists, and returns the same sensor.
    /// </summary>
    public static Sensor IsFavourited(Sensor sensor)
    {
        // Any stops at the first list that holds the sensor, so between one and four lists are
        // read and deserialized per call.
        bool fav = new[] { K.key_SensorType_ListAccessible, K.key_SensorType_ListBusBay, K.key_SensorType_ListEV, K.key_SensorType_ListLoadingBay }
            .Any(key => IsSensorInList(GetParticularFavList(key), sensor));
        // Both flags are set on each call, so bindings to either one always see opposite values.
        sensor.Favourited = fav;
        sensor.NotFavourited = !fav;
        sensor.FavouriteButtonText = fav ? K.sRemoveFromFav : K.sMarkAsFav;
        sensor.StarColor = fav ? K.goldcolor : K.lightgreycolor;
        return sensor;
    }
    #endregion

    /// <summary>
    /// Removes the signed-in user's values: tokens, email, marketing and registration flags, bay
    /// view permissions, selections and status text. Device values stay: API address, management
    /// token, theme and map preferences, push token, favourites, stored app controls and server
    /// lists, and the important notices with the record of which were viewed.
    /// </summary>
    public static void Logout_ClearSettings()
    {
        // After Preferences.Remove, each getter returns its default, for example 0 for
        // SelectedCityID and "" for the strings. ManagementUserTokenClass is removed here, while
        // ManagementTokenClass is not.
        foreach (var key in new[] { nameof(UserAuthenticationToken), nameof(ManagementUserTokenClass), nameof(EncryptedEmailAddress),
            nameof(HasOptedInForMarketing), nameof(HasJustRegistered), nameof(HasBusBayViewPermission), nameof(HasLoadingBayViewPermission),
            nameof(StatusPageMessage), nameof(SelectedCityID), nameof(SelectedCityIDIsOnTheHub), nameof(ZoneID), nameof(SelectedSensorAreaID),
            nameof(JumpToSelectedSensorArea), nameof(SelectedSensorKey), "SelectedSensor", nameof(SelectedReservation) })
            Preferences.Remove(key);
    }

    /// <summary>
    /// Prefixes the list key, so key "X" is stored under "FavList_X" and stays apart from the keys
    /// named after properties.
    /// </summary>
    static string FavKey(string key) => "FavList_" + key;

    /// <summary>
    /// A new T when nothing (or something unreadable) is stored, so callers never get null.
    /// </summary>
    static T FromJson<T>(string json) where T : new()
    {
        // Empty text skips the parser; the getters in this class pass "" when a key is absent.
        if (string.IsNullOrEmpty(json)) return new T();
        // The JSON literal null deserializes to null and is replaced by a new T. Malformed text
        // raises a JsonException, which is caught below; no other exception type is caught.
        try { return JsonConvert.DeserializeObject<T>(json) ?? new T(); }
        catch (JsonException) { return new T(); }
    }

    /// <summary>
    /// The value under key in the stored app control settings' json_AdditionalSettings object, or
    /// defaultValue when there is none.
    /// </summary>
    static string JsonOr(string key, string defaultValue)
    {
        try
        {
            // With no stored settings, appSettings here is the new AppControlSettings filled in by
            // the deserializer.
            var json = DeserializeAndReturnAppControlSettingsResponse().appSettings.json_AdditionalSettings;
            // Only a JSON object is searched, using the exact key. An array, a missing key or a
            // JSON null falls through to the default, and a JSON true comes back as the text
            // "True".
            if (!string.IsNullOrWhiteSpace(json) && JToken.Parse(json) is JObject o && o.TryGetValue(key, out var value) && value.Type != JTokenType.Null)
                return value.ToString();
        }
        catch (JsonException) { }
        // Also reached when the text is not valid JSON, because that parse error is caught above.
        return defaultValue;
    }

    /// <summary>
    /// The text is trimmed and parsed without regard to case, so a JSON true, "True" or " false "
    /// are all read. "yes", "1" or a missing key keep defaultValue.
    /// </summary>
    static bool JsonOr(string key, bool defaultValue) => bool.TryParse(JsonOr(key, "").Trim(), out var b) ? b : defaultValue;
}
