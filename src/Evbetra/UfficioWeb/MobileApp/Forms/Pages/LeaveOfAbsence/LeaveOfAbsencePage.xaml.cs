/*
 * Runs a leave-of-absence form page. It builds its view model from an optional preselected type
 * and validity dates, and hands it the upload control's attachment list. It then handles two
 * events: it focuses the type picker once types load with nothing selected, and it keeps the
 * used-days entry formatted as a two-decimal number while typing.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using Evbetra.UfficioWeb.MobileApp.Forms.Model;
using Evbetra.UfficioWeb.MobileApp.Forms.Pages.Controls;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveOfAbsencePage : ContentPage
    {
        public LeaveOfAbsencePage(Guid? leaveOfAbsenceTypeId = null, DateTime? validityBegin = null, DateTime? validityEnd = null)
        {
            InitializeComponent();

            var vm = new LeaveOfAbsenceViewModel(leaveOfAbsenceTypeId, validityBegin, validityEnd);

            // The view model takes the upload control's attachment list rather than holding a
            // separate one.
            vm.AttachmentList = ((UploadFileListViewModel)UploadFileList.BindingContext).AttachmentList;
            vm.LeaveOfAbsenceTypeLoaded += OnLeaveOfAbsenceTypeLoaded;

            BindingContext = vm;
        }

        protected void OnLeaveOfAbsenceTypeLoaded(object sender, EventArgs e)
        {
            if(LeaveOfAbsenceTypePicker.SelectedItem == null && LeaveOfAbsenceTypePicker.Items.Count > 0)
            {
                //NOTE: add this to ensure the picker focus
                Device.BeginInvokeOnMainThread(() =>
                {
                    LeaveOfAbsenceTypePicker.Focus();
                });
            }
        }

        protected void PartnerUsedDaysEntry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var view = (Entry)sender;

            var text = e.NewTextValue;

            // Text of seven or more characters, or text that does not parse, is rejected by
            // restoring the previous text.
            if (text.Length < 7
                && decimal.TryParse(text, out decimal value))
            {
                if (string.IsNullOrEmpty(e.OldTextValue))
                {
                    // The first digit typed into an empty field becomes hundredths, so typing 5
                    // gives 0.05.
                    value /= 100;
                }
                else
                if (value.DecimalDigits() > 2
                    && !e.IsDeletion())
                {
                    // Typing a third decimal shifts digits left, so 0.055 becomes 0.55.
                    value *= 10;
                }
                else
                if (value.DecimalDigits() < 2
                    && e.IsDeletion())
                {
                    // Deleting shifts right, so 0.5 becomes 0.05.
                    value /= 10;
                }

                // F2 always writes exactly two decimals.
                view.Text = value.ToString("F2");
            }
            else
            {
                view.Text = e.OldTextValue;
            }
        }
    }
}
