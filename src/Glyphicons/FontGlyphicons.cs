/*
 * Holds a flat table of 800 one-character strings, each a Unicode Private Use Area code point from
 * U+E001 to U+E800, exposed as public static fields so other code can splice an icon character
 * into text by name. Nothing here draws anything: a value shows as an icon only where the text is
 * rendered with a font that maps that code point, because the Private Use Area carries no standard
 * glyphs. There are no methods, lookups or shared logic, and callers read the fields directly. The
 * only shared state is the fields themselves, which any code can reassign because none is const or
 * readonly.
 */
namespace Glyphicons
{
    /// <summary>
    /// The class is not static, so new FontGlyphicons() compiles, but the instance carries no data
    /// of its own. Every value is reached through the type name, as in FontGlyphicons.GIheart. All
    /// fields are set by the type's static initializer when the type is first needed. With no
    /// static constructor declared, the runtime may run that initializer earlier than the first
    /// field read.
    /// </summary>
    public class FontGlyphicons
    {
        public static string GIglass = "\ue001";

        /// <summary>
        /// Written as UTF-8, each of these characters takes three bytes, as every code point from
        /// U+0800 to U+FFFF does; for U+E002 the bytes are EE 80 82. A UTF-8 buffer for a caption
        /// therefore needs three bytes per icon on top of the label's own bytes, while in UTF-16 an
        /// icon costs two bytes.
        /// </summary>
        public static string GIleaf = "\ue002";

        public static string GIdog = "\ue003";

        /// <summary>
        /// The fields are plain mutable statics, so an assignment such as FontGlyphicons.GIuser =
        /// "?" anywhere in the process changes what every later reader sees. The class has no
        /// locking around such a write. Reading a field into a local captures its value at that
        /// moment.
        /// </summary>
        public static string GIuser = "\ue004";

        public static string GIgirl = "\ue005";

        public static string GIcar = "\ue006";

        public static string GIuser_add = "\ue007";

        public static string GIuser_remove = "\ue008";

        public static string GIfilm = "\ue009";

        public static string GImagic = "\ue010";

        public static string GIenvelope = "\ue011";

        public static string GIcamera = "\ue012";

        public static string GIheart = "\ue013";

        public static string GIbeach_umbrella = "\ue014";

        public static string GItrain = "\ue015";

        public static string GIprint = "\ue016";

        public static string GIbin = "\ue017";

        public static string GImusic = "\ue018";

        public static string GImusic_alt = "\ue019";

        /// <summary>
        /// Values follow declaration order, not the names. GIheart_empty (U+E020) does not sit next
        /// to GIheart (U+E013), so related names do not imply neighbouring code points, and no
        /// arithmetic on one field yields another.
        /// </summary>
        public static string GIheart_empty = "\ue020";

        public static string GIhome = "\ue021";

        public static string GIsnowflake = "\ue022";

        public static string GIfire = "\ue023";

        public static string GImagnet = "\ue024";

        public static string GIparents = "\ue025";

        public static string GIbinoculars = "\ue026";

        public static string GIroad = "\ue027";

        /// <summary>
        /// These are static fields rather than constants, so they cannot appear where C# requires a
        /// compile-time constant. A case label such as case FontGlyphicons.GIsearch:, an attribute
        /// argument or an optional parameter default all fail to compile. A comparison has to be
        /// written as an ordinary equality test, for example in an if or a when guard.
        /// </summary>
        public static string GIsearch = "\ue028";

        public static string GIcars = "\ue029";

        public static string GInotes_2 = "\ue030";

        public static string GIpencil = "\ue031";

        public static string GIbus = "\ue032";

        public static string GIwifi_alt = "\ue033";

        public static string GIluggage = "\ue034";

        public static string GIold_man = "\ue035";

        public static string GIwoman = "\ue036";

        public static string GIfile = "\ue037";

        public static string GIcoins = "\ue038";

        public static string GIplane = "\ue039";

        public static string GInotes = "\ue040";

        /// <summary>
        /// Other assemblies read these values at run time instead of copying them in at compile
        /// time as they would with const. Changing a literal here therefore takes effect in callers
        /// once this assembly alone is rebuilt and deployed.
        /// </summary>
        public static string GIstats = "\ue041";

        public static string GIcharts = "\ue042";

        public static string GIpie_chart = "\ue043";

        public static string GIgroup = "\ue044";

        public static string GIkeys = "\ue045";

        public static string GIcalendar = "\ue046";

        public static string GIrouter = "\ue047";

        public static string GIcamera_small = "\ue048";

        public static string GIstar_empty = "\ue049";

        public static string GIstar = "\ue050";

        public static string GIlink = "\ue051";

        public static string GIeye_open = "\ue052";

        /// <summary>
        /// No two fields hold the same value, because the code points rise strictly from the first
        /// field to the last. An equality test against one field, such as GIeye_close, matches that
        /// field alone.
        /// </summary>
        public static string GIeye_close = "\ue053";

        public static string GIalarm = "\ue054";

        public static string GIclock = "\ue055";

        public static string GIstopwatch = "\ue056";

        public static string GIprojector = "\ue057";

        public static string GIhistory = "\ue058";

        public static string GItruck = "\ue059";

        public static string GIcargo = "\ue060";

        public static string GIcompass = "\ue061";

        public static string GIkeynote = "\ue062";

        public static string GIpaperclip = "\ue063";

        public static string GIpower = "\ue064";

        public static string GIlightbulb = "\ue065";

        public static string GItag = "\ue066";

        public static string GItags = "\ue067";

