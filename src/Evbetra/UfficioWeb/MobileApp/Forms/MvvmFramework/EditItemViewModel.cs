using System.Windows.Input;
using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework
{
    /// <summary>
    /// Edits one Item; SaveCommand runs Save, which derived view models override.
    /// </summary>
    public abstract class EditItemViewModel<T> : ViewModel where T : class
    {
        private T _item;

        public T Item
        {
            get { return _item; }
            set { SetProperty(ref _item, value); }
        }

        public ICommand SaveCommand => new Command(Save);

        public virtual void Save()
        {
        }
    }
}
