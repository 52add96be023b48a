/*
 * Takes the zone list, vehicle registration and permit type ID from the caller, stores them on a
 * new view model, binds the page to it and then runs its init command.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Microsoft.Maui.Controls;
using CalraRa.ViewModels;
using Newtonsoft.Json;
using CalraRa.Models;
using CalraRa.Services;
namespace CalraRa
{
	public partial class ParkingPermitPageTwo : ContentPage
	{
        ParkingPermitPageTwoViewModel vm;
        public ParkingPermitPageTwo (List<Zone> zonesList, string vrn, int permitTypeID)
		{
			InitializeComponent ();
            vm = new ParkingPermitPageTwoViewModel(Navigation);
            vm.zonesList = zonesList;
            // The registration is stored upper-cased; a null vrn throws here.
            vm.vrn = vrn.ToUpper();
            vm.selectedPermitTypeID = permitTypeID;
            this.BindingContext = vm;
            vm.InitCommand.Execute(false);

        }
    }
}
