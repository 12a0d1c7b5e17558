namespace Evbetra.UfficioWeb.MobileApp.Forms.Dto
{
    /// <summary>
    /// Clock-in terminal or work place. Distance and DistanceDescription are filled on the device.
    /// </summary>
    public class PresTermDto
    {
        public int IDTerm { get; set; }
        public int? IDLuogoLav { get; set; }
        public string Descriz { get; set; }
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }
        public double? Distance { get; set; }
        public string DistanceDescription { get; set; }
    }
}