        public static string GIcleaning = "\ue068";

        public static string GIruler = "\ue069";

        public static string GIgift = "\ue070";

        public static string GIumbrella = "\ue071";

        public static string GIbook = "\ue072";

        public static string GIbookmark = "\ue073";

        public static string GIwifi = "\ue074";

        public static string GIcup = "\ue075";

        public static string GIstroller = "\ue076";

        public static string GIheadphones = "\ue077";

        public static string GIheadset = "\ue078";

        public static string GIwarning_sign = "\ue079";

        public static string GIsignal = "\ue080";

        public static string GIretweet = "\ue081";

        public static string GIrefresh = "\ue082";

        /// <summary>
        /// In XML or XAML text the same character is written as a hexadecimal numeric reference
        /// with these digits, &amp;#xE083; for this field, or in decimal as &amp;#57475;, since
        /// 0xE083 = 57344 + 131.
        /// </summary>
        public static string GIroundabout = "\ue083";

        public static string GIrandom = "\ue084";

        public static string GIheat = "\ue085";

        public static string GIrepeat = "\ue086";

        public static string GIdisplay = "\ue087";

        public static string GIlog_book = "\ue088";

        public static string GIaddress_book = "\ue089";

        public static string GIbuilding = "\ue090";

        public static string GIeyedropper = "\ue091";

        public static string GIadjust = "\ue092";

        public static string GItint = "\ue093";

        public static string GIcrop = "\ue094";

        public static string GIvector_path_square = "\ue095";

        public static string GIvector_path_circle = "\ue096";

        public static string GIvector_path_polygon = "\ue097";

        public static string GIvector_path_line = "\ue098";

        public static string GIvector_path_curve = "\ue099";

        public static string GIvector_path_all = "\ue100";

        public static string GIfont = "\ue101";

        public static string GIitalic = "\ue102";

        public static string GIbold = "\ue103";

        public static string GItext_underline = "\ue104";

        public static string GItext_strike = "\ue105";

        public static string GItext_height = "\ue106";

        public static string GItext_width = "\ue107";

        public static string GItext_resize = "\ue108";

        public static string GIleft_indent = "\ue109";

        public static string GIright_indent = "\ue110";

        public static string GIalign_left = "\ue111";

        public static string GIalign_center = "\ue112";

        /// <summary>
        /// The value is a single character, so it can sit anywhere in a caption. GIalign_right + "
        /// Right" has Length 7, with the icon at index 0 and the space at index 1.
        /// </summary>
        public static string GIalign_right = "\ue113";

        public static string GIjustify = "\ue114";

        public static string GIlist = "\ue115";

        public static string GItext_smaller = "\ue116";

        public static string GItext_bigger = "\ue117";

        public static string GIembed = "\ue118";

        public static string GIembed_close = "\ue119";

        public static string GItable = "\ue120";

        public static string GImessage_full = "\ue121";

        public static string GImessage_empty = "\ue122";

        public static string GImessage_in = "\ue123";

        public static string GImessage_out = "\ue124";

        public static string GImessage_plus = "\ue125";

        public static string GImessage_minus = "\ue126";

        public static string GImessage_ban = "\ue127";

        /// <summary>
        /// char.IsWhiteSpace returns false for these characters, so string.IsNullOrWhiteSpace
        /// treats an icon-only string as having content, and Trim leaves the icon in place.
        /// char.GetUnicodeCategory reports UnicodeCategory.PrivateUse, and char.IsLetter returns
        /// false.
        /// </summary>
        public static string GImessage_flag = "\ue128";

        public static string GImessage_lock = "\ue129";

        public static string GImessage_new = "\ue130";

        public static string GIinbox = "\ue131";

        public static string GIinbox_plus = "\ue132";

        public static string GIinbox_minus = "\ue133";

        public static string GIinbox_lock = "\ue134";

        public static string GIinbox_in = "\ue135";

        public static string GIinbox_out = "\ue136";

        public static string GIcogwheel = "\ue137";

        public static string GIcogwheels = "\ue138";

        public static string GIpicture = "\ue139";

        public static string GIadjust_alt = "\ue140";

        public static string GIdatabase_lock = "\ue141";

        public static string GIdatabase_plus = "\ue142";

        public static string GIdatabase_minus = "\ue143";

        public static string GIdatabase_ban = "\ue144";

        public static string GIfolder_open = "\ue145";

        public static string GIfolder_plus = "\ue146";

        public static string GIfolder_minus = "\ue147";

        /// <summary>
        /// Case mapping and Unicode normalization leave these characters unchanged, since Private
        /// Use Area code points have no case pairs or decompositions. ToUpperInvariant or Normalize
        /// on a caption keeps the icon as it was.
        /// </summary>
        public static string GIfolder_lock = "\ue148";

        public static string GIfolder_flag = "\ue149";

        public static string GIfolder_new = "\ue150";

        public static string GIedit = "\ue151";

        public static string GInew_window = "\ue152";

        public static string GIcheck = "\ue153";

        public static string GIunchecked = "\ue154";

        public static string GImore_windows = "\ue155";

        public static string GIshow_big_thumbnails = "\ue156";

        public static string GIshow_thumbnails = "\ue157";

        public static string GIshow_thumbnails_with_lines = "\ue158";

        public static string GIshow_lines = "\ue159";

        public static string GIplaylist = "\ue160";

        public static string GIimac = "\ue161";

        public static string GImacbook = "\ue162";

        public static string GIipad = "\ue163";

        public static string GIiphone = "\ue164";

        public static string GIiphone_transfer = "\ue165";

