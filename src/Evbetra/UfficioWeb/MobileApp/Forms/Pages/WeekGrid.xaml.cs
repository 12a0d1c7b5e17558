/*
 * A Grid control that shows one week as seven rows. The left column holds the day name and date,
 * and the right column holds content built from ItemTemplate, bound to the ItemsSource item whose
 * DateKey matches that day. When SelectedDate or ItemsSource changes, RenderGrid rebuilds the grid
 * from scratch. The previous and next buttons move SelectedDate by seven days, and that change
 * causes the rebuild. A tap anywhere in a day's content runs ItemSelectedCommand, which sets
 * SelectedItem, and a new SelectedItem raises SelectedItemChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public partial class WeekGrid : Grid
    {
        /// <summary>
        /// Created in the constructor and attached to every day's tap gesture. The value it assigns
        /// to SelectedItem can be null when no item matched that day.
        /// </summary>
        protected readonly ICommand ItemSelectedCommand;
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(WeekGrid), false, BindingMode.OneWay, null, IsRefreshingPropertyChanged);
        public bool IsRefreshing
        {
            get => (bool)GetValue(IsRefreshingProperty);
            set => SetValue(IsRefreshingProperty, value);
        }

        static void IsRefreshingPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var carousel = (WeekGrid)bindable;
        }

        /// <summary>
        /// The default DateTime.Now is read once, when this static field is initialised. Two-way
        /// binding sends date changes made by the buttons back to the bound source.
        /// </summary>
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime), typeof(WeekGrid), DateTime.Now, BindingMode.TwoWay, null, SelectedDatePropertyChanged);
        public DateTime SelectedDate
        {
            get => (DateTime)GetValue(SelectedDateProperty);
            set => SetValue(SelectedDateProperty, value);
        }
        /// <summary>
        /// Any change to the date rebuilds every row and recomputes the title.
        /// </summary>
        static void SelectedDatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (WeekGrid)bindable;
            self.RenderGrid();
        }

        /// <summary>
        /// Only replacing the whole enumerable triggers a rebuild. Changes inside an existing
        /// collection do not call RenderGrid.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable<IDateKeyModel>), typeof(WeekGrid), default(object), BindingMode.TwoWay, null, ItemsSourcePropertyChanged);
        public IEnumerable<IDateKeyModel> ItemsSource
        {
            get { return (IEnumerable<IDateKeyModel>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        static void ItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (WeekGrid)bindable;
            self.RenderGrid();
        }

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(WeekGrid), default(object), BindingMode.OneWay, null, ItemTemplatePropertyChanged);
        /// <summary>
        /// Nothing happens here, so a new template shows only after the next change to SelectedDate
        /// or ItemsSource.
        /// </summary>
        static void ItemTemplatePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(WeekGrid), default(object), BindingMode.TwoWay, null, SelectedItemPropertyChanged);
        static void SelectedItemPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (WeekGrid)bindable;

            // The values are compared by reference, so setting the same instance again raises no
            // event.
            if (newValue == oldValue)
            {
                return;
            }

            control.SetSelectedItem(newValue);
        }
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
        public event EventHandler<SelectedItemChangedEventArgs>? SelectedItemChanged;
        /// <summary>
        /// Virtual, so a derived control can change what happens when the selection changes.
        /// </summary>
        protected virtual void SetSelectedItem(object selectedItem)
        {
            SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(selectedItem));
        }

        public WeekGrid()
        {
            InitializeComponent();
            ItemSelectedCommand = new Command<object>((item) =>
            {
                SelectedItem = item;
            });
        }
        protected void RenderGrid()
        {

            // With no source, week navigation is turned off and the rows already rendered stay on
            // screen.
            if (ItemsSource == null)
            {
                PrevButton.IsEnabled = false;
                NextButton.IsEnabled = false;
                return;
            }
            else { 
                PrevButton.IsEnabled = true;
                NextButton.IsEnabled = true;
            }

            // Enumerates the source once into a local list, which every per-day lookup below
            // searches.
            var items = new ObservableCollection<IDateKeyModel>(ItemsSource);

            if (ItemTemplate == null || ItemsSource == null) return;

            var grid = GridDays;
            // Clearing the children and the row and column definitions throws away the previous
            // week's views and their gestures.
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();

            var dfi = DateTimeFormatInfo.CurrentInfo;
            var cal = dfi.Calendar;
            var date = this.SelectedDate;
            var weekNumber = cal.GetWeekOfYear(date, CalendarWeekRule.FirstFullWeek, DayOfWeek.Monday);

            // Column 0 is a fixed 60 units wide for the day labels. Column 1 takes the remaining
            // width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width=60});
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var inizio = DateHelpers.StartOfWeek(date, DayOfWeek.Monday);
            // fine is six days after inizio. For example, with inizio on the 8th, the title reads
            // "8/<month> - 14/<month>", using month abbreviations from the current culture.
            var fine = inizio.AddDays(6);
            DateTitleLabel.Text = inizio.Day.ToString() + "/" + inizio.ToString("MMM")+ " - "+ fine.Day.ToString() + "/" + fine.ToString("MMM");

            // j runs from 0 to 6, one row per day. Row j shows the date inizio plus j days and the
            // day name at position j of ItalianWeek(), so the labels follow that array's order.
            for (var j = 0; j<=6;j++)
            {
                grid.RowDefinitions.Add(new RowDefinition());
                var day = DateHelpers.GetDayShortString(DateHelpers.ItalianWeek()[j]);
                var daynew = inizio.AddDays(j);

                var datestring = daynew.Day.ToString() + "/" + daynew.ToString("MMM");
                var cellstack = new StackLayout()
                {
                    Orientation = StackOrientation.Vertical,
                    BackgroundColor = Color.DeepSkyBlue,
                    Margin = new Thickness(0,1,0,1),
                    Children =
                    {
                        new Label { Text = day, BackgroundColor = Color.DeepSkyBlue, TextColor = Color.White,FontAttributes = FontAttributes.Bold},
                        new Label { Text = datestring, BackgroundColor=Color.DeepSkyBlue, TextColor = Color.White }
                    },
                };

                grid.Children.Add(cellstack, 0, j);

                // Every row gets a new template instance. The template's content is cast to
                // ViewCell, and only its View goes into the grid.
                var viewCell = ItemTemplate.CreateContent() as ViewCell;

                // Matches on the calendar date and ignores the time. If several items share a
                // date, the first one wins. If none matches, the binding context is null.
                viewCell.View.BindingContext = items.FirstOrDefault(r => r.DateKey.Date == daynew.Date);
                // The tapped day's bound item travels as the command parameter, so selecting a day
                // passes its model, or null.
                var gesture = new TapGestureRecognizer()
                {
                    Command = ItemSelectedCommand,
                    CommandParameter = viewCell.View.BindingContext
                };
                AddGesture(viewCell.View, gesture);
                grid.Children.Add(viewCell.View, 1, j);
            }
        }
        /// <summary>
        /// Adds the same recognizer to the view and, recursively, to the children of any
        /// Layout&lt;View&gt;. A tap on a nested child therefore selects the day too, but
        /// containers of other kinds are not searched.
        /// </summary>
        protected void AddGesture(View view, TapGestureRecognizer gesture)
        {
            view.GestureRecognizers.Add(gesture);

            if (view is Layout<View> layout)
            {
                foreach (var child in layout.Children)
                {
                    AddGesture(child, gesture);
                }
            }
        }

        public void HandlePrev_Clicked(System.Object sender, System.EventArgs e)
        {
            // Setting SelectedDate fires its property-changed callback, which calls RenderGrid for
            // the week before.
            SelectedDate = SelectedDate.AddDays(-7);
        }
        public void HandleNext_Clicked(System.Object sender, System.EventArgs e)
        {
            // Moves seven days forward, and the grid re-renders the same way.
            SelectedDate = SelectedDate.AddDays(7);
        }
    }
}
