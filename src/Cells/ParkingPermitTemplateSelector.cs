/*
 * Chooses a row template for each parked item by comparing its expiry time with the current time.
 */
using Microsoft.Maui.Controls;
using CalraRa.Models;
using System;
using System.Globalization;

namespace CalraRa.Cells;

class ParkingPermitTemplateSelector : DataTemplateSelector
{
    public DataTemplate expiredTemplate { get; set; }
    public DataTemplate notExpiredTemplate { get; set; }

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
    {
        var currentParkedDetail = item as ParkedDetail;
        // Expiry text is read with Irish English conventions, so a value like 03/04 means day 3,
        // month 4.
        var provider = new CultureInfo("en-IE");
        DateTime pDate = 
           DateTime.Parse(currentParkedDetail.expiryTime, provider);

        // Both times go to UTC before comparing, and an expiry exactly equal to now counts as
        // expired.
        if (pDate.ToUniversalTime() > DateTime.Now.ToUniversalTime())
        {
            return notExpiredTemplate;
        }
        else
        {
            return expiredTemplate;
        }
    }
}
