// Stand-in for the AndroidX.Car.App.Model types (listeners, colours, icons, places, actions, rows,
// item lists) of the Android for Cars App Library binding, so the Android Auto code compiles and
// runs on net10.0. Each Builder keeps what it is given; Build() returns an object whose properties
// expose it, so a host can print a template and tap its rows and actions (OnClickListener.OnClick()).
using System;
using System.Collections.Generic;
using AndroidX.Core.Graphics.Drawable;

namespace AndroidX.Car.App.Model
{
    /// <summary>What a Screen returns: PlaceListMapTemplate, ListTemplate, MessageTemplate, PaneTemplate, GridTemplate.</summary>
    public interface ITemplate { }

    /// <summary>What an ItemList holds: Row or GridItem.</summary>
    public interface IItem { }

    /// <summary>Called when a row, grid item or action is tapped.</summary>
    public interface IOnClickListener
    {
        void OnClick();
    }

    /// <summary>Called when the user asks a template to refresh its content.</summary>
    public interface IOnContentRefreshListener
    {
        void OnContentRefreshRequested();
    }

    /// <summary>One of the car's standard colours; Name says which.</summary>
    public sealed class CarColor : Java.Lang.Object
    {
        private CarColor(string name) { Name = name; }

        public string Name { get; }

        public static CarColor Default { get; } = new("Default");
        public static CarColor Primary { get; } = new("Primary");
        public static CarColor Secondary { get; } = new("Secondary");
        public static CarColor Red { get; } = new("Red");
        public static CarColor Green { get; } = new("Green");
        public static CarColor Blue { get; } = new("Blue");
        public static CarColor Yellow { get; } = new("Yellow");

        public override string ToString() => Name;
    }

    /// <summary>An icon for the car screen: an IconCompat and an optional tint.</summary>
    public sealed class CarIcon : Java.Lang.Object
    {
        private CarIcon(IconCompat? icon, CarColor? tint, string? standard)
        {
            Icon = icon;
            Tint = tint;
            StandardName = standard;
        }

        public IconCompat? Icon { get; }
        public CarColor? Tint { get; }

        /// <summary>"AppIcon", "Back", "Alert" or "Error" for the standard icons, else null.</summary>
        public string? StandardName { get; }

        public static CarIcon AppIcon { get; } = new(null, null, "AppIcon");
        public static CarIcon Back { get; } = new(null, null, "Back");
        public static CarIcon Alert { get; } = new(null, null, "Alert");
        public static CarIcon Error { get; } = new(null, null, "Error");

        public override string ToString() => StandardName ?? Icon?.ToString() ?? "icon";

        public sealed class Builder
        {
            private readonly IconCompat _icon;
            private CarColor? _tint;

            public Builder(IconCompat icon) { _icon = icon ?? throw new ArgumentNullException(nameof(icon)); }

            public Builder SetTint(CarColor tint) { _tint = tint; return this; }

            public CarIcon Build() => new(_icon, _tint, null);
        }
    }

    /// <summary>A latitude and longitude.</summary>
    public sealed class CarLocation : Java.Lang.Object
    {
        private CarLocation(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }

        public double Latitude { get; }
        public double Longitude { get; }

        public static CarLocation Create(double latitude, double longitude) => new(latitude, longitude);

        public override string ToString() =>
            FormattableString.Invariant($"{Latitude},{Longitude}");
    }

    /// <summary>The marker that shows a place on the map.</summary>
    public sealed class PlaceMarker : Java.Lang.Object
    {
        private PlaceMarker(CarColor? color, CarIcon? icon, string? label) { Color = color; Icon = icon; Label = label; }

        public CarColor? Color { get; }
        public CarIcon? Icon { get; }
        public string? Label { get; }

        public override string ToString() => $"marker {Label ?? ""}{(Label is null ? "" : " ")}{Color}".TrimEnd();

        public sealed class Builder
        {
            private CarColor? _color;
            private CarIcon? _icon;
            private string? _label;

            public Builder SetColor(CarColor color) { _color = color; return this; }
            public Builder SetIcon(CarIcon icon, int iconType) { _icon = icon; return this; }
            public Builder SetLabel(string label) { _label = label; return this; }
            public PlaceMarker Build() => new(_color, _icon, _label);
        }
    }

    /// <summary>A place on the map: a location and its marker.</summary>
    public sealed class Place : Java.Lang.Object
    {
        private Place(CarLocation location, PlaceMarker? marker) { Location = location; Marker = marker; }

