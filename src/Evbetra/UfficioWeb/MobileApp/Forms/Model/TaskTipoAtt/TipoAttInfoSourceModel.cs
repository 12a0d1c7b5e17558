/*
 * Holds one selectable source value with its id, description and optional code, and a combined
 * caption built once in the constructor.
 */
using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.TaskTipoAtt
{
    public class TipoAttInfoSourceModel
    {
        public TipoAttInfoSourceModel(Guid idTipoAttInfoSource, string descriz, string codice = "")
        {
            IDTipoAttInfoSource = idTipoAttInfoSource;
            Descriz = descriz;
            Codice = codice;
            // Blank codice gives descriz alone; codice 'X1' with descriz 'Desc' gives 'X1 - Desc'.
            if (string.IsNullOrWhiteSpace(codice))
            {
                FullDescriz = descriz;
            }
            else
            {
                FullDescriz = codice + " - " + descriz;
            }
        }

        public Guid IDTipoAttInfoSource { get; set; }
        public string Descriz { get; set; }
        public string Codice { get; set; }
        public string FullDescriz { get; set; }
    }
}
