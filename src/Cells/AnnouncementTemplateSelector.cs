using CalraRa.Models.User;

namespace CalraRa.Cells;

/// <summary>
/// Announcements the user has not opened yet are shown in bold; opened ones in plain text.
/// </summary>
class AnnouncementTemplateSelector : DataTemplateSelector
{
    readonly DataTemplate unOpenedTemplate = new DataTemplate(typeof(AnnouncementUnOpenedTemplate));
    readonly DataTemplate openedTemplate = new DataTemplate(typeof(AnnouncementOpenedTemplate));

    protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        => (item as Announcement).opened ? openedTemplate : unOpenedTemplate;
}
