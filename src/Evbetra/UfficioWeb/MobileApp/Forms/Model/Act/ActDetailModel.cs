/*
 * Builds the detail view of an act from an ActDto. It starts from the list-item values the base
 * constructor computes, then replaces or extends some of them and adds edit, delete and visibility
 * flags.
 */
using System.Collections.Generic;
using System.Drawing;

using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Resources;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;

using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.Act
{
    public class ActDetailModel : ActListItemModel
    {
        public ActDetailModel(ActDto sourceAct) : base(sourceAct)
        {
            // Replaces the base value, which the base shortens through SubstringWithPoints, with
            // the full text.
            LuogoTrasferta = sourceAct.LuogoTrasferta;
            Attivita = sourceAct.Attivita;
            NoteApprovazione = sourceAct.NoteApprovazione;
            IsNoteApprovazioneVisible = !string.IsNullOrWhiteSpace(NoteApprovazione);
            IsDataSpesaVisible = sourceAct.DataInizio.GetValueOrDefault() != sourceAct.DataFine.GetValueOrDefault();
            // True only for acts with FlagImportata 0 or null, blank Provenienza and
            // LivelloApprovazione 0, null or 99; level 5, for example, gives false.
            IsEditable = (sourceAct.FlagImportata.GetValueOrDefault() == 0 && string.IsNullOrWhiteSpace(sourceAct.Provenienza) &&
                          (sourceAct.LivelloApprovazione.GetValueOrDefault() == 0 || sourceAct.LivelloApprovazione.GetValueOrDefault() == 99));
            IsDeletable = IsEditable;
            Periodo = sourceAct.Periodo;
            // Prepends the label to the currency text the base constructor already set, so it
            // depends on base running first.
            TotImportiDescription = LangRes.Total + ": " + TotImportiDescription;
            // Black for level 0 or null, white for any other level.
            StatoTextColor = sourceAct.LivelloApprovazione.GetValueOrDefault() == 0 ? System.Drawing.Color.Black : System.Drawing.Color.White;
        }

        public string Attivita { get; set; }
        public string NoteApprovazione { get; set; }
        public bool IsNoteApprovazioneVisible { get; set; }
        public bool IsDataSpesaVisible { get; set; }
        public bool IsEditable { get; set; }
        public bool IsDeletable { get; set; }
        public System.Drawing.Color StatoTextColor { get; set; }
    }
}
