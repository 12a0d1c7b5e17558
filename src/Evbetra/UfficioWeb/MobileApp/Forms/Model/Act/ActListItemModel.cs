/*
 * Turns an ActDto into the display values of one act row: status text and font, place, cause,
 * period text, formatted total and an approval flag derived from LivelloApprovazione. A second
 * constructor makes an item carrying only IsNavigationItem, with every other property left at its
 * default.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;

using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.Act
{
    public class ActListItemModel
    {
        /// <summary>
        /// Length limit passed to SubstringWithPoints for LuogoTrasferta.
        /// </summary>
        const int TextLenLimit = 100;

        public ActListItemModel(ActDto sourceAct)
        {
            IDAct = sourceAct.IDAct;
            Stato = sourceAct.Stato;
            // Below 0 gives no attributes, 5 or above bold and 0 to 4 italic; a null level counts
            // as 0, so it is italic.
            StatoFontAttributes = sourceAct.LivelloApprovazione.GetValueOrDefault() < 0 ? FontAttributes.None : sourceAct.LivelloApprovazione.GetValueOrDefault() >= 5 ? FontAttributes.Bold : FontAttributes.Italic;
            LuogoTrasferta = sourceAct.LuogoTrasferta.SubstringWithPoints(0, TextLenLimit);
            // Falls back to the full cause description when the short one is null or whitespace.
            PresCauDescrizBreve = !string.IsNullOrWhiteSpace(sourceAct.PresCauDescrizBreve) ? sourceAct.PresCauDescrizBreve : sourceAct.PresCauDescriz;
            // Different start and end give 'weekday date - weekday date'; equal ones give a single
            // weekday and date, in the current culture.
            if (sourceAct.DataInizio.GetValueOrDefault() != sourceAct.DataFine.GetValueOrDefault())
            {
                Periodo = sourceAct.DataInizio.Value.ToString("dddd") + " " + sourceAct.DataInizio.Value.ToShortDateString() + " - " + sourceAct.DataFine.Value.ToString("dddd") + " " + sourceAct.DataFine.Value.ToShortDateString();
            }
            else
            {
                Periodo = sourceAct.DataInizio.Value.ToString("dddd") + " " + sourceAct.DataInizio.Value.ToShortDateString();
            }
            // Currency format of the current culture; the total shows only when above zero.
            TotImportiDescription = sourceAct.TotImporti.ToString("C");
            IsTotImportiVisible = sourceAct.TotImporti > 0;
            // Uses the same thresholds as StatoFontAttributes; only levels 0 to 4 look at
            // FlagCompilazione, so level 3 with FlagCompilazione -1 gives -3 and with any other
            // value gives 0.
            if (sourceAct.LivelloApprovazione.GetValueOrDefault() < 0)
            {
                FlagApprovata = -1;
            }
            else
            {
                if (sourceAct.LivelloApprovazione.GetValueOrDefault() >= 5)
                {
                    FlagApprovata = 1;
                }
                else
                {
                    if (sourceAct.FlagCompilazione.GetValueOrDefault() == -1)
                    {
                        FlagApprovata = -3;
                    }
                    else
                    {
                        FlagApprovata = 0;
                    }
                }
            }
        }

        public ActListItemModel(bool isNavigationItem)
        {
            IsNavigationItem = isNavigationItem;
        }

        public Guid IDAct { get; set; }
        public string Stato { get; set; }
        public int FlagApprovata { get; set; }
        public FontAttributes StatoFontAttributes { get; set; }
        public string LuogoTrasferta { get; set; }
        public string PresCauDescrizBreve { get; set; }
        public string Periodo { get; set; }
        public string TotImportiDescription { get; set; }
        public bool IsTotImportiVisible { get; set; }
        public bool IsNavigationItem { get; set; }
    }
}
