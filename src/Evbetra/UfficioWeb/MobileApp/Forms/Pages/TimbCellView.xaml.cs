/*
 * Shows one punch record per list row, with its time and whether it is an entry or an exit. A
 * newly added row can flash once to draw attention. TimbForView wraps a TimbDto and turns its raw
 * fields into display strings. TimbCellView binds its labels to those strings by property name,
 * through the FIELD_NAME constants. TimbCell hosts the view in a list cell. The DaAnimare flag is
 * cleared the first time a view binds to the item, so the flash plays only once.
 */
using Evbetra.UfficioWeb.MobileApp.Forms.Helpers;
using UfficioWebMobileApp.ClientServerShared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Evbetra.UfficioWeb.MobileApp.Forms.Pages
{
    public partial class TimbCellView : ContentView
    {
        public TimbCellView()
        {
            InitializeComponent();

            Label1.SetBinding(Label.TextProperty, TimbForView.FIELD_NAME_OraTimbraturaString);
            Label2.SetBinding(Label.TextProperty, TimbForView.FIELD_NAME_DescrizioneVerso);


            Label1.Style = Styles.LabelStyleSmallBold;
            Label1.SetBinding(Label.TextColorProperty, TimbForView.FIELD_NAME_Color);
            Label2.Style = Styles.LabelStyleSmall;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var item = BindingContext as TimbForView;

            if (item != null && item.DaAnimare)
            {
                // The flag is cleared before animating, so binding the same item to a cell again
                // later does not replay the flash.
                item.DaAnimare = false;
                changeBackgroundColor();
            }
        }

        private void changeBackgroundColor()
        {
            int repeatCount = 0;

            // The animation runs at a 16 ms frame rate and lasts 750 ms per pass. The repeat
            // callback allows another pass only while repeatCount is below 1. The value val goes
            // from 0 to 1: pass 0 fades from white (1 - 0) to black, and a later pass goes from
            // black back to white.
            this.Animate("Animation", (val) =>
            {
                if (repeatCount == 0)
                {
                    this.BackgroundColor = Color.FromRgb(1 - val, 1 - val, 1 - val);
                }
                else
                {
                    this.BackgroundColor = Color.FromRgb(val, val, val);
                }
            }, 16, 750,
                finished: (val, b) => repeatCount++,
                repeat: () => repeatCount < 1
                );
        }

        public static int GetRowHeight()
        {
            return DeviceHelper.OnPlatform(20, 20, 30);
        }
    }

    public class TimbCell : ViewCell
    {
        public TimbCell()
        {
            View = new TimbCellView();
        }
    }

    public class TimbForView
    {
        /// <summary>
        /// These strings are binding paths and must match the property names below exactly. A
        /// mismatch just leaves a label blank, with no error.
        /// </summary>
        public static string FIELD_NAME_DescrizioneVerso = "DescrizioneVerso";
        public static string FIELD_NAME_OraTimbraturaString = "OraTimbraturaString";
        public static string FIELD_NAME_DataTimbraturaString = "DataTimbraturaString";
        public static string FIELD_NAME_Causale = "Causale";
        public static string FIELD_NAME_Color = "Color";


        private UfficioWebMobileApp.ClientServerShared.TimbDto _item;
        public TimbForView(UfficioWebMobileApp.ClientServerShared.TimbDto item)
        {
            _item = item;
        }

        public bool DaAnimare { get; set; }
        public bool IsLocal{ get; set; }

        /// <summary>
        /// A named color string that is bound to the label's TextColor. Punches stored only on the
        /// device show in gray, all others in black.
        /// </summary>
        public string Color
        {
            get
            {
                if (!this.IsLocal)
                    return "Black";
                return "Gray";
            }
        }

        public string DescrizioneVerso
        {
            get
            {
                // A null Verso counts as exit. Any value containing "E" counts as entry: for
                // example "E" with IsLocal gives "Entrata (Offline)".
                var ret = (_item.Verso ?? "").Contains("E") ? "Entrata" : "Uscita";
                if (this.IsLocal)
                    ret += " (Offline)";
                return ret;
            }
        }

        public string Verso
        {
            get { return _item.Verso; }
        }

        public short? LivelloApprovazione
        {
            get { return _item.LivelloApprovazione; }
        }

        public string OraTimbraturaString
        {
            // There is no zero padding: Ore 9, Minuti 5, Secondi 0 gives "9:5:0".
            get { return string.Format("{0}:{1}:{2}", _item.Ore, _item.Minuti, _item.Secondi); }
        }

        public string DataTimbraturaString
        {
            // The date is written day/month/year, followed by the same unpadded time.
            get { return string.Format("{0}/{1}/{2} {3}:{4}:{5}", _item.Giorno, _item.Mese, _item.Anno, _item.Ore, _item.Minuti, _item.Secondi); }
        }

        public string Causale
        {
            get { return _item.Causale; }
        }

        public string LuogoLavDenominazione
        {
            get { return _item.LuogoLavDenominazione; }
        }

        public string LuogoLavDenominazioneShort
        {
            get {
                if (!string.IsNullOrEmpty(_item.LuogoLavDenominazione))
                {
                    // Longer names are cut to their first 30 characters. A null or empty name
                    // gives an empty string.
                    if (_item.LuogoLavDenominazione.Length > 30)
                        return _item.LuogoLavDenominazione.Substring(0, 30);
                    else
                        return _item.LuogoLavDenominazione;
                }
                    
                return string.Empty;
            }
        }

    }
}
