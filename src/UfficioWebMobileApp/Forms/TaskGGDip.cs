/*
 * A day task record for display and sync. Setting MinCons or MinProg stores the minutes and
 * rebuilds the matching "h:mm" text. The setters raise change notices for those texts and for
 * SeConsProgEvidenziato, which is always recomputed from the two minute values. IsLocallyModified
 * sets BackgroundColor, and that setter raises its own notice.
 */
using System;

namespace UfficioWebMobileApp.Forms
{
    public class TaskGGDip : SyncableEntity
    {
        /// <summary>
        /// These static strings match property names, such as IDTaskGGDipString. They are not
        /// readonly, so code elsewhere could reassign them.
        /// </summary>
        public static String FIELD_NAME_IDTaskString = "IDTaskGGDipString";
        public static String FIELD_NAME_Descriz = "Descriz";
        public static String FIELD_NAME_DataString = "DataString";
        public static String FIELD_NAME_MinConsString = "MinConsString";
        public static String FIELD_NAME_MinProgString = "MinProgString";
        public static String FIELD_NAME_LuogoLavDenominazione = "LuogoLavDenominazione";
        public static String FIELD_NAME_AttDescriz = "AttDescriz";
        public static String FIELD_NAME_BackgroundColor = "BackgroundColor";
        public static String FIELD_NAME_SeConsProgEvidenziato = "SeConsProgEvidenziato";


        public Guid IDTaskGGDip { get; set; }

        public DateTime GGData { get; set; }

        

        public string Descriz { get; set; }

        public string LuogoLavDenominazione { get; set; }

        public string AttDescriz { get; set; }

        public string TipoAttDescriz { get; set; }

        public int IDAziWeb { get; set; }

        public long IDDipWeb { get; set; }

        private short _minCons;

        
        /// <summary>
        /// For example, setting 135 stores 135 and sets MinConsString to "2:15". The notice for
        /// SeConsProgEvidenziato is raised twice in that chain, once in each setter.
        /// </summary>
        public short MinCons {
            get { return _minCons; }
            set {
                _minCons = value;
                MinConsString = getHourString(_minCons);
                SeConsProgEvidenziato = true;
            }
        }

        private short _minProg;
        public short MinProg {
            get { return _minProg; }
            set
            {
                _minProg = value;
                MinProgString = getHourString(_minProg);
                SeConsProgEvidenziato = true;
            }
        }

        /// <summary>
        /// Can also be set directly without touching MinCons, and then the text and the number may
        /// disagree.
        /// </summary>
        private String _minConsString;
        public string MinConsString
        {
            get { return _minConsString; }
            set
            {
                _minConsString = value;
                OnPropertyChanged("MinConsString");
                SeConsProgEvidenziato = true;
            }
        }
        private String _minProgString;
        public string MinProgString
        {
            get { return _minProgString; }
            set
            {
                _minProgString = value;
                OnPropertyChanged("MinProgString");
                SeConsProgEvidenziato = true;
            }
        }

        public String IDTaskGGDipString { get { return IDTaskGGDip.ToString(); } }
        /// <summary>
        /// The zero-padded yyyyMMdd text sorts as a string in the same order as the dates.
        /// </summary>
        public String DataStringOrd { get { return GGData.ToString("yyyyMMdd"); } }
        /// <summary>
        /// Computed on every read, for example MinCons 0 and MinProg 30 give true, while MinCons 15
        /// gives false.
        /// </summary>
        public Boolean SeConsProgEvidenziato { get {
                if (MinCons == 0 && MinProg != 0) return true;
                return false;
            }
            // The assigned value is discarded. Assigning only raises PropertyChanged so that
            // bindings read the getter again.
            set
            {
                OnPropertyChanged("SeConsProgEvidenziato");
            }
        }

        /// <summary>
        /// The "D" long-date pattern follows the current culture, so the text differs between
        /// device languages.
        /// </summary>
        public String DataString { get { return GGData.ToString("D"); }  }

        public DateTime? DataInizio { get; set; }
        public DateTime? DataFine { get; set; }
      
        public String QtaProg { get; set; }

        public String QtaCons { get; set; }
        public String Note { get; set; }


        public static String TaskDescription { get { return "Cedolino Giornaliero"; } }

        private bool _isLocallyModified;

        /// <summary>
        /// Only BackgroundColor raises a notice here: true gives yellow, false gives white.
        /// IsLocallyModified raises no notice for itself.
        /// </summary>
        public bool IsLocallyModified
        {
            get { return _isLocallyModified; }
            set {
                _isLocallyModified = value;
                if(_isLocallyModified)
                {
                    this.BackgroundColor = Xamarin.Forms.Color.Yellow;
                } else
                {
                    this.BackgroundColor = Xamarin.Forms.Color.White;
                }
                
            }
        }

        private Xamarin.Forms.Color _backgroundColor;
        public Xamarin.Forms.Color BackgroundColor
        {
            get { return _backgroundColor; }
            set
            {
                _backgroundColor = value;
                OnPropertyChanged("BackgroundColor");
            }
        }

       
        /// <summary>
        /// The text includes MinCons but not MinProg, the minute strings, the dates or the notes.
        /// </summary>
        public override string ToString()
        {
            return $"[TaskGGDip: IDTaskGGDip={IDTaskGGDip}, GGData={GGData}, Descriz={Descriz}, IDAziWeb={IDAziWeb}, IDDipWeb={IDDipWeb}, MinCons={MinCons}, ServerVersion={ServerVersion}, IDTaskGGDipString={IDTaskGGDipString}, DataStringOrd={DataStringOrd}, DataString={DataString}, TaskDescription={TaskDescription}, IsLocallyModified={IsLocallyModified}, BackgroundColor={BackgroundColor}]";
        }

        /// <summary>
        /// Integer division and remainder with a two-digit minute part, for example 59 gives "0:59"
        /// and 135 gives "2:15". Negative input carries the sign into both parts, so -75 gives
        /// "-1:-15".
        /// </summary>
        public String getHourString(Int16 minutes)
        {
            return (minutes / 60).ToString() + ":" + (minutes % 60).ToString("00");
        }


        /// <summary>
        /// The field is set directly, so construction raises no change notice and
        /// IsLocallyModified's setter never runs.
        /// </summary>
        public TaskGGDip() {
            _backgroundColor =  Xamarin.Forms.Color.White;
        }





    }
}
