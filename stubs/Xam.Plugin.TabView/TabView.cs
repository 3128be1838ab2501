// Stand-in for the Xam.Plugin.TabView library, which is not available here: only the members the app uses.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace Xam.Plugin.TabView
{
    public delegate void PositionChangedEventHandler(object sender, PositionChangedEventArgs e);

    public class PositionChangedEventArgs : EventArgs
    {
        public int NewPosition { get; set; }
    }

    [ContentProperty(nameof(Content))]
    public class TabItem : BindableObject
    {
        static BindableProperty P<T>(string name, T defaultValue = default) => BindableProperty.Create(name, typeof(T), typeof(TabItem), defaultValue);
        T Get<T>(BindableProperty property) => (T)GetValue(property);

        public static readonly BindableProperty ContentProperty = P<View>(nameof(Content)), HeaderTextProperty = P<string>(nameof(HeaderText)),
            HeaderIconProperty = P<ImageSource>(nameof(HeaderIcon)), HeaderIconSizeProperty = P(nameof(HeaderIconSize), 32.0),
            HeaderTextColorProperty = P(nameof(HeaderTextColor), Color.Default), HeaderTabTextFontFamilyProperty = P<string>(nameof(HeaderTabTextFontFamily)),
            HeaderSelectionUnderlineColorProperty = P(nameof(HeaderSelectionUnderlineColor), Color.Default),
            HeaderSelectionUnderlineThicknessProperty = P(nameof(HeaderSelectionUnderlineThickness), 2.0),
            HeaderSelectionUnderlineWidthProperty = P(nameof(HeaderSelectionUnderlineWidth), 0.0);

        public View Content { get => Get<View>(ContentProperty); set => SetValue(ContentProperty, value); }
        public string HeaderText { get => Get<string>(HeaderTextProperty); set => SetValue(HeaderTextProperty, value); }
        public ImageSource HeaderIcon { get => Get<ImageSource>(HeaderIconProperty); set => SetValue(HeaderIconProperty, value); }
        public double HeaderIconSize { get => Get<double>(HeaderIconSizeProperty); set => SetValue(HeaderIconSizeProperty, value); }
        public Color HeaderTextColor { get => Get<Color>(HeaderTextColorProperty); set => SetValue(HeaderTextColorProperty, value); }
        public string HeaderTabTextFontFamily { get => Get<string>(HeaderTabTextFontFamilyProperty); set => SetValue(HeaderTabTextFontFamilyProperty, value); }
        public Color HeaderSelectionUnderlineColor { get => Get<Color>(HeaderSelectionUnderlineColorProperty); set => SetValue(HeaderSelectionUnderlineColorProperty, value); }
        public double HeaderSelectionUnderlineThickness { get => Get<double>(HeaderSelectionUnderlineThicknessProperty); set => SetValue(HeaderSelectionUnderlineThicknessProperty, value); }
        public double HeaderSelectionUnderlineWidth { get => Get<double>(HeaderSelectionUnderlineWidthProperty); set => SetValue(HeaderSelectionUnderlineWidthProperty, value); }
    }

    /// <summary>A row of header buttons, one per tab, above the selected tab's content.</summary>
    public class TabViewControl : ContentView
    {
        public static readonly BindableProperty HeaderBackgroundColorProperty = BindableProperty.Create(nameof(HeaderBackgroundColor), typeof(Color), typeof(TabViewControl), Color.Default,
            propertyChanged: (b, o, n) => ((TabViewControl)b).header.BackgroundColor = (Color)n);

        readonly StackLayout header = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        readonly ContentView body = new ContentView { VerticalOptions = LayoutOptions.FillAndExpand };
        TabItem selected;

        public TabViewControl()
        {
            ItemSource.CollectionChanged += OnItemsChanged;
            Content = new StackLayout { Spacing = 0, Children = { header, body } };
        }

        public ObservableCollection<TabItem> ItemSource { get; } = new ObservableCollection<TabItem>();

        public Color HeaderBackgroundColor { get => (Color)GetValue(HeaderBackgroundColorProperty); set => SetValue(HeaderBackgroundColorProperty, value); }

        public int SelectedTabIndex => selected == null ? -1 : ItemSource.IndexOf(selected);

        public event PositionChangedEventHandler PositionChanged;

        public void SetPosition(int position)
        {
            if (position < 0 || position >= ItemSource.Count || position == SelectedTabIndex) return;
            selected = ItemSource[position];
            body.Content = selected.Content;
            PositionChanged?.Invoke(this, new PositionChangedEventArgs { NewPosition = position });
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (TabItem item in e.OldItems ?? new TabItem[0]) item.PropertyChanged -= OnItemPropertyChanged;
            foreach (TabItem item in e.NewItems ?? new TabItem[0])
            {
                item.PropertyChanged += OnItemPropertyChanged;
                SetInheritedBindingContext(item, BindingContext);
            }
            header.Children.Clear();
            foreach (var item in ItemSource)
            {
                // Header buttons bind only the header text and its colour; the icon, font family
                // and selection-underline properties are kept but never drawn in this stub,
                // whereas the library's header shows the icon and an underline under the selected
                // tab.
                var button = new Button { BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.FillAndExpand };
                button.SetBinding(Button.TextProperty, new Binding(nameof(TabItem.HeaderText), source: item));
                button.SetBinding(Button.TextColorProperty, new Binding(nameof(TabItem.HeaderTextColor), source: item));
                button.Clicked += (s, a) => SetPosition(ItemSource.IndexOf(item));
                header.Children.Add(button);
            }
            // The first tab is selected at start, and whenever the selected one goes; that is not a position change.
            if (selected == null || !ItemSource.Contains(selected)) selected = ItemSource.FirstOrDefault();
            body.Content = selected?.Content;
        }

        void OnItemPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TabItem.Content) && sender == selected) body.Content = selected.Content;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var item in ItemSource) SetInheritedBindingContext(item, BindingContext);
        }
    }
}