        public CarLocation Location { get; }
        public PlaceMarker? Marker { get; }

        public override string ToString() => Marker is null ? Location.ToString() : $"{Location} ({Marker})";

        public sealed class Builder
        {
            private readonly CarLocation _location;
            private PlaceMarker? _marker;

            public Builder(CarLocation location) { _location = location ?? throw new ArgumentNullException(nameof(location)); }

            public Builder SetMarker(PlaceMarker marker) { _marker = marker; return this; }

            public Place Build() => new(_location, _marker);
        }
    }

    /// <summary>Extra facts of a row; here its place (drawn as a marker on the map).</summary>
    public sealed class Metadata : Java.Lang.Object
    {
        private Metadata(Place? place) { Place = place; }

        public Place? Place { get; }

        public sealed class Builder
        {
            private Place? _place;

            public Builder SetPlace(Place place) { _place = place; return this; }

            public Metadata Build() => new(_place);
        }
    }

    /// <summary>
    /// A button: a title and/or icon with a click listener, or one of the standard actions
    /// (Back, AppIcon, Pan) which have no listener: the host acts on them itself (Back pops the screen).
    /// </summary>
    public sealed class Action : Java.Lang.Object
    {
        public const int TypeCustom = 1;
        public const int TypeAppIcon = 65538;
        public const int TypeBack = 65539;
        public const int TypePan = 65540;

        private Action(int type, string? title, CarIcon? icon, CarColor? backgroundColor, IOnClickListener? onClickListener)
        {
            Type = type;
            Title = title;
            Icon = icon;
            BackgroundColor = backgroundColor;
            OnClickListener = onClickListener;
        }

        public int Type { get; }
        public bool IsStandard => Type != TypeCustom;
        public string? Title { get; }
        public CarIcon? Icon { get; }
        public CarColor? BackgroundColor { get; }
        public IOnClickListener? OnClickListener { get; }

        public static Action Back { get; } = new(TypeBack, null, CarIcon.Back, null, null);
        public static Action AppIcon { get; } = new(TypeAppIcon, null, CarIcon.AppIcon, null, null);
        public static Action Pan { get; } = new(TypePan, null, null, null, null);

        public override string ToString() => Type switch
        {
            TypeBack => "Back",
            TypeAppIcon => "AppIcon",
            TypePan => "Pan",
            _ => Title ?? Icon?.ToString() ?? "action",
        };

        public sealed class Builder
        {
            private string? _title;
            private CarIcon? _icon;
            private CarColor? _backgroundColor;
            private IOnClickListener? _listener;

            public Builder SetTitle(string title) { _title = title; return this; }
            public Builder SetIcon(CarIcon icon) { _icon = icon; return this; }
            public Builder SetBackgroundColor(CarColor color) { _backgroundColor = color; return this; }
            public Builder SetOnClickListener(IOnClickListener listener) { _listener = listener; return this; }
            public Action Build() => new(TypeCustom, _title, _icon, _backgroundColor, _listener);
        }
    }

    /// <summary>The strip of actions shown beside a template's content.</summary>
    public sealed class ActionStrip : Java.Lang.Object
    {
        private ActionStrip(IReadOnlyList<Action> actions) { Actions = actions; }

        public IReadOnlyList<Action> Actions { get; }

        public sealed class Builder
        {
            private readonly List<Action> _actions = new();

            public Builder AddAction(Action action) { _actions.Add(action ?? throw new ArgumentNullException(nameof(action))); return this; }

            public ActionStrip Build() => new(_actions.ToArray());
        }
    }

    /// <summary>
    /// A list row: a title, lines of text, an optional click listener and metadata (its place).
    /// Like the library, a row needs a title: SetTitle(null) and Build() without one throw.
    /// </summary>
    public sealed class Row : Java.Lang.Object, IItem
    {
        private Row(Builder b)
        {
            Title = b.Title!;
            Texts = b.TextList.ToArray();
            Image = b.ImageValue;
            OnClickListener = b.Listener;
            IsBrowsable = b.Browsable;
            Metadata = b.MetadataValue;
        }

        public string Title { get; }
        public IReadOnlyList<string> Texts { get; }
        public CarIcon? Image { get; }
        public IOnClickListener? OnClickListener { get; }
        public bool IsBrowsable { get; }
        public Metadata? Metadata { get; }

        public override string ToString() => Texts.Count == 0 ? Title : $"{Title} - {string.Join(" / ", Texts)}";