        public static string GIiphone_exchange = "\ue166";

        public static string GIipod = "\ue167";

        /// <summary>
        /// Ordinal comparison looks at the raw UTF-16 values, and those increase from field to
        /// field. string.CompareOrdinal(GIipod, GIipod_shuffle) is negative (0xE167 against
        /// 0xE168), so an ordinal sort of these values reproduces declaration order.
        /// </summary>
        public static string GIipod_shuffle = "\ue168";

        public static string GIear_plugs = "\ue169";

        public static string GIrecord = "\ue170";

        public static string GIstep_backward = "\ue171";

        public static string GIfast_backward = "\ue172";

        public static string GIrewind = "\ue173";

        public static string GIplay = "\ue174";

        public static string GIpause = "\ue175";

        public static string GIstop = "\ue176";

        public static string GIforward = "\ue177";

        public static string GIfast_forward = "\ue178";

        public static string GIstep_forward = "\ue179";

        public static string GIeject = "\ue180";

        public static string GIfacetime_video = "\ue181";

        public static string GIdownload_alt = "\ue182";

        public static string GImute = "\ue183";

        public static string GIvolume_down = "\ue184";

        public static string GIvolume_up = "\ue185";

        public static string GIscreenshot = "\ue186";

        public static string GImove = "\ue187";

        public static string GImore = "\ue188";

        public static string GIbrightness_reduce = "\ue189";

        public static string GIbrightness_increase = "\ue190";

        public static string GIplus_sign = "\ue191";

        public static string GIminus_sign = "\ue192";

        public static string GIremove_sign = "\ue193";

        public static string GIok_sign = "\ue194";

        public static string GIquestion_sign = "\ue195";

        public static string GIinfo_sign = "\ue196";

        public static string GIexclamation_sign = "\ue197";

        public static string GIremove_circle = "\ue198";

        public static string GIok_circle = "\ue199";

        public static string GIban_circle = "\ue200";

        public static string GIdownload = "\ue201";

        public static string GIupload = "\ue202";

        public static string GIshopping_cart = "\ue203";

        public static string GIlock = "\ue204";

        public static string GIunlock = "\ue205";

        public static string GIelectricity = "\ue206";

        public static string GIok = "\ue207";

        public static string GIremove = "\ue208";

        public static string GIcart_in = "\ue209";

        public static string GIcart_out = "\ue210";

        public static string GIarrow_left = "\ue211";

        public static string GIarrow_right = "\ue212";

        public static string GIarrow_down = "\ue213";

        public static string GIarrow_up = "\ue214";

        public static string GIresize_small = "\ue215";

        public static string GIresize_full = "\ue216";

        public static string GIcircle_arrow_left = "\ue217";

        public static string GIcircle_arrow_right = "\ue218";

        public static string GIcircle_arrow_top = "\ue219";

        public static string GIcircle_arrow_down = "\ue220";

        public static string GIplay_button = "\ue221";

        public static string GIunshare = "\ue222";

        /// <summary>
        /// Similarly named entries are separate values: GIshare is U+E223, GIunshare is U+E222, and
        /// GIshare_alt comes much later at U+E309.
        /// </summary>
        public static string GIshare = "\ue223";

        public static string GIchevron_right = "\ue224";

        public static string GIchevron_left = "\ue225";

        public static string GIbluetooth = "\ue226";

        public static string GIeuro = "\ue227";

        public static string GIusd = "\ue228";

        public static string GIgbp = "\ue229";

        public static string GIretweet_2 = "\ue230";

        public static string GImoon = "\ue231";

        public static string GIsun = "\ue232";

        public static string GIcloud = "\ue233";

        public static string GIdirection = "\ue234";

        public static string GIbrush = "\ue235";

        public static string GIpen = "\ue236";

        public static string GIzoom_in = "\ue237";

        public static string GIzoom_out = "\ue238";

        public static string GIpin = "\ue239";

        public static string GIalbums = "\ue240";

        public static string GIrotation_lock = "\ue241";

        public static string GIflash = "\ue242";

        public static string GImap_marker = "\ue243";

        public static string GIanchor = "\ue244";

        public static string GIconversation = "\ue245";

        public static string GIchat = "\ue246";

        public static string GInote_empty = "\ue247";

        /// <summary>
        /// Counting GIglass as the first field, GInote is the 248th, and its escape repeats that
        /// number as hex digits. Its value is therefore 0xE248 = 57344 + 584 = 57928.
        /// </summary>
        public static string GInote = "\ue248";

        public static string GIasterisk = "\ue249";

        public static string GIdivide = "\ue250";

        public static string GIsnorkel_diving = "\ue251";

        public static string GIscuba_diving = "\ue252";

        public static string GIoxygen_bottle = "\ue253";

        public static string GIfins = "\ue254";

        public static string GIfishes = "\ue255";

        public static string GIboat = "\ue256";

        public static string GIdelete = "\ue257";

        public static string GIsheriffs_star = "\ue258";

        public static string GIqrcode = "\ue259";

        public static string GIbarcode = "\ue260";

        public static string GIpool = "\ue261";

        public static string GIbuoy = "\ue262";

        public static string GIspade = "\ue263";

        public static string GIbank = "\ue264";

        public static string GIvcard = "\ue265";

        public static string GIelectrical_plug = "\ue266";

        public static string GIflag = "\ue267";

        public static string GIcredit_card = "\ue268";

        public static string GIkeyboard_wireless = "\ue269";

        public static string GIkeyboard_wired = "\ue270";

        public static string GIshield = "\ue271";

        public static string GIring = "\ue272";

