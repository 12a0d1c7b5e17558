/*
 * Groups act list items under a month heading, holding the items as the list itself plus the year,
 * month and the month's first and last day.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Dto;

using System;
using System.Collections.Generic;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.Act
{
    public class ActGroupListItemModel : List<ActListItemModel>
    {
        public ActGroupListItemModel(int year, int month, List<ActListItemModel> actList) : base(actList)
        {
            Year = year;
            Month = month;
            // Month 2 of a leap year gives DateTo on day 29; a month above 12 makes the DateTime
            // constructor throw.
            if (month > 0)
            {
                DateFrom = new DateTime(year, month, 1);
                DateTo = new DateTime(year, month, DateTime.DaysInMonth(year, month));
                GroupName = DateFrom.ToString("MMMM") + " " + DateFrom.ToString("yyyy");
            }
            else
            {
                // Month 0 or below marks a load-more group; DateFrom and DateTo keep their default
                // value.
                GroupName = "Carica altri elementi...";
            }

        }
        public string GroupName { get; set; }
        public int Year { get; set; }
        public int Month { get; set; }
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
    }
}
