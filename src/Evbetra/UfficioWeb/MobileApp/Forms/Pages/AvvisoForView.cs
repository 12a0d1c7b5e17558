/*
 * Wraps one notice DTO for display and exposes its sender, subject, body and attachment names as
 * read-only properties. List rows bind to these properties, and the wrapper is what gets passed to
 * the detail page.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using UfficioWebMobileApp.ClientServerShared;
using Xamarin.Forms;
using UfficioWebMobileApp.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Serilog;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public class AvvisoForView
    {
        private AvvisoDto _item;

        public AvvisoForView(AvvisoDto item)
        {
            _item = item;
        }


        public string AziCognomeRagSoc => _item.AziCognomeRagSoc;
        public string Oggetto => _item.Oggetto;
        /// <summary>
        /// This reads only the first attachment slot.
        /// </summary>
        public string Allegato => _item.NomeAllegato1;

        /// <summary>
        /// Collects the three attachment name slots in order and skips null or empty ones; names
        /// "a", "" and "c" give "a", "c". A new list is built on each read.
        /// </summary>
        public IEnumerable<string> Allegati 
        { 
            get
            {
                var result = new List<string>();
                if(!string.IsNullOrEmpty(_item.NomeAllegato1))
                {
                    result.Add(_item.NomeAllegato1);
                }
                if (!string.IsNullOrEmpty(_item.NomeAllegato2))
                {
                    result.Add(_item.NomeAllegato2);
                }
                if (!string.IsNullOrEmpty(_item.NomeAllegato3))
                {
                    result.Add(_item.NomeAllegato3);
                }
                return result;

            } 
        }

        public string Corpo => _item.Corpo;
        public AvvisoDto Item
        {
            get
            {
                return this._item;
            }
        }

        /// <summary>
        /// AvvisiListaCell uses this as its binding path, so it must keep the same spelling as the
        /// Oggetto property.
        /// </summary>
        public static string FIELD_NAME_Oggetto = "Oggetto";
    }
}
