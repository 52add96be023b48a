/*
 * Names screen kinds: None, Menu, Pop, Map and three template kinds.
 */
namespace CalraRa.Platforms.Android.AndroidAuto.Enums;

public enum AAScreen
{
    None,
    Menu,
    MessageTemplate,
    PaneTemplate,
    GridTemplate,
    Pop,
    Map
}