        public static string GIcake = "\ue273";

        public static string GIdrink = "\ue274";

        public static string GIbeer = "\ue275";

        public static string GIfast_food = "\ue276";

        public static string GIcutlery = "\ue277";

        /// <summary>
        /// Each field holds exactly one char, so StringBuilder.Append(FontGlyphicons.GIpizza) and
        /// StringBuilder.Append(FontGlyphicons.GIpizza[0]) add the same text.
        /// </summary>
        public static string GIpizza = "\ue278";

        public static string GIbirthday_cake = "\ue279";

        public static string GItablet = "\ue280";

        public static string GIsettings = "\ue281";

        public static string GIbullets = "\ue282";

        public static string GIcardio = "\ue283";

        public static string GIt_shirt = "\ue284";

        public static string GIpants = "\ue285";

        public static string GIsweater = "\ue286";

        public static string GIfabric = "\ue287";

        public static string GIleather = "\ue288";

        public static string GIscissors = "\ue289";

        public static string GIbomb = "\ue290";

        public static string GIskull = "\ue291";

        public static string GIcelebration = "\ue292";

        public static string GItea_kettle = "\ue293";

        public static string GIfrench_press = "\ue294";

        public static string GIcoffee_cup = "\ue295";

        public static string GIpot = "\ue296";

        public static string GIgrater = "\ue297";

        public static string GIkettle = "\ue298";

        public static string GIhospital = "\ue299";

        public static string GIhospital_h = "\ue300";

        public static string GImicrophone = "\ue301";

        public static string GIwebcam = "\ue302";

        public static string GItemple_christianity_church = "\ue303";

        public static string GItemple_islam = "\ue304";

        public static string GItemple_hindu = "\ue305";

        public static string GItemple_buddhist = "\ue306";

        public static string GIbicycle = "\ue307";

        public static string GIlife_preserver = "\ue308";

        public static string GIshare_alt = "\ue309";

        public static string GIcomments = "\ue310";

        public static string GIflower = "\ue311";

        public static string GIbaseball = "\ue312";

        public static string GIrugby = "\ue313";

        public static string GIax = "\ue314";

        public static string GItable_tennis = "\ue315";

        public static string GIbowling = "\ue316";

        public static string GItree_conifer = "\ue317";

        /// <summary>
        /// typeof(FontGlyphicons).GetFields(BindingFlags.Public | BindingFlags.Static) returns
        /// these fields, and FieldInfo.GetValue(null) reads a value without an instance. This is
        /// how a name-to-character table can be built from the class at run time, because the class
        /// has no lookup of its own.
        /// </summary>
        public static string GItree_deciduous = "\ue318";

        public static string GImore_items = "\ue319";

        public static string GIsort = "\ue320";

        public static string GIfilter = "\ue321";

        public static string GIgamepad = "\ue322";

        public static string GIplaying_dices = "\ue323";

        public static string GIcalculator = "\ue324";

        public static string GItie = "\ue325";

        public static string GIwallet = "\ue326";

        public static string GIpiano = "\ue327";

        public static string GIsampler = "\ue328";

        public static string GIpodium = "\ue329";

        public static string GIsoccer_ball = "\ue330";

        public static string GIblog = "\ue331";

        public static string GIdashboard = "\ue332";

        public static string GIcertificate = "\ue333";

        public static string GIbell = "\ue334";

        public static string GIcandle = "\ue335";

        public static string GIpushpin = "\ue336";

        public static string GIiphone_shake = "\ue337";

        public static string GIpin_flag = "\ue338";

        public static string GIturtle = "\ue339";

        public static string GIrabbit = "\ue340";

        public static string GIglobe = "\ue341";

        public static string GIbriefcase = "\ue342";

        public static string GIhdd = "\ue343";

        public static string GIthumbs_up = "\ue344";

        public static string GIthumbs_down = "\ue345";

        public static string GIhand_right = "\ue346";

        public static string GIhand_left = "\ue347";

        public static string GIhand_up = "\ue348";

        public static string GIhand_down = "\ue349";

        public static string GIfullscreen = "\ue350";

        public static string GIshopping_bag = "\ue351";

        public static string GIbook_open = "\ue352";

        public static string GInameplate = "\ue353";

        public static string GInameplate_alt = "\ue354";

        public static string GIvases = "\ue355";

        public static string GIbullhorn = "\ue356";

        public static string GIdumbbell = "\ue357";

        public static string GIsuitcase = "\ue358";

        public static string GIfile_import = "\ue359";

        public static string GIfile_export = "\ue360";

        public static string GIbug = "\ue361";

        public static string GIcrown = "\ue362";

        public static string GIsmoking = "\ue363";

        public static string GIcloud_upload = "\ue364";

        public static string GIcloud_download = "\ue365";

        public static string GIrestart = "\ue366";

        public static string GIsecurity_camera = "\ue367";

        public static string GIexpand = "\ue368";

        public static string GIcollapse = "\ue369";

        public static string GIcollapse_top = "\ue370";

        public static string GIglobe_af = "\ue371";

        public static string GIglobal = "\ue372";

        public static string GIspray = "\ue373";

        public static string GInails = "\ue374";

        public static string GIclaw_hammer = "\ue375";

        public static string GIclassic_hammer = "\ue376";

        public static string GIhand_saw = "\ue377";

        /// <summary>
        /// The values are single code units from the Basic Multilingual Plane, so text.Substring(1)
        /// on a caption that starts with an icon drops exactly the icon and leaves no half of a
        /// surrogate pair behind. StringInfo also counts the icon as one text element.
        /// </summary>
        public static string GIriflescope = "\ue378";

