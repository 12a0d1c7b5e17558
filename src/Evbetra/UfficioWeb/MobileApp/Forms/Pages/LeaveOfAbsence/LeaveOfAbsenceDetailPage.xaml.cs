/*
 * Shows one leave of absence by binding a view model created from its id, and turns a tap on an
 * attachment row into that view model's download command.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveOfAbsenceDetailPage : ContentPage
    {
        public LeaveOfAbsenceDetailPage(Guid leaveOfAbsenceId)
        {
            InitializeComponent();
            this.BindingContext = new LeaveOfAbsenceDetailViewModel(leaveOfAbsenceId);
        }

        /// <summary>
        /// Passes only the tapped attachment's Id to the command, reading the view model back from
        /// BindingContext as set in the constructor.
        /// </summary>
        void LeaveOfAbsenceAttachmentListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {

            (this.BindingContext as LeaveOfAbsenceDetailViewModel).DownloadAttachmentCmd.Execute((e.Item as LeaveOfAbsenceAttachmentDto).Id);
        }
    }
}
