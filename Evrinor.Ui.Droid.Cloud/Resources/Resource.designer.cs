#pragma warning disable 1591

namespace Evrinor.Ui.Droid.Cloud
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.1.0.5")]
    public partial class Resource
    {
        public partial class Attribute
        {
            // aapt resource value: 0x7f010000
            public const int customFont = 2130771968;
            // aapt resource value: 0x7f010001
            public const int inValidColor = 2130771969;
            // aapt resource value: 0x7f010002
            public const int validColor = 2130771970;

            private Attribute()
            {
            }
        }

        public partial class Color
        {
            // aapt resource value: 0x7f050000
            public const int top_dark = 2131034112;
            // aapt resource value: 0x7f05006b
            public const int recalculation_initial = 2131034219;
            // aapt resource value: 0x7f05006d
            public const int recalculation_valid = 2131034221;

            private Color()
            {
            }
        }

        public partial class Drawable
        {
            // aapt resource value: 0x7f070000
            public const int splash = 2131165184;
            // aapt resource value: 0x7f0700b7
            public const int notification_icon = 2131165367;
            // aapt resource value: 0x7f0700c9
            public const int default_true = 2131165385;
            // aapt resource value: 0x7f0700ca
            public const int default_false = 2131165386;

            private Drawable()
            {
            }
        }

        public partial class Id
        {
            // aapt resource value: 0x7f080000
            public const int appbarLayout = 2131230720;
            // aapt resource value: 0x7f080001
            public const int bottomText = 2131230721;
            // aapt resource value: 0x7f080002
            public const int button3 = 2131230722;
            // aapt resource value: 0x7f080003
            public const int collapsing_toolbar = 2131230723;
            // aapt resource value: 0x7f080004
            public const int map = 2131230724;
            // aapt resource value: 0x7f080005
            public const int menu_reload = 2131230725;
            // aapt resource value: 0x7f080006
            public const int navigation_frame = 2131230726;
            // aapt resource value: 0x7f080007
            public const int reporter_content_frame = 2131230727;
            // aapt resource value: 0x7f080008
            public const int reporter_numeric_input = 2131230728;
            // aapt resource value: 0x7f080009
            public const int reporter_summary_title = 2131230729;
            // aapt resource value: 0x7f08000a
            public const int reporter_title = 2131230730;
            // aapt resource value: 0x7f08000b
            public const int route_title = 2131230731;
            // aapt resource value: 0x7f08000c
            public const int signaturePad = 2131230732;
            // aapt resource value: 0x7f08000d
            public const int snackbar = 2131230733;
            // aapt resource value: 0x7f08000e
            public const int snackbar_text = 2131230734;
            // aapt resource value: 0x7f08000f
            public const int stringedittext = 2131230735;
            // aapt resource value: 0x7f080010
            public const int stringscannerbutton = 2131230736;
            // aapt resource value: 0x7f080011
            public const int swipeRefreshLayout = 2131230737;
            // aapt resource value: 0x7f080012
            public const int toolbar = 2131230738;
            // aapt resource value: 0x7f080013
            public const int topText = 2131230739;
            // aapt resource value: 0x7f080014
            public const int tvBottomBar = 2131230740;
            // aapt resource value: 0x7f080015
            public const int tvTopBar = 2131230741;

            // aapt resource value: 0x7f080016
            public const int reporter_next = 2131230742;
            // aapt resource value: 0x7f080017
            public const int add_stop_title = 2131230743;
            // aapt resource value: 0x7f080018
            public const int add_stop_raw_address = 2131230744;
            // aapt resource value: 0x7f080019
            public const int add_stop_street = 2131230745;
            // aapt resource value: 0x7f08001a
            public const int add_stop_house_number = 2131230746;
            // aapt resource value: 0x7f08001b
            public const int add_stop_addition = 2131230747;
            // aapt resource value: 0x7f08001c
            public const int add_stop_zipcode = 2131230748;
            // aapt resource value: 0x7f08001d
            public const int add_stop_city = 2131230749;
            // aapt resource value: 0x7f08001e
            public const int add_stop_button = 2131230750;
            // aapt resource value: 0x7f08001f
            public const int available_routes_title = 2131230751;
            // aapt resource value: 0x7f080020
            public const int available_routes_search = 2131230752;
            // aapt resource value: 0x7f080021
            public const int available_routes_list = 2131230753;
            // aapt resource value: 0x7f080022
            public const int available_routes_reload = 2131230754;
            // aapt resource value: 0x7f080023
            public const int available_routes_logout = 2131230755;
            // aapt resource value: 0x7f080024
            public const int finish_title = 2131230756;
            // aapt resource value: 0x7f080025
            public const int finish_navigate = 2131230757;
            // aapt resource value: 0x7f080026
            public const int finish_button = 2131230758;
            // aapt resource value: 0x7f080027
            public const int grouped_stop_title = 2131230759;
            // aapt resource value: 0x7f080028
            public const int grouped_stop_receiver = 2131230760;
            // aapt resource value: 0x7f080029
            public const int grouped_stop_street = 2131230761;
            // aapt resource value: 0x7f08002a
            public const int grouped_stop_house_number = 2131230762;
            // aapt resource value: 0x7f08002b
            public const int grouped_stop_city = 2131230763;
            // aapt resource value: 0x7f08002c
            public const int grouped_stop_selected = 2131230764;
            // aapt resource value: 0x7f08002d
            public const int grouped_stop_completed = 2131230765;
            // aapt resource value: 0x7f08002e
            public const int grouped_stop_total = 2131230766;
            // aapt resource value: 0x7f08002f
            public const int grouped_stop_parcels = 2131230767;
            // aapt resource value: 0x7f080030
            public const int grouped_stop_select_all = 2131230768;
            // aapt resource value: 0x7f080031
            public const int grouped_stop_fill_in = 2131230769;
            // aapt resource value: 0x7f080032
            public const int grouped_stop_navigate = 2131230770;
            // aapt resource value: 0x7f080033
            public const int grouped_stop_done = 2131230771;
            // aapt resource value: 0x7f080034
            public const int login_title = 2131230772;
            // aapt resource value: 0x7f080035
            public const int login_username = 2131230773;
            // aapt resource value: 0x7f080036
            public const int login_username_error = 2131230774;
            // aapt resource value: 0x7f080037
            public const int login_password = 2131230775;
            // aapt resource value: 0x7f080038
            public const int login_password_error = 2131230776;
            // aapt resource value: 0x7f080039
            public const int login_domain = 2131230777;
            // aapt resource value: 0x7f08003a
            public const int login_domain_error = 2131230778;
            // aapt resource value: 0x7f08003b
            public const int login_save_password = 2131230779;
            // aapt resource value: 0x7f08003c
            public const int login_language = 2131230780;
            // aapt resource value: 0x7f08003d
            public const int login_button = 2131230781;
            // aapt resource value: 0x7f08003e
            public const int login_version = 2131230782;
            // aapt resource value: 0x7f08003f
            public const int return_title = 2131230783;
            // aapt resource value: 0x7f080040
            public const int return_items = 2131230784;
            // aapt resource value: 0x7f080041
            public const int return_total_label = 2131230785;
            // aapt resource value: 0x7f080042
            public const int return_total = 2131230786;
            // aapt resource value: 0x7f080043
            public const int return_pay_out_label = 2131230787;
            // aapt resource value: 0x7f080044
            public const int return_pay_out = 2131230788;
            // aapt resource value: 0x7f080045
            public const int route_items = 2131230789;
            // aapt resource value: 0x7f080046
            public const int route_show_done = 2131230790;
            // aapt resource value: 0x7f080047
            public const int route_add_address = 2131230791;
            // aapt resource value: 0x7f080048
            public const int route_navigate = 2131230792;
            // aapt resource value: 0x7f080049
            public const int route_reload = 2131230793;
            // aapt resource value: 0x7f08004a
            public const int route_release = 2131230794;
            // aapt resource value: 0x7f08004b
            public const int service_centres_title = 2131230795;
            // aapt resource value: 0x7f08004c
            public const int service_centres_list = 2131230796;
            // aapt resource value: 0x7f08004d
            public const int service_centres_reload = 2131230797;
            // aapt resource value: 0x7f08004e
            public const int service_centres_clear_storage = 2131230798;
            // aapt resource value: 0x7f08004f
            public const int service_centres_logout = 2131230799;
            // aapt resource value: 0x7f080050
            public const int start_end_title = 2131230800;
            // aapt resource value: 0x7f080051
            public const int start_end_address = 2131230801;
            // aapt resource value: 0x7f080052
            public const int start_end_last_done = 2131230802;
            // aapt resource value: 0x7f080053
            public const int start_end_navigate = 2131230803;
            // aapt resource value: 0x7f080054
            public const int start_end_edit = 2131230804;
            // aapt resource value: 0x7f080055
            public const int stop_title = 2131230805;
            // aapt resource value: 0x7f080056
            public const int stop_receiver = 2131230806;
            // aapt resource value: 0x7f080057
            public const int stop_street = 2131230807;
            // aapt resource value: 0x7f080058
            public const int stop_house_number = 2131230808;
            // aapt resource value: 0x7f080059
            public const int stop_city = 2131230809;
            // aapt resource value: 0x7f08005a
            public const int stop_parcels = 2131230810;
            // aapt resource value: 0x7f08005b
            public const int stop_navigate = 2131230811;
            // aapt resource value: 0x7f08005c
            public const int stop_done = 2131230812;
            // aapt resource value: 0x7f08005d
            public const int synchronization_title = 2131230813;
            // aapt resource value: 0x7f08005e
            public const int synchronization_finish = 2131230814;
            // aapt resource value: 0x7f08005f
            public const int geocoding_title = 2131230815;
            // aapt resource value: 0x7f080060
            public const int geocoding_results = 2131230816;
            // aapt resource value: 0x7f080061
            public const int geocoding_selected = 2131230817;
            // aapt resource value: 0x7f080062
            public const int geocoding_button = 2131230818;
            // aapt resource value: 0x7f080063
            public const int reporter_description = 2131230819;
            // aapt resource value: 0x7f080064
            public const int reporter_sub_description = 2131230820;
            // aapt resource value: 0x7f080065
            public const int reporter_choices = 2131230821;
            // aapt resource value: 0x7f080066
            public const int reporter_finish = 2131230822;
            // aapt resource value: 0x7f080067
            public const int available_route_item = 2131230823;
            // aapt resource value: 0x7f080068
            public const int geocoding_result_item = 2131230824;
            // aapt resource value: 0x7f080069
            public const int grouped_parcel_item = 2131230825;
            // aapt resource value: 0x7f08006a
            public const int grouped_parcel_check = 2131230826;
            // aapt resource value: 0x7f08006b
            public const int language_item = 2131230827;
            // aapt resource value: 0x7f08006c
            public const int parcel_item = 2131230828;
            // aapt resource value: 0x7f08006d
            public const int reporter_choice = 2131230829;
            // aapt resource value: 0x7f08006e
            public const int return_subtract = 2131230830;
            // aapt resource value: 0x7f08006f
            public const int return_add = 2131230831;
            // aapt resource value: 0x7f080070
            public const int route_item = 2131230832;
            // aapt resource value: 0x7f080071
            public const int service_centre_item = 2131230833;
            // aapt resource value: 0x7f080072
            public const int loading_indicator = 2131230834;
            // aapt resource value: 0x7f080073
            public const int persistent_error = 2131230835;
            // aapt resource value: 0x7f080074
            public const int reporter_answers = 2131230836;
            // aapt resource value: 0x7f080075
            public const int reporter_answer_item = 2131230837;

            private Id()
            {
            }
        }

        public partial class Layout
        {
            // aapt resource value: 0x7f0b0000
            public const int activity_reporter = 2131427328;
            // aapt resource value: 0x7f0b0001
            public const int activity_route = 2131427329;
            // aapt resource value: 0x7f0b0002
            public const int fragment_reporter_numeric_question = 2131427330;
            // aapt resource value: 0x7f0b0003
            public const int fragment_reporter_question_signature_pad = 2131427331;
            // aapt resource value: 0x7f0b0004
            public const int fragment_reporter_summary = 2131427332;
            // aapt resource value: 0x7f0b0005
            public const int FragmentReporterStringLayout = 2131427333;
            // aapt resource value: 0x7f0b0006
            public const int ZxingScannerOverlay = 2131427334;
            // aapt resource value: 0x7f0b0007
            public const int activity_add_or_edit_stop = 2131427335;
            // aapt resource value: 0x7f0b0008
            public const int activity_available_routes = 2131427336;
            // aapt resource value: 0x7f0b0009
            public const int activity_finish = 2131427337;
            // aapt resource value: 0x7f0b000a
            public const int activity_grouped_stop = 2131427338;
            // aapt resource value: 0x7f0b000b
            public const int activity_login = 2131427339;
            // aapt resource value: 0x7f0b000c
            public const int activity_return_entry = 2131427340;
            // aapt resource value: 0x7f0b000d
            public const int activity_service_centres = 2131427341;
            // aapt resource value: 0x7f0b000e
            public const int activity_start_end_location = 2131427342;
            // aapt resource value: 0x7f0b000f
            public const int activity_stop = 2131427343;
            // aapt resource value: 0x7f0b0010
            public const int activity_synchronization = 2131427344;
            // aapt resource value: 0x7f0b0011
            public const int activity_validate_geocoding = 2131427345;
            // aapt resource value: 0x7f0b0012
            public const int fragment_reporter_multiple_choice = 2131427346;
            // aapt resource value: 0x7f0b0013
            public const int item_available_route = 2131427347;
            // aapt resource value: 0x7f0b0014
            public const int item_geocoding_result = 2131427348;
            // aapt resource value: 0x7f0b0015
            public const int item_grouped_parcel = 2131427349;
            // aapt resource value: 0x7f0b0016
            public const int item_language = 2131427350;
            // aapt resource value: 0x7f0b0017
            public const int item_parcel = 2131427351;
            // aapt resource value: 0x7f0b0018
            public const int item_reporter_choice = 2131427352;
            // aapt resource value: 0x7f0b0019
            public const int item_return_product = 2131427353;
            // aapt resource value: 0x7f0b001a
            public const int item_route = 2131427354;
            // aapt resource value: 0x7f0b001b
            public const int item_service_centre = 2131427355;
            // aapt resource value: 0x7f0b001c
            public const int view_status = 2131427356;
            // aapt resource value: 0x7f0b001d
            public const int item_reporter_answer = 2131427357;

            private Layout()
            {
            }
        }

        public partial class Style
        {
            // aapt resource value: 0x7f100000
            public const int TextAppearanceLargeItalic_Black = 2131755008;
            // aapt resource value: 0x7f100001
            public const int Theme_Splash = 2131755009;

            private Style()
            {
            }
        }

        public partial class Styleable
        {
            public static int[] ReporterTextView = new int[] { 0x7f010000, 0x7f010001, 0x7f010002 };
            public const int ReporterTextView_customFont = 0;
            public const int ReporterTextView_inValidColor = 1;
            public const int ReporterTextView_validColor = 2;

            private Styleable()
            {
            }
        }
    }
}
#pragma warning restore 1591