        public static string GIelectrical_socket_eu = "\ue379";

        public static string GIelectrical_socket_us = "\ue380";

        public static string GImessage_forward = "\ue381";

        public static string GIcoat_hanger = "\ue382";

        public static string GIdress = "\ue383";

        public static string GIbathrobe = "\ue384";

        public static string GIshirt = "\ue385";

        public static string GIunderwear = "\ue386";

        public static string GIlog_in = "\ue387";

        public static string GIlog_out = "\ue388";

        public static string GIexit = "\ue389";

        public static string GInew_window_alt = "\ue390";

        public static string GIvideo_sd = "\ue391";

        public static string GIvideo_hd = "\ue392";

        public static string GIsubtitles = "\ue393";

        public static string GIsound_stereo = "\ue394";

        public static string GIsound_dolby = "\ue395";

        public static string GIsound_5_1 = "\ue396";

        public static string GIsound_6_1 = "\ue397";

        /// <summary>
        /// Digits inside a name, as in GIsound_7_1 or GIbattery_75, belong to the identifier only.
        /// This field's value is U+E398, and the 7_1 plays no part in it.
        /// </summary>
        public static string GIsound_7_1 = "\ue398";

        public static string GIcopyright_mark = "\ue399";

        public static string GIregistration_mark = "\ue400";

        public static string GIradar = "\ue401";

        public static string GIskateboard = "\ue402";

        public static string GIgolf_course = "\ue403";

        public static string GIsorting = "\ue404";

        public static string GIsort_by_alphabet = "\ue405";

        public static string GIsort_by_alphabet_alt = "\ue406";

        public static string GIsort_by_order = "\ue407";

        public static string GIsort_by_order_alt = "\ue408";

        public static string GIsort_by_attributes = "\ue409";

        public static string GIsort_by_attributes_alt = "\ue410";

        public static string GIcompressed = "\ue411";

        public static string GIpackage = "\ue412";

        public static string GIcloud_plus = "\ue413";

        public static string GIcloud_minus = "\ue414";

        public static string GIdisk_save = "\ue415";

        public static string GIdisk_open = "\ue416";

        public static string GIdisk_saved = "\ue417";

        public static string GIdisk_remove = "\ue418";

        public static string GIdisk_import = "\ue419";

        public static string GIdisk_export = "\ue420";

        public static string GItower = "\ue421";

        public static string GIsend = "\ue422";

        public static string GIgit_branch = "\ue423";

        public static string GIgit_create = "\ue424";

        public static string GIgit_private = "\ue425";

        public static string GIgit_delete = "\ue426";

        public static string GIgit_merge = "\ue427";

        public static string GIgit_pull_request = "\ue428";

        public static string GIgit_compare = "\ue429";

        public static string GIgit_commit = "\ue430";

        public static string GIconstruction_cone = "\ue431";

        public static string GIshoe_steps = "\ue432";

        public static string GIplus = "\ue433";

        public static string GIminus = "\ue434";

        public static string GIredo = "\ue435";

        public static string GIundo = "\ue436";

        public static string GIgolf = "\ue437";

        public static string GIhockey = "\ue438";

        public static string GIpipe = "\ue439";

        public static string GIwrench = "\ue440";

        public static string GIfolder_closed = "\ue441";

        public static string GIphone_alt = "\ue442";

        public static string GIearphone = "\ue443";

        public static string GIfloppy_disk = "\ue444";

        public static string GIfloppy_saved = "\ue445";

        public static string GIfloppy_remove = "\ue446";

        public static string GIfloppy_save = "\ue447";

        public static string GIfloppy_open = "\ue448";

        public static string GItranslate = "\ue449";

        public static string GIfax = "\ue450";

        public static string GIfactory = "\ue451";

        public static string GIshop_window = "\ue452";

        public static string GIshop = "\ue453";

        public static string GIkiosk = "\ue454";

        public static string GIkiosk_wheels = "\ue455";

        public static string GIkiosk_light = "\ue456";

        public static string GIkiosk_food = "\ue457";

        public static string GItransfer = "\ue458";

        public static string GImoney = "\ue459";

        public static string GIheader = "\ue460";

        public static string GIblacksmith = "\ue461";

        public static string GIsaw_blade = "\ue462";

        public static string GIbasketball = "\ue463";

        public static string GIserver = "\ue464";

        public static string GIserver_plus = "\ue465";

        public static string GIserver_minus = "\ue466";

        public static string GIserver_ban = "\ue467";

        public static string GIserver_flag = "\ue468";

        public static string GIserver_lock = "\ue469";

        public static string GIserver_new = "\ue470";

        public static string GIcharging_station = "\ue471";

        public static string GIgas_station = "\ue472";

        public static string GItarget = "\ue473";

        public static string GIbed = "\ue474";

        public static string GImosquito = "\ue475";

        public static string GIdining_set = "\ue476";

        public static string GIplate_of_food = "\ue477";

        /// <summary>
        /// text.IndexOf(FontGlyphicons.GIhygiene_kit, StringComparison.Ordinal) compares code units
        /// directly. It returns the index of the U+E478 character, or -1 when the text does not
        /// contain it.
        /// </summary>
        public static string GIhygiene_kit = "\ue478";

        public static string GIblackboard = "\ue479";

        public static string GImarriage = "\ue480";

        public static string GIbucket = "\ue481";

        public static string GInone_color_swatch = "\ue482";

        public static string GIbring_forward = "\ue483";

        public static string GIbring_to_front = "\ue484";

