/*
 * Shows parking zones for the selected city in one of two lists: city zones in lvAreas, or hub
 * zones in hubAreas, chosen by Settings.SelectedCityIDIsOnTheHub. The constructor creates the view
 * model, binds it to the page and wires the list events. OnAppearing loads the matching zone list,
 * the search bar filters it, and selecting a row opens the matching park-vehicle page.
 */
#nullable enable
#pragma warning disable
using global::System;
using global::System.ComponentModel;
using global::System.Linq;
using global::System.Runtime.CompilerServices;
using global::Microsoft.Maui.Controls.Xaml;
using global::Microsoft.Maui.Controls.Xaml.Diagnostics;
using global::Microsoft.Maui;
using global::Microsoft.Maui.Controls;
using global::Microsoft.Maui.Controls.Shapes;
using global::System.Diagnostics.CodeAnalysis;
namespace CalraRa
{
	public partial class ZoneListPage : global::Microsoft.Maui.Controls.ContentPage
	{
		/// <summary>
		/// Kept as a field because search filtering reads vm.ListZones and vm.HubZones directly,
		/// not through the binding.
		/// </summary>
		CalraRa.ViewModels.ZoneListViewModel vm;


		public ZoneListPage()
		{
			InitializeComponent();

			BindingContext = vm = new CalraRa.ViewModels.ZoneListViewModel();

			lvAreas.ItemTapped += (sender, e) =>
			{
				// Clearing the selection lets the same row be tapped again; it also fires
				// ItemSelected with no item, which the handler ignores.
				lvAreas.SelectedItem = null;
			};

			lvAreas.ItemSelected += LvAreas_ItemSelected;

			hubAreas.ItemTapped += (sender, e) =>
			{
				hubAreas.SelectedItem = null;
			};

			hubAreas.ItemSelected += hubAreas_ItemSelected;
		}

		protected async override void OnAppearing()
		{
			base.OnAppearing();

			// Only one list is visible per city (IsACalraRaCity / IsAHubCity), so only that
			// list's source is loaded on each appearance.
			if (Settings.SelectedCityIDIsOnTheHub == false)
			{
				//is not on the hub..
				await vm.GetParkingZonesForCity();
			}
			else
			{
				//is on the hub
				await vm.GetParkingZonesForHub();
			}

		}

		async void LvAreas_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = lvAreas.SelectedItem as CalraRa.Models.ZoneExtendedDetails;

			// Null here comes from the deselection in the tap handler, not from a real choice.
			if (item == null)
			{
				return;
			}

			await Navigation.PushAsync(new ParkVehiclePageOne(item));
		}

		async void hubAreas_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			var item = hubAreas.SelectedItem as CalraRa.Shared.HubModels.HubZoneDetail;

			if (item == null)
			{
				return;
			}

			await Navigation.PushAsync(new HubParkVehiclePageOne(item));
		}

		void MainSearchBar_TextChanged(object sender, TextChangedEventArgs e)
		{
			string keyword = MainSearchBar.Text;

			if (!Settings.SelectedCityIDIsOnTheHub)
			{
				if (!string.IsNullOrEmpty(keyword))
				{
					// Matching ignores case and trims only the keyword. For example, " main "
					// becomes "main" and matches "Main Street". A keyword of only spaces passes
					// the empty check but trims to "", so every zone matches.
					lvAreas.ItemsSource = vm.ListZones.Where(x => x.zone.zoneName.ToLower().Contains(keyword.ToLower().Trim()));
				}
				else
				{
					lvAreas.ItemsSource = vm.ListZones;
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(keyword))
				{
					hubAreas.ItemsSource = vm.HubZones.Where(x => x.zone.zoneName.ToLower().Contains(keyword.ToLower().Trim()));
				}
				else
				{
					hubAreas.ItemsSource = vm.HubZones;
				}
			}
		}

		async void tbZoneType_Clicked_1(object sender, EventArgs e)
		{
			CalraRa.Helpers.StringToColourConverter converter = new CalraRa.Helpers.StringToColourConverter();
			var result = await this.DisplayActionSheet("Zone Definitions", "Close", null, converter.ReturnColourKeyForZonesListCalraRaApp());
		}

		async void tbShowMap_Clicked(object sender, EventArgs e)
		{
			// If the current route contains "shell" (ignoring case), it goes up one level to reach
			// "zonemap"; otherwise "zonemap" is resolved relative to the current route.
			if (Shell.Current.CurrentState.Location.OriginalString.ToLower().Contains("shell"))
			{
				await Shell.Current.GoToAsync("../zonemap");
			}
			else
			{
				await Shell.Current.GoToAsync("zonemap");
			}

		}

		protected override bool OnBackButtonPressed()
		{
			var on_zoneCityList = Settings.DeserializeAndReturnAppControlSettingsResponse().appSettings.on_zoneCityList;

			if (!on_zoneCityList)
			{
				this.Dispatcher.Dispatch(() =>
				   {
					   vm.ProgrammaticallyOpenFlyoutSideMenu();
				   });
			}

			// Returning true handles the press, so the page stays and the flyout opens. When
			// on_zoneCityList is set, false lets normal back navigation run.
			return !on_zoneCityList;
		}

	}
}
