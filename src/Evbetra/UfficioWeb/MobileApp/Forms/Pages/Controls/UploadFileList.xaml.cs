using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UploadFileList : ContentView
    {
        public static readonly BindableProperty MaxFileNumberProperty = BindableProperty.Create(nameof(MaxFileNumber), typeof(int), typeof(UploadFileList), 1,
            propertyChanged: (bindable, oldValue, newValue) => ((UploadFileListViewModel)bindable.BindingContext).MaxFileNumber = (int)newValue);

        public int MaxFileNumber
        {
            get => (int)GetValue(MaxFileNumberProperty);
            set => SetValue(MaxFileNumberProperty, value);
        }

        public UploadFileList()
        {
            InitializeComponent();
            // Set here and not inherited from the page: the pages read it right after their own
            // InitializeComponent, before they set their binding context.
            BindingContext = new UploadFileListViewModel();
        }
    }
}