        public static string GIsend_backward = "\ue485";

        public static string GIsend_to_back = "\ue486";

        public static string GIfit_frame_to_image = "\ue487";

        public static string GIfit_image_to_frame = "\ue488";

        public static string GImultiple_displays = "\ue489";

        public static string GIhandshake = "\ue490";

        public static string GIchild = "\ue491";

        public static string GIbaby_formula = "\ue492";

        public static string GImedicine = "\ue493";

        public static string GIatv_vehicle = "\ue494";

        public static string GImotorcycle = "\ue495";

        public static string GIbed_alt = "\ue496";

        public static string GItent = "\ue497";

        public static string GIglasses = "\ue498";

        public static string GIsunglasses = "\ue499";

        public static string GIfamily = "\ue500";

        public static string GIeducation = "\ue501";

        public static string GIshoes = "\ue502";

        public static string GImap = "\ue503";

        public static string GIcd = "\ue504";

        public static string GIalert = "\ue505";

        public static string GIpiggy_bank = "\ue506";

        public static string GIstar_half = "\ue507";

        public static string GIcluster = "\ue508";

        public static string GIflowchart = "\ue509";

        public static string GIcommodities = "\ue510";

        public static string GIduplicate = "\ue511";

        public static string GIcopy = "\ue512";

        public static string GIpaste = "\ue513";

        public static string GIbath_bathtub = "\ue514";

        public static string GIbath_shower = "\ue515";

        public static string GIshower = "\ue516";

        public static string GImenu_hamburger = "\ue517";

        public static string GIoption_vertical = "\ue518";

        public static string GIoption_horizontal = "\ue519";

        public static string GIcurrency_conversion = "\ue520";

        public static string GIuser_ban = "\ue521";

        public static string GIuser_lock = "\ue522";

        public static string GIuser_flag = "\ue523";

        public static string GIuser_asterisk = "\ue524";

        public static string GIuser_alert = "\ue525";

        public static string GIuser_key = "\ue526";

        public static string GIuser_conversation = "\ue527";

        public static string GIdatabase = "\ue528";

        public static string GIdatabase_search = "\ue529";

        public static string GIlist_alt = "\ue530";

        public static string GIhazard_sign = "\ue531";

        public static string GIhazard = "\ue532";

        public static string GIstop_sign = "\ue533";

        public static string GIlab = "\ue534";

        public static string GIlab_alt = "\ue535";

        public static string GIice_cream = "\ue536";

        public static string GIice_lolly = "\ue537";

        public static string GIice_lolly_tasted = "\ue538";

        public static string GIinvoice = "\ue539";

        public static string GIcart_tick = "\ue540";

        public static string GIhourglass = "\ue541";

        public static string GIcat = "\ue542";

        public static string GIlamp = "\ue543";

        public static string GIscale_classic = "\ue544";

        public static string GIeye_plus = "\ue545";

        public static string GIeye_minus = "\ue546";

        public static string GIquote = "\ue547";

        /// <summary>
        /// char.ConvertFromUtf32(0xE548) returns a string equal to GIbitcoin, because U+E548 is a
        /// single code unit and needs no surrogate pair.
        /// </summary>
        public static string GIbitcoin = "\ue548";

        public static string GIyen = "\ue549";

        public static string GIruble = "\ue550";

        public static string GIerase = "\ue551";

        public static string GIpodcast = "\ue552";

        public static string GIfirework = "\ue553";

        public static string GIscale = "\ue554";

        public static string GIking = "\ue555";

        public static string GIqueen = "\ue556";

        public static string GIpawn = "\ue557";

        public static string GIbishop = "\ue558";

        public static string GIknight = "\ue559";

        public static string GImic_mute = "\ue560";

        public static string GIvoicemail = "\ue561";

        public static string GIparagraph_alt = "\ue562";

        public static string GIperson_walking = "\ue563";

        public static string GIperson_wheelchair = "\ue564";

        public static string GIunderground = "\ue565";

        public static string GIcar_hov = "\ue566";

        public static string GIcar_rental = "\ue567";

        public static string GItransport = "\ue568";

        public static string GItaxi = "\ue569";

        public static string GIice_cream_no = "\ue570";

        public static string GIuk_rat_u = "\ue571";

        public static string GIuk_rat_pg = "\ue572";

        public static string GIuk_rat_12a = "\ue573";

        public static string GIuk_rat_12 = "\ue574";

        public static string GIuk_rat_15 = "\ue575";

        public static string GIuk_rat_18 = "\ue576";

        public static string GIuk_rat_r18 = "\ue577";

        public static string GItv = "\ue578";

        public static string GIsms = "\ue579";

        public static string GImms = "\ue580";

        public static string GIus_rat_g = "\ue581";

        public static string GIus_rat_pg = "\ue582";

        public static string GIus_rat_pg_13 = "\ue583";

        public static string GIus_rat_restricted = "\ue584";

        public static string GIus_rat_no_one_17 = "\ue585";

        public static string GIequalizer = "\ue586";

        public static string GIspeakers = "\ue587";

        public static string GIremote_control = "\ue588";

        public static string GIremote_control_tv = "\ue589";

        public static string GIshredder = "\ue590";

        public static string GIfolder_heart = "\ue591";

        public static string GIperson_running = "\ue592";

        public static string GIperson = "\ue593";

        public static string GIvoice = "\ue594";

        public static string GIstethoscope = "\ue595";

        public static string GIpaired = "\ue596";

        public static string GIactivity = "\ue597";

        public static string GIwatch = "\ue598";

        public static string GIscissors_alt = "\ue599";

