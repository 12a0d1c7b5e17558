/*
 * Lists leaves of absence and passes the Id of a tapped entry to the view model's command. The
 * back button opens the side menu of the page two levels up instead of leaving this page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Evbetra.UfficioWeb.MobileApp.Forms.Dto;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages.LeaveOfAbsence
{
    [DesignTimeVisible(false)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectLeaveOfAbsencePage : ContentPage
    {
        public SelectLeaveOfAbsencePage(List<LeaveOfAbsenceDto> leaveOfAbsenceList)
        {
            InitializeComponent();

            BindingContext = new SelectLeaveOfAbsenceViewModel(leaveOfAbsenceList);
        }
        

        protected void LeaveOfAbsenceListView_ItemTapped(
            object sender, 
            ItemTappedEventArgs e) 
        {
            ListView listView = (ListView) sender;
            // Skips a tap that left no selection, so the cast below never meets null.
            if (listView.SelectedItem == null) return;
            Guid selectedLeaveOfAbsenceId = (
                (Model.LeaveOfAbsenceListItem) listView.SelectedItem).Id;
            ((SelectLeaveOfAbsenceViewModel) BindingContext)
                .LeaveOfAbsenceSelectedCmd.Execute(selectedLeaveOfAbsenceId);
            // Clearing the selection removes the row highlight after the command has run.
            listView.SelectedItem = null;
        }

        protected override bool OnBackButtonPressed()
        {
            ((MasterDetailContainerPage) Parent.Parent)
                .IsPresented = true;
            // Returning true marks the back press as handled, so the page is not popped.
            return true;
        }
    }
}
