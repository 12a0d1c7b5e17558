/*
 * Turns one day of a service plan into a calendar entry with Start and End times and a
 * date-and-hours caption. A second constructor makes a navigation placeholder whose only set value
 * is IsNavigationItem and which shows the uppercased load-more text.
 */
using System;

using Evbetra.UfficioWeb.MobileApp.Forms.Resources;

using Xamarin.Forms;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Model.GTR
{
    public class GTRPianoServizioGGModel
    {
        public GTRPianoServizioGGModel(long idPianoServizioGG, DateTime ggData, short eOrario, short uOrario, string pianoDescriz, string servizioDescriz, string servizioCodice, byte servizioFlagNoLav, string postDescriz, string note, string luogoLavDenominazione)
        {
            GGDataDescription = ggData.ToString("D");
            // Any servizioFlagNoLav above 0 covers the whole day and adds no hours to the caption.
            if (servizioFlagNoLav > 0)
            {
                Start = ggData;
                // Ends one tick before the next day starts, so Start and End stay on the same date
                // when ggData is at midnight.
                End = ggData.AddDays(1).AddTicks(-1);
            }
            else
            {
                // eOrario and uOrario are minutes past ggData: 510 gives 8 and 30, and 1050 gives
                // 17 and 30, so the caption gains ' 8:30-17:30'.
                short eHour = (short)(eOrario / 60);
                short eMinute = (short)(eOrario % 60);
                short uHour = (short)(uOrario / 60);
                short uMinute = (short)(uOrario % 60);

                // Values of 1440 or more land on the following day and print an hour of 24 or
                // more.
                Start = ggData.AddHours(eHour).AddMinutes(eMinute);
                End = ggData.AddHours(uHour).AddMinutes(uMinute);
                GGDataDescription += $" {eHour}:{eMinute.ToString("00")}-{uHour}:{uMinute.ToString("00")}";
            }
            IDPianoServizioGG = idPianoServizioGG;
            PianoDescriz = pianoDescriz;
            ServizioDescriz = servizioDescriz;
            ServizioCodice = servizioCodice;
            PostDescriz = postDescriz;
            Note = note;
            LuogoLavDenominazione = luogoLavDenominazione;
        }

        public GTRPianoServizioGGModel(bool isNavigationItem)
        {
            IsNavigationItem = isNavigationItem;
        }

        public long IDPianoServizioGG { get; set; }
        public string GGDataDescription { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string OrarioDescription { get; set; }
        public string PianoDescriz { get; set; }
        public string ServizioDescriz { get; set; }
        public string ServizioCodice { get; set; }
        public string PostDescriz { get; set; }
        public string Note { get; set; }
        public bool IsNoteVisible { get { return !String.IsNullOrWhiteSpace(Note); } }
        public string LuogoLavDenominazione { get; set; }
        public bool IsLuogoLavVisible { get { return !String.IsNullOrWhiteSpace(LuogoLavDenominazione); } }
        public bool IsNavigationItem { get; set; }
        public string NavigationTxt { get { return LangRes.LoadOtherElements.ToUpper() + "..."; } }
        public bool IsNavigationVisible { get { return IsNavigationItem; } }
    }
}