        public static string GIcar_wheel = "\ue600";

        public static string GIchevron_up = "\ue601";

        public static string GIchevron_down = "\ue602";

        public static string GIsuperscript = "\ue603";

        public static string GIsubscript = "\ue604";

        public static string GItext_size = "\ue605";

        public static string GItext_color = "\ue606";

        public static string GItext_background = "\ue607";

        public static string GImodal_window = "\ue608";

        public static string GInewspaper = "\ue609";

        public static string GItractor = "\ue610";

        public static string GIcamping = "\ue611";

        public static string GIcamping_benches = "\ue612";

        public static string GIforest = "\ue613";

        public static string GIpark = "\ue614";

        public static string GIfield = "\ue615";

        public static string GImountains = "\ue616";

        public static string GIfees_payments = "\ue617";

        public static string GIsmall_payments = "\ue618";

        public static string GImixed_buildings = "\ue619";

        public static string GIindustrial_zone = "\ue620";

        public static string GIvisitor_tag = "\ue621";

        public static string GIbusinessman = "\ue622";

        public static string GImeditation = "\ue623";

        public static string GIbath = "\ue624";

        public static string GIdonate = "\ue625";

        public static string GIsauna = "\ue626";

        public static string GIbedroom_nightstand = "\ue627";

        /// <summary>
        /// A single-byte encoding such as ASCII cannot represent these characters. With the default
        /// replacement fallback, Encoding.ASCII.GetBytes(GIbedroom_lamp) yields the single byte
        /// 0x3F, a question mark, so the icon is lost on that path.
        /// </summary>
        public static string GIbedroom_lamp = "\ue628";

        public static string GIdoctor = "\ue629";

        public static string GIengineering_networks = "\ue630";

        public static string GIwashing_machine = "\ue631";

        public static string GIdryer = "\ue632";

        public static string GIdishwasher = "\ue633";

        public static string GIluggage_group = "\ue634";

        public static string GIteenager = "\ue635";

        public static string GIperson_stick = "\ue636";

        public static string GIperson_stick_old = "\ue637";

        public static string GItraveler = "\ue638";

        public static string GIveteran = "\ue639";

        public static string GIgroup_chat = "\ue640";

        public static string GIelections = "\ue641";

        public static string GIlaw_justice = "\ue642";

        public static string GIjudiciary = "\ue643";

        public static string GIhouse_fire = "\ue644";

        public static string GIfirefighters = "\ue645";

        public static string GIpolice = "\ue646";

        public static string GIambulance = "\ue647";

        public static string GIlight_beacon = "\ue648";

        public static string GIimportant_day = "\ue649";

        public static string GIbike_park = "\ue650";

        public static string GIobject_align_top = "\ue651";

        public static string GIobject_align_bottom = "\ue652";

        public static string GIobject_align_horizontal = "\ue653";

        public static string GIobject_align_left = "\ue654";

        public static string GIobject_align_vertical = "\ue655";

        public static string GIobject_align_right = "\ue656";

        public static string GIreflect_y = "\ue657";

        /// <summary>
        /// The == operator on strings compares ordinally, so GIreflect_x == GIreflect_y is false,
        /// since U+E658 differs from U+E657.
        /// </summary>
        public static string GIreflect_x = "\ue658";

        public static string GItick = "\ue659";

        public static string GIlawnmower = "\ue660";

        public static string GIcall_redirect = "\ue661";

        public static string GIcall_ip = "\ue662";

        public static string GIcall_record = "\ue663";

        public static string GIcall_ringtone = "\ue664";

        public static string GIcall_traffic = "\ue665";

        public static string GIcall_hold = "\ue666";

        public static string GIcall_incoming = "\ue667";

        public static string GIcall_outgoing = "\ue668";

        public static string GIcall_video = "\ue669";

        public static string GIcall_missed = "\ue670";

        public static string GItheater = "\ue671";

        public static string GIheartbeat = "\ue672";

        public static string GIkettlebell = "\ue673";

        public static string GIfireplace = "\ue674";

        public static string GIstreet_lights = "\ue675";

        public static string GIpedestrian = "\ue676";

        public static string GIflood = "\ue677";

        public static string GIopen_water = "\ue678";

        public static string GIfor_sale = "\ue679";

        public static string GIdustbin = "\ue680";

        public static string GIdoor = "\ue681";

        public static string GIcamp_fire = "\ue682";

        public static string GIfleur_de_lis = "\ue683";

        public static string GItemperature_settings = "\ue684";

        public static string GIarticle = "\ue685";

        public static string GIsunbath = "\ue686";

        public static string GIbalanced_diet = "\ue687";

        public static string GIticket = "\ue688";

        public static string GIparking_ticket = "\ue689";

        public static string GIparking_meter = "\ue690";

        public static string GIlaptop = "\ue691";

        public static string GItree_structure = "\ue692";

        public static string GIweather_warning = "\ue693";

        public static string GItemperature_low = "\ue694";

        public static string GItemperature_high = "\ue695";

        public static string GItemperature_low_warning = "\ue696";

        public static string GItemperature_high_warning = "\ue697";

        public static string GIhurricane = "\ue698";

        public static string GIstorm = "\ue699";

        public static string GIsorted_waste = "\ue700";

        public static string GIear = "\ue701";

        /// <summary>
        /// Every value is distinct, so the fields can serve as keys in a Dictionary&lt;string,
        /// T&gt; without collisions between entries.
        /// </summary>
        public static string GIear_deaf = "\ue702";

        public static string GIfile_plus = "\ue703";

