/*
 * Page that builds its view model from a given date and passes each checkbox toggle to that view
 * model's command, keyed by the toggled row's IDPresCau.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Str
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RendContIndPage : ContentPage
    {
        public RendContIndPage(DateTime currentDate)
        {
            InitializeComponent();
            BindingContext = new RendContIndViewModel(currentDate);
        }

        /// <summary>
        /// Works only if the sender is a CheckBox bound to a RendContIndModel and the page is bound
        /// to a RendContIndViewModel; otherwise a cast throws.
        /// </summary>
        protected void IsSelected_CheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            ((RendContIndViewModel)BindingContext).RendContIndCheckedChangedCmd.Execute(((RendContIndModel)((CheckBox)sender).BindingContext).IDPresCau);
        }
    }
}
