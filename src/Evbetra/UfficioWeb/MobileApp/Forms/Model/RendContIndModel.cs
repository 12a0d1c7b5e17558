using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model
{
    /// <summary>
    /// Allowance cause with its tick for the day; IsSelected notifies so that clearing it from the
    /// view model unticks the box.
    /// </summary>
    public class RendContIndModel : ViewModelBase
    {
        public RendContIndModel(string idPresCau, string descriz, bool isSelected)
        {
            IDPresCau = idPresCau;
            Descriz = descriz;
            _IsSelected = isSelected;
        }

        public string IDPresCau { get; }
        public string Descriz { get; }

        private bool _IsSelected;
        public bool IsSelected
        {
            get => _IsSelected;
            set => SetProperty(ref _IsSelected, value);
        }
    }
}
