/*
 * Wraps one CedoDto for display and turns its progressive number, month and year into the Italian
 * label that list rows bind to.
 */
using System.Linq.Expressions;
using UfficioWebMobileApp.ClientServerShared;
using Xamarin.Forms;
using System;
using UfficioWebMobileApp.Forms;
using Evbetra.UfficioWeb.MobileApp.Forms.MvvmFramework;
using Serilog;
using Evbetra.UfficioWeb.MobileApp.Forms.Services;
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using System.Globalization;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public class CedoForView
    {
        private CedoDto _item;

        public CedoForView(CedoDto item)
        {
            _item = item;
        }

        public string Descriz
        {
            get
            {
                // ProgCed 13 and 14 get a fixed word plus the year, so Mese is never read for
                // them. Any other value gives month and year, for example Mese 3 gives "marzo"
                // followed by the year.
                if(_item.ProgCed == 13)
                {
                    return $"Tredicesima {Anno}";
                }

                if (_item.ProgCed == 14)
                {
                    return $"Quattordicesima {Anno}";
                }

                return $"{Mese} {Anno}";
            }
        }

        public string Anno => _item.Anno.ToString();
        /// <summary>
        /// The date is built as the first day of the month, so a Mese outside 1–12 throws
        /// ArgumentOutOfRangeException. The it-IT culture keeps the month name in Italian whatever
        /// the device language is.
        /// </summary>
        public string Mese => new DateTime(_item.Anno, _item.Mese, 1).ToString("MMMM", new CultureInfo("it-IT"));
        public CedoDto Item
        {
            get
            {
                return this._item;
            }
        }


        /// <summary>
        /// nameof keeps the binding path in step if Descriz is renamed.
        /// </summary>
        public static string FIELD_NAME_Descriz = nameof(Descriz);
    }
}
