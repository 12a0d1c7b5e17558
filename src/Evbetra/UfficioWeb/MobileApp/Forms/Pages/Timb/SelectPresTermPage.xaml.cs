/*
 * Lists presence terminals through SelectPresTermViewModel and sends each tap to a manual-entry
 * command or to the view model's selection handler, based on its IsManualTimb flag.
 */
using System.Collections.Generic;
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.Timb
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectPresTermPage : ContentPage
    {
        public SelectPresTermPage(
            IEnumerable<PresTermDto> presTermList,
            bool timbLuogoLavRequired,
            bool isManualTimbTimeVisible = false
        )
        {
            InitializeComponent();
            BindingContext = new SelectPresTermViewModel(presTermList, timbLuogoLavRequired, isManualTimbTimeVisible);
        }

        protected void PresTermList_PresTermSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // This cast relies on the view model set in the constructor; any other BindingContext
            // type throws InvalidCastException.
            var viewModel = (SelectPresTermViewModel)BindingContext;

            if (viewModel.IsManualTimb)
            {
                viewModel.AddManualTimbCmdAsync.Execute((PresTermDto)e.SelectedItem);
            }
            else
            {
                viewModel.PresTermSelected(this, (PresTermDto)e.SelectedItem);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the hardware back press as handled, so it does not close this
            // page.
            return true;
        }
    }
}
