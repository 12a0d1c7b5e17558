/*
 * Carries the values of one RicAuth list row as plain settable properties, including an optional
 * leave-of-absence alert text and its visibility flag; nothing is computed here.
 */
using System;

using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.RicAuth
{
    public class RicAuthListItem
    {
        public Guid IDAuth { get;set;}
        public string PresCauDescriz { get;set; }
        public string Periodo { get;set; }
        public string RichiestaRevocaDescription { get; set; }
        public bool IsRichiestaRevocaDescriptionVisible { get; set; }
        public int FlagApprovata { get; set; }
        public short? FlagImportata { get; set; }
        public bool IsLeaveOfAbsenceAlertVisible { get; set; }
        public string LeaveOfAbsenceAlert { get; set; }
    }
}
