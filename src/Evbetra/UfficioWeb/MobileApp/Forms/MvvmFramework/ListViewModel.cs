using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework
{
    /// <summary>
    /// A list loaded by LoadData, reloaded each time the page appears and on pull to refresh.
    /// </summary>
    public abstract class ListViewModel<T> : ViewModel where T : class
    {
        private ObservableCollection<T> _listItems;
        private T _selectedItem;
        private int _refreshCount;

        public event EventHandler<T> SelectedItemChanged;

        protected ListViewModel()
        {
            RefreshCommand = new Command(async () => await Refresh());
            DeleteCommand = new Command<T>(async item =>
            {
                // A refused deletion is shown and the item stays.
                try
                {
                    await DeleteItem(item);
                }
                catch (Exception ex)
                {
                    AlertMessage(ex.Message);
                }
            });
        }

        public ObservableCollection<T> ListItems
        {
            get { return _listItems; }
            set { SetProperty(ref _listItems, value); }
        }

        /// <summary>
        /// Choosing an item raises SelectedItemChanged with it; clearing the choice raises nothing.
        /// </summary>
        public T SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                SetProperty(ref _selectedItem, value);
                if (value != null)
                    SelectedItemChanged?.Invoke(this, value);
            }
        }

        public ICommand RefreshCommand { get; }

        public ICommand DeleteCommand { get; }

        /// <summary>
        /// Loads can overlap (a new one starts on every change of period); only the latest one
        /// fills the list and clears IsLoadingData.
        /// </summary>
        public async Task Refresh()
        {
            int current = ++_refreshCount;
            IsLoadingData = true;
            try
            {
                var items = await LoadData();
                if (current == _refreshCount)
                    ListItems = items ?? new ObservableCollection<T>();
            }
            finally
            {
                if (current == _refreshCount)
                    IsLoadingData = false;
            }
        }

        protected abstract Task<ObservableCollection<T>> LoadData();

        protected virtual Task DeleteItem(T item)
        {
            ListItems?.Remove(item);
            return Task.CompletedTask;
        }

        public override void OnAppearing()
        {
            _ = Refresh();
        }
    }
}
