// Stands in for the Xamarin.CommunityToolkit package: toasts and snack bars (raised as events the phone
// stand-in shows), AsyncCommand, and InvertedBoolConverter under the toolkit's XAML namespace.
using System.Globalization;
using System.Windows.Input;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: XmlnsDefinition("http://xamarin.com/schemas/2020/toolkit", "Xamarin.CommunityToolkit.Converters")]

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class VisualElementExtension
    {
        public static event Action<string> ToastDisplayed;

        // The phone stand-in may run the snack bar's action.
        public static event Action<SnackBarOptions> SnackBarDisplayed;

        /// <summary>
        /// The element and duration are ignored and the task completes at once, whereas the toolkit
        /// shows the toast over the element and completes when it closes.
        /// </summary>
        public static Task DisplayToastAsync(this VisualElement visualElement, string message, int durationMilliseconds = 3000)
        {
            ToastDisplayed?.Invoke(message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The duration is ignored and the task completes at once with no result, whereas the
        /// toolkit's snack bar completes when it closes and tells whether its action was tapped.
        /// </summary>
        public static Task DisplaySnackBarAsync(this VisualElement visualElement, string message, string actionButtonText, Func<Task> action, TimeSpan? duration = null)
        {
            SnackBarDisplayed?.Invoke(new SnackBarOptions { Message = message, ActionButtonText = actionButtonText, Action = action });
            return Task.CompletedTask;
        }
    }
}

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    public class SnackBarOptions
    {
        public string Message { get; set; }
        public string ActionButtonText { get; set; }
        public Func<Task> Action { get; set; }
    }
}

namespace Xamarin.CommunityToolkit.ObjectModel
{
    public class AsyncCommand : ICommand
    {
        readonly Func<Task> execute;

        public AsyncCommand(Func<Task> execute) => this.execute = execute ?? throw new ArgumentNullException(nameof(execute));

#pragma warning disable CS0067 // never raised: the command can always run
        public event EventHandler CanExecuteChanged;
#pragma warning restore CS0067

        public bool CanExecute(object parameter) => true;

        // As the toolkit's command, an exception with no handler escapes to the host.
        public async void Execute(object parameter) => await execute();
    }
}

namespace Xamarin.CommunityToolkit.Converters
{
    public class InvertedBoolConverter : IValueConverter, IMarkupExtension<IValueConverter>
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Invert(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Invert(value);

        public IValueConverter ProvideValue(IServiceProvider serviceProvider) => this;

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => this;

        static bool Invert(object value) => value is bool flag ? !flag : throw new ArgumentException("Value is not a valid boolean", nameof(value));
    }
}
