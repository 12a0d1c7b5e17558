/*
 * Carries the detail values of one RicAuth item as plain settable properties; every text, flag,
 * color and font is filled in by whoever builds it, as no logic runs here.
 */
using System;
using System.Drawing;

using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.RicAuth
{
    public class RicAuthDetailModel
    {
        public Guid IDAuth { get;set;}
        public string PresCauDescriz { get;set; }
        public string Periodo { get;set; }
        public string Note { get;set;}
        public bool IsNoteVisible { get; set; }
        public string RichiestaDescription { get;set;}
        public int FlagApprovata { get; set; }
        public string StatoDescription { get; set;}
        /// <summary>
        /// Written as System.Drawing.Color because this file imports both System.Drawing and
        /// Xamarin.Forms, where an unqualified Color would be ambiguous.
        /// </summary>
        public System.Drawing.Color StatoTextColor { get; set; }
        public FontAttributes StatoFontAttributes { get; set; }
        public string ApprovazioneDescription { get; set; }
        public bool IsApprovazioneDescriptionVisible { get; set; }
        public string RevocaDescription { get; set; }
        public bool IsRevocaDescriptionVisible { get; set; }
        public string RichiestaRevocaDescription { get; set; }
        public bool IsRichiestaRevocaDescriptionVisible { get; set; }
        public bool CanEmployeeRequestRevocation { get; set; }
        public bool IsDeletable { get; set; }
    }
}
