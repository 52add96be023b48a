using CalraRa.Service;
using CalraRa.Service.Interfaces;
using Maui.GoogleMaps;
using Microsoft.Extensions.Logging;
using Microsoft.Maui.LifecycleEvents;

#if ANDROID
using Android.Content.Res;
using Android.Provider;
using CalraRa.ViewModels;
#endif

namespace CalraRa;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        var builder = MauiApp.CreateBuilder();
        builder
        .UseMauiApp<App>()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("fa-brands-400.ttf", "FA-B");
                fonts.AddFont("fa-regular-400.ttf", "FA-R");
                fonts.AddFont("fa-solid-900.ttf", "FA-S");
            })
            .ConfigureLifecycleEvents(events =>
            {
#if ANDROID
                events.AddAndroid(android
                    => android.OnCreate((activity, bundle) =>
                    {
                        OnActivityCreated(activity);
                    }));
#endif
            })

                .UseGoogleMaps();


        builder.RegisterDependencies();

#if DEBUG
    	builder.Logging.AddDebug();
#endif
        var app = builder.Build();
        ServiceHelper.Initialize(app.Services);
        SetUpAppDataRequirements();
        return app;
    }



    static void SetUpAppDataRequirements()
    {
        try
        {
            Settings.APIAddress = Environment.GetEnvironmentVariable("CALRARA_API_ADDRESS") ?? "https://bookings.parking-service.example/PRTAPI/";

            Settings.HasJustRegistered = false;

            if (Settings.HasInternet())
            {
                IRestService _api = ServiceHelper.GetService<IRestService>();
                Task.Run(async () =>
                {
                    await _api.Api_CheckIsAlive();
                    await _api.AppControlSettings(false);
                    if (!string.IsNullOrEmpty(Settings.UserAuthenticationToken))
                        await _api.Customer_GetCustomerBalance();
                    await _api.ImportantNoticeList();
                    await _api.Sensor_Accessible_List("0");
                    await _api.CheckSensorLoadingBayPermission();
                    await _api.CheckSensorBusBayPermission();
                    await _api.Sensor_Accessible_Area_List();
                    if (Settings.ShowSensorsInThisApp || Settings.HasLoadingBayViewPermission || Settings.HasBusBayViewPermission)
                    {
                        Settings.JumpToSelectedSensorArea = false;
                        await _api.Sensor_Accessible_Area_List();
                        await _api.Sensor_LocationDataForCity("0");
                    }

                    await _api.Customer_GetPaymentTypes();
                });
            }

            Settings.ThereIsMoreThanOneCity = Settings.DeserializeAndReturnAppControlSettingsResponse().appSettings.on_zoneCityList;
        }
        catch (Exception e)
        {
            HandleErrors(e);
        }
    }

    static void HandleErrors(Exception ex)
    {
    }

    public static MauiAppBuilder RegisterDependencies(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<IFirebaseCrashlyticsService, FirebaseCrashlyticsService>();
        builder.Services.AddSingleton<IRestService, RestService>();
        builder.Services.AddSingleton<IHubService, HubService>();
        builder.Services.AddSingleton<IDialogService, DialogService>();

        return builder;
    }

    static MauiAppBuilder RegisterFirebase(this MauiAppBuilder builder)
    {
        builder.ConfigureLifecycleEvents(events =>
        {
        });
        return builder;
    }

#if ANDROID
    internal static void OnActivityCreated(Android.App.Activity activity)
    {
    }
#endif
}
