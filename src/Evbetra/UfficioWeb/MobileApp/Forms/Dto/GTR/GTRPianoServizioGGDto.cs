using System;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto.GTR
{
    /// <summary>
    /// One shift of the service plan. EOrario and UOrario are minutes from the start of GGData;
    /// ServizioFlagNoLav above 0 marks a day off.
    /// </summary>
    public class GTRPianoServizioGGDto
    {
        public long IDPianoServizioGG { get; set; }
        public DateTime GGData { get; set; }
        public short EOrario { get; set; }
        public short UOrario { get; set; }
        public string PianoDescriz { get; set; }
        public string ServizioDescriz { get; set; }
        public string ServizioCodice { get; set; }
        public byte ServizioFlagNoLav { get; set; }
        public string PostDescriz { get; set; }
        public string Note { get; set; }
        public string LuogoLavDenominazione { get; set; }
    }
}
