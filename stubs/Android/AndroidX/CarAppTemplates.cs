// Stand-in for the AndroidX.Car.App.Model templates (PlaceListMapTemplate, ListTemplate,
// MessageTemplate, PaneTemplate, GridTemplate) of the Android for Cars App Library binding, so the
// Android Auto code compiles and runs on net10.0. Each Builder keeps what it is given and Build()
// returns a template whose properties expose it for a host to print.
using System;
using System.Collections.Generic;

namespace AndroidX.Car.App.Model
{
    /// <summary>A map with places and a list of rows beside it (the accessible bays screen).</summary>
    public sealed class PlaceListMapTemplate : Java.Lang.Object, ITemplate
    {
        private PlaceListMapTemplate(Builder b)
        {
            Title = b.TitleValue; HeaderAction = b.HeaderActionValue; ItemList = b.ItemListValue;
            IsCurrentLocationEnabled = b.CurrentLocation; Anchor = b.AnchorValue; ActionStrip = b.ActionStripValue;
            IsLoading = b.Loading; OnContentRefreshListener = b.RefreshListener;
        }

        public string? Title { get; }
        public Action? HeaderAction { get; }
        public ItemList? ItemList { get; }
        public bool IsCurrentLocationEnabled { get; }
        public Place? Anchor { get; }
        public ActionStrip? ActionStrip { get; }
        public bool IsLoading { get; }
        public IOnContentRefreshListener? OnContentRefreshListener { get; }

        public sealed class Builder
        {
            internal string? TitleValue;
            internal Action? HeaderActionValue;
            internal ItemList? ItemListValue;
            internal bool CurrentLocation;
            internal Place? AnchorValue;
            internal ActionStrip? ActionStripValue;
            internal bool Loading;
            internal IOnContentRefreshListener? RefreshListener;

            public Builder SetTitle(string title) { TitleValue = title; return this; }
            public Builder SetHeaderAction(Action headerAction) { HeaderActionValue = headerAction; return this; }
            public Builder SetItemList(ItemList itemList) { ItemListValue = itemList; return this; }
            public Builder SetCurrentLocationEnabled(bool isEnabled) { CurrentLocation = isEnabled; return this; }
            public Builder SetAnchor(Place anchor) { AnchorValue = anchor; return this; }
            public Builder SetActionStrip(ActionStrip actionStrip) { ActionStripValue = actionStrip; return this; }
            public Builder SetLoading(bool isLoading) { Loading = isLoading; return this; }
            public Builder SetOnContentRefreshListener(IOnContentRefreshListener listener) { RefreshListener = listener; return this; }
            /// <summary>
            /// Build() keeps whatever was set and never throws in this stub, unlike the library,
            /// which throws IllegalStateException when the template is loading and also has an item
            /// list, or has neither.
            /// </summary>
            public PlaceListMapTemplate Build() => new(this);
        }
    }

    /// <summary>A titled single list of items: what ListTemplate and GridTemplate hold.</summary>
    public abstract class SingleListTemplate : Java.Lang.Object, ITemplate
    {
        protected SingleListTemplate(Builder b)
        {
            Title = b.TitleValue; HeaderAction = b.HeaderActionValue; SingleList = b.List; ActionStrip = b.Strip; IsLoading = b.Loading;
        }

        public string? Title { get; }
        public Action? HeaderAction { get; }
        public ItemList? SingleList { get; }
        public ActionStrip? ActionStrip { get; }
        public bool IsLoading { get; }

        public abstract class Builder
        {
            internal string? TitleValue;
            internal Action? HeaderActionValue;
            internal ItemList? List;
            internal ActionStrip? Strip;
            internal bool Loading;
        }
    }

    /// <summary>A titled list of rows (e.g. a menu screen).</summary>
    public sealed class ListTemplate : SingleListTemplate
    {
        private ListTemplate(Builder b) : base(b) { }

        public new sealed class Builder : SingleListTemplate.Builder
        {
            public Builder SetTitle(string title) { TitleValue = title; return this; }
            public Builder SetHeaderAction(Action headerAction) { HeaderActionValue = headerAction; return this; }
            public Builder SetSingleList(ItemList list) { List = list; return this; }
            public Builder SetActionStrip(ActionStrip actionStrip) { Strip = actionStrip; return this; }
            public Builder SetLoading(bool isLoading) { Loading = isLoading; return this; }
            /// <summary>
            /// Build() accepts any mix of loading and list here, unlike the library, which throws
            /// IllegalStateException when neither a single list nor loading is set, or when both
            /// are.
            /// </summary>
            public ListTemplate Build() => new(this);
        }
    }