        public static string GIfile_minus = "\ue704";

        public static string GIfile_lock = "\ue705";

        public static string GIfile_cloud = "\ue706";

        public static string GIfile_cloud_download = "\ue707";

        public static string GIfile_cloud_upload = "\ue708";

        public static string GIparagraph = "\ue709";

        public static string GIlist_numbered = "\ue710";

        public static string GIdonate_heart = "\ue711";

        public static string GIgovernment = "\ue712";

        public static string GImaze = "\ue713";

        public static string GIchronicle = "\ue714";

        public static string GIuser_structure = "\ue715";

        public static string GIrecycle = "\ue716";

        public static string GIgas = "\ue717";

        public static string GIwaste_pipe = "\ue718";

        public static string GIwater_pipe = "\ue719";

        public static string GIparking = "\ue720";

        public static string GIclosed = "\ue721";

        public static string GImouse = "\ue722";

        public static string GImouse_double_click = "\ue723";

        public static string GImouse_left_click = "\ue724";

        public static string GImouse_right_click = "\ue725";

        public static string GImouse_middle_click = "\ue726";

        public static string GImouse_scroll = "\ue727";

        public static string GIresize_vertical = "\ue728";

        public static string GIresize_horizontal = "\ue729";

        public static string GItemperature = "\ue730";

        public static string GIpuzzle = "\ue731";

        public static string GIpuzzle_2 = "\ue732";

        public static string GIpuzzle_3 = "\ue733";

        public static string GInearby_square = "\ue734";

        public static string GInearby_circle = "\ue735";

        public static string GIrotate_right = "\ue736";

        public static string GIrotate_left = "\ue737";

        public static string GIpictures = "\ue738";

        public static string GIphoto_album = "\ue739";

        public static string GIcadastral_map = "\ue740";

        public static string GIfingerprint_scan = "\ue741";

        public static string GIfingerprint = "\ue742";

        public static string GIfingerprint_lock = "\ue743";

        public static string GIfingerprint_ok = "\ue744";

        public static string GIfingerprint_remove = "\ue745";

        public static string GIfingerprint_reload = "\ue746";

        public static string GIpending_notifications = "\ue747";

        public static string GIsynchronization = "\ue748";

        public static string GIsynchronization_ban = "\ue749";

        public static string GIhash = "\ue750";

        public static string GIgender_male = "\ue751";

        public static string GIgender_female = "\ue752";

        public static string GIgender_virgin_female = "\ue753";

        public static string GIgender_intersex = "\ue754";

        public static string GIgender_transgender = "\ue755";

        public static string GIgender_ori_lesbian = "\ue756";

        public static string GIgender_ori_gay = "\ue757";

        public static string GIgender_ori_hetero = "\ue758";

        public static string GIgender_other = "\ue759";

        public static string GIgender_unknown = "\ue760";

        public static string GIscanner = "\ue761";

        public static string GImultifunction_printer = "\ue762";

        public static string GIlasso = "\ue763";

        public static string GIview_360 = "\ue764";

        public static string GIbattery_charging = "\ue765";

        public static string GIbattery_full = "\ue766";

        public static string GIbattery_75 = "\ue767";

        public static string GIbattery_50 = "\ue768";

        public static string GIbattery_25 = "\ue769";

        public static string GIbattery_10 = "\ue770";

        /// <summary>
        /// Casting gives the numeric code point: (int)GIsatellite[0] is 0xE771 = 57344 + 1905 =
        /// 59249.
        /// </summary>
        public static string GIsatellite = "\ue771";

        public static string GIsatellite_dish = "\ue772";

        public static string GIsatellite_dish_alt = "\ue773";

        public static string GIauction = "\ue774";

        public static string GIdirections = "\ue775";

        public static string GIrace = "\ue776";

        public static string GIrobot = "\ue777";

        public static string GIruler_alt = "\ue778";

        public static string GIcube_empty = "\ue779";

        public static string GIcube_black = "\ue780";

        public static string GImove_square = "\ue781";

        public static string GIdrop = "\ue782";

        public static string GIvr_headset = "\ue783";

        public static string GIvr_charging = "\ue784";

        public static string GIvr_low_battery = "\ue785";

        public static string GIvr_paired = "\ue786";

        public static string GIvr_settings = "\ue787";

        public static string GIvr_maintenance = "\ue788";

        public static string GIfilter_remove = "\ue789";

        public static string GIfilter_applied = "\ue790";

        public static string GIone_day = "\ue791";

        public static string GIuser_vr = "\ue792";

        public static string GIuser_vr_add = "\ue793";

        public static string GIuser_vr_remove = "\ue794";

        /// <summary>
        /// The six dice entries run from U+E795 to U+E800. Because of the hex digits, the step from
        /// GIdice_5 (0xE799) to GIdice_6 (0xE800) is 0x67 = 103, not 1. Computing a face as
        /// GIdice_1[0] + (n - 1) therefore gives U+E79A for n = 6, which no field holds.
        /// </summary>
        public static string GIdice_1 = "\ue795";

        public static string GIdice_2 = "\ue796";

        public static string GIdice_3 = "\ue797";

        public static string GIdice_4 = "\ue798";

        public static string GIdice_5 = "\ue799";

        /// <summary>
        /// GIdice_6 holds the highest value, U+E800 (59392), which lies well inside the Private Use
        /// Area ending at U+F8FF. The 800 fields span 0xE800 - 0xE001 + 1 = 2048 code points, so
        /// 1248 code points in that span have no field.
        /// </summary>
        public static string GIdice_6 = "\ue800";
    }
}