        public sealed class Builder
        {
            internal string? Title;
            internal readonly List<string> TextList = new();
            internal CarIcon? ImageValue;
            internal IOnClickListener? Listener;
            internal bool Browsable;
            internal Metadata? MetadataValue;

            public Builder SetTitle(string title) { Title = title ?? throw new ArgumentNullException(nameof(title)); return this; }
            public Builder AddText(string text) { TextList.Add(text ?? throw new ArgumentNullException(nameof(text))); return this; }
            public Builder SetImage(CarIcon image) { ImageValue = image; return this; }
            public Builder SetOnClickListener(IOnClickListener listener) { Listener = listener; return this; }
            public Builder SetBrowsable(bool isBrowsable) { Browsable = isBrowsable; return this; }
            public Builder SetMetadata(Metadata metadata) { MetadataValue = metadata; return this; }

            public Row Build()
            {
                if (Title is null) throw new InvalidOperationException("A title must be set on the row");
                return new Row(this);
            }
        }
    }

    /// <summary>A tile of a grid: a title, a line of text, an image and a click listener.</summary>
    public sealed class GridItem : Java.Lang.Object, IItem
    {
        public const int ImageTypeIcon = 1;
        public const int ImageTypeLarge = 2;

        private GridItem(string? title, string? text, CarIcon? image, int imageType, IOnClickListener? listener, bool loading)
        {
            Title = title; Text = text; Image = image; ImageType = imageType; OnClickListener = listener; IsLoading = loading;
        }

        public string? Title { get; }
        public string? Text { get; }
        public CarIcon? Image { get; }
        public int ImageType { get; }
        public IOnClickListener? OnClickListener { get; }
        public bool IsLoading { get; }

        public override string ToString() => Text is null ? Title ?? "" : $"{Title} - {Text}";

        public sealed class Builder
        {
            private string? _title, _text;
            private CarIcon? _image;
            private int _imageType = ImageTypeLarge;
            private IOnClickListener? _listener;
            private bool _loading;

            public Builder SetTitle(string title) { _title = title; return this; }
            public Builder SetText(string text) { _text = text; return this; }
            public Builder SetImage(CarIcon image) { _image = image; return this; }
            public Builder SetImage(CarIcon image, int imageType) { _image = image; _imageType = imageType; return this; }
            public Builder SetOnClickListener(IOnClickListener listener) { _listener = listener; return this; }
            public Builder SetLoading(bool isLoading) { _loading = isLoading; return this; }
            public GridItem Build() => new(_title, _text, _image, _imageType, _listener, _loading);
        }
    }

    /// <summary>The items of a list or grid template, in the order added.</summary>
    public sealed class ItemList : Java.Lang.Object
    {
        private ItemList(IReadOnlyList<IItem> items, string? noItemsMessage) { Items = items; NoItemsMessage = noItemsMessage; }

        public IReadOnlyList<IItem> Items { get; }
        public string? NoItemsMessage { get; }

        public sealed class Builder
        {
            private readonly List<IItem> _items = new();
            private string? _noItemsMessage;

            public Builder AddItem(IItem item) { _items.Add(item ?? throw new ArgumentNullException(nameof(item))); return this; }
            public Builder SetNoItemsMessage(string message) { _noItemsMessage = message; return this; }
            public ItemList Build() => new(_items.ToArray(), _noItemsMessage);
        }
    }

    /// <summary>The body of a PaneTemplate: rows and actions.</summary>
    public sealed class Pane : Java.Lang.Object
    {
        private Pane(IReadOnlyList<Row> rows, IReadOnlyList<Action> actions, CarIcon? image, bool loading)
        {
            Rows = rows; Actions = actions; Image = image; IsLoading = loading;
        }

        public IReadOnlyList<Row> Rows { get; }
        public IReadOnlyList<Action> Actions { get; }
        public CarIcon? Image { get; }
        public bool IsLoading { get; }

        public sealed class Builder
        {
            private readonly List<Row> _rows = new();
            private readonly List<Action> _actions = new();
            private CarIcon? _image;
            private bool _loading;

            public Builder AddRow(Row row) { _rows.Add(row ?? throw new ArgumentNullException(nameof(row))); return this; }
            public Builder AddAction(Action action) { _actions.Add(action ?? throw new ArgumentNullException(nameof(action))); return this; }
            public Builder SetImage(CarIcon image) { _image = image; return this; }
            public Builder SetLoading(bool isLoading) { _loading = isLoading; return this; }
            public Pane Build() => new(_rows.ToArray(), _actions.ToArray(), _image, _loading);
        }
    }
}