    /// <summary>A message with an optional title, icon and up to a few actions.</summary>
    public sealed class MessageTemplate : Java.Lang.Object, ITemplate
    {
        private MessageTemplate(string message, string? title, Action? headerAction, IReadOnlyList<Action> actions,
            CarIcon? icon, ActionStrip? actionStrip, bool loading, string? debugMessage)
        {
            Message = message; Title = title; HeaderAction = headerAction; Actions = actions;
            Icon = icon; ActionStrip = actionStrip; IsLoading = loading; DebugMessage = debugMessage;
        }

        public string Message { get; }
        public string? Title { get; }
        public Action? HeaderAction { get; }
        public IReadOnlyList<Action> Actions { get; }
        public CarIcon? Icon { get; }
        public ActionStrip? ActionStrip { get; }
        public bool IsLoading { get; }
        public string? DebugMessage { get; }

        public sealed class Builder
        {
            private readonly string _message;
            private string? _title, _debugMessage;
            private Action? _headerAction;
            private readonly List<Action> _actions = new();
            private CarIcon? _icon;
            private ActionStrip? _strip;
            private bool _loading;

            public Builder(string message) { _message = message ?? throw new ArgumentNullException(nameof(message)); }

            public Builder SetTitle(string title) { _title = title; return this; }
            public Builder SetHeaderAction(Action headerAction) { _headerAction = headerAction; return this; }
            public Builder AddAction(Action action) { _actions.Add(action ?? throw new ArgumentNullException(nameof(action))); return this; }
            public Builder SetIcon(CarIcon icon) { _icon = icon; return this; }
            public Builder SetActionStrip(ActionStrip actionStrip) { _strip = actionStrip; return this; }
            public Builder SetLoading(bool isLoading) { _loading = isLoading; return this; }
            public Builder SetDebugMessage(string debugMessage) { _debugMessage = debugMessage; return this; }
            public MessageTemplate Build() => new(_message, _title, _headerAction, _actions.ToArray(), _icon, _strip, _loading, _debugMessage);
        }
    }

    /// <summary>A pane of rows and actions under a title.</summary>
    public sealed class PaneTemplate : Java.Lang.Object, ITemplate
    {
        private PaneTemplate(Pane pane, string? title, Action? headerAction, ActionStrip? actionStrip)
        {
            Pane = pane; Title = title; HeaderAction = headerAction; ActionStrip = actionStrip;
        }

        public Pane Pane { get; }
        public string? Title { get; }
        public Action? HeaderAction { get; }
        public ActionStrip? ActionStrip { get; }

        public sealed class Builder
        {
            private readonly Pane _pane;
            private string? _title;
            private Action? _headerAction;
            private ActionStrip? _strip;

            public Builder(Pane pane) { _pane = pane ?? throw new ArgumentNullException(nameof(pane)); }

            public Builder SetTitle(string title) { _title = title; return this; }
            public Builder SetHeaderAction(Action headerAction) { _headerAction = headerAction; return this; }
            public Builder SetActionStrip(ActionStrip actionStrip) { _strip = actionStrip; return this; }
            public PaneTemplate Build() => new(_pane, _title, _headerAction, _strip);
        }
    }

    /// <summary>A grid of GridItems under a title.</summary>
    public sealed class GridTemplate : SingleListTemplate
    {
        private GridTemplate(Builder b) : base(b) { }

        public new sealed class Builder : SingleListTemplate.Builder
        {
            public Builder SetTitle(string title) { TitleValue = title; return this; }
            public Builder SetHeaderAction(Action headerAction) { HeaderActionValue = headerAction; return this; }
            public Builder SetSingleList(ItemList list) { List = list; return this; }
            /// <summary>
            /// Build() checks nothing in this stub, unlike the library, which throws
            /// IllegalStateException when the grid has neither a single list nor loading set, or
            /// has both.
            /// </summary>
            public GridTemplate Build() => new(this);
        }
    }
}
