#pragma warning disable 1591

namespace Courier.Droid
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.1.0.5")]
    public partial class Resource
    {
        public partial class Attribute
        {
            // aapt resource value: 0x7f010000
            public const int etaTextSize = 2130771968;
            // aapt resource value: 0x7f010001
            public const int position = 2130771969;

            private Attribute()
            {
            }
        }

        public partial class Boolean
        {
            // aapt resource value: 0x7f020000
            public const int isTablet = 2130837504;

            private Boolean()
            {
            }
        }

        public partial class Color
        {
            // aapt resource value: 0x7f030000
            public const int black = 2130903040;
            // aapt resource value: 0x7f030001
            public const int black_primary_say = 2130903041;
            // aapt resource value: 0x7f030002
            public const int black_tertiary_btns = 2130903042;
            // aapt resource value: 0x7f030003
            public const int blue = 2130903043;
            // aapt resource value: 0x7f030004
            public const int colorAccent = 2130903044;
            // aapt resource value: 0x7f030005
            public const int colorAccentLight = 2130903045;
            // aapt resource value: 0x7f030006
            public const int colorAppTextAccent = 2130903046;
            // aapt resource value: 0x7f030007
            public const int colorAppTextAccentDark = 2130903047;
            // aapt resource value: 0x7f030008
            public const int colorAppTextPrimary = 2130903048;
            // aapt resource value: 0x7f030009
            public const int colorAppTextSecundary = 2130903049;
            // aapt resource value: 0x7f03000a
            public const int colorTextPrimary = 2130903050;
            // aapt resource value: 0x7f03000b
            public const int courier_blue = 2130903051;
            // aapt resource value: 0x7f03000c
            public const int courier_green = 2130903052;
            // aapt resource value: 0x7f03000d
            public const int courier_medium_gray = 2130903053;
            // aapt resource value: 0x7f03000e
            public const int courier_red = 2130903054;
            // aapt resource value: 0x7f03000f
            public const int gray = 2130903055;
            // aapt resource value: 0x7f030010
            public const int grayColorFont = 2130903056;
            // aapt resource value: 0x7f030011
            public const int grayColorLightFont = 2130903057;
            // aapt resource value: 0x7f030012
            public const int header_text_color = 2130903058;
            // aapt resource value: 0x7f030013
            public const int header_text_color_first = 2130903059;
            // aapt resource value: 0x7f030014
            public const int hint = 2130903060;
            // aapt resource value: 0x7f030015
            public const int primaryBackground = 2130903061;
            // aapt resource value: 0x7f030016
            public const int primaryColor = 2130903062;
            // aapt resource value: 0x7f030017
            public const int redColorFont = 2130903063;
            // aapt resource value: 0x7f030018
            public const int redColorFontInactive = 2130903064;
            // aapt resource value: 0x7f030019
            public const int scanpopup_green_button_text_color = 2130903065;
            // aapt resource value: 0x7f03001a
            public const int secondary = 2130903066;
            // aapt resource value: 0x7f050172
            public const int stopDetailsActionButtonTextColor = 2131034482;
            // aapt resource value: 0x7f050173
            public const int stopDetailsActionButtonTextColorDisabled = 2131034483;
            // aapt resource value: 0x7f03001d
            public const int stops_address_color = 2130903069;
            // aapt resource value: 0x7f03001e
            public const int stops_address_color_completed = 2130903070;
            // aapt resource value: 0x7f05017f
            public const int stops_receiver_name_color = 2131034495;
            // aapt resource value: 0x7f050180
            public const int stops_receiver_name_color_completed = 2131034496;
            // aapt resource value: 0x7f03001f
            public const int text_accent = 2130903071;
            // aapt resource value: 0x7f030020
            public const int text_default = 2130903072;
            // aapt resource value: 0x7f030021
            public const int text_title = 2130903073;
            // aapt resource value: 0x7f030022
            public const int textSecondaryNotActive = 2130903074;
            // aapt resource value: 0x7f030023
            public const int transparent = 2130903075;
            // aapt resource value: 0x7f030024
            public const int white = 2130903076;
            // aapt resource value: 0x7f030025
            public const int white_say = 2130903077;

            private Color()
            {
            }
        }

        public partial class Dimension
        {
            // aapt resource value: 0x7f040000
            public const int App_WhiteSpace = 2130968576;
            // aapt resource value: 0x7f040001
            public const int arrivalGroupBottomMargin = 2130968577;
            // aapt resource value: 0x7f040002
            public const int camera_library_button_size = 2130968578;
            // aapt resource value: 0x7f040003
            public const int camera_navigation_bar_margin = 2130968579;
            // aapt resource value: 0x7f040004
            public const int camera_status_bar_margin = 2130968580;
            // aapt resource value: 0x7f040005
            public const int corner_radius_big = 2130968581;
            // aapt resource value: 0x7f040006
            public const int corner_radius_medium = 2130968582;
            // aapt resource value: 0x7f040007
            public const int course_item_margin = 2130968583;
            // aapt resource value: 0x7f040008
            public const int eta_text_size_body_one_sp = 2130968584;
            // aapt resource value: 0x7f040009
            public const int eta_view_fixed_middle_sector_width = 2130968585;
            // aapt resource value: 0x7f04000a
            public const int eta_view_fixed_rear_sector_width = 2130968586;
            // aapt resource value: 0x7f04000b
            public const int eta_view_line_horizontal_margin = 2130968587;
            // aapt resource value: 0x7f04000c
            public const int ImageMedium = 2130968588;
            // aapt resource value: 0x7f04000d
            public const int ImageSmall = 2130968589;
            // aapt resource value: 0x7f04000e
            public const int maxWidthPhotoPreview = 2130968590;
            // aapt resource value: 0x7f04000f
            public const int menu_margin_top = 2130968591;
            // aapt resource value: 0x7f040010
            public const int path_stroke_gap = 2130968592;
            // aapt resource value: 0x7f040011
            public const int path_stroke_width = 2130968593;
            // aapt resource value: 0x7f040012
            public const int probe_status_padding_top = 2130968594;
            // aapt resource value: 0x7f040013
            public const int route_name_default_text_size = 2130968595;
            // aapt resource value: 0x7f040014
            public const int route_name_long_text_size = 2130968596;
            // aapt resource value: 0x7f040015
            public const int sizeXXL = 2130968597;
            // aapt resource value: 0x7f040016
            public const int spacing_16x = 2130968598;
            // aapt resource value: 0x7f040017
            public const int spacing_8x = 2130968599;
            // aapt resource value: 0x7f040018
            public const int startDestinationHeaderImageHeight = 2130968600;
            // aapt resource value: 0x7f040019
            public const int startDestinationHeaderMaxElevation = 2130968601;
            // aapt resource value: 0x7f04001a
            public const int startDestinationHeaderRefItemLayoutHeight = 2130968602;
            // aapt resource value: 0x7f04001b
            public const int startDestinationHeaderTextBottomMargin = 2130968603;
            // aapt resource value: 0x7f04001c
            public const int startDestinationHeaderTextLeftMargin = 2130968604;
            // aapt resource value: 0x7f04001d
            public const int startDestinationMaxHeaderTextBottomMargin = 2130968605;
            // aapt resource value: 0x7f04001e
            public const int startDestinationMaxHeaderTextLeftMargin = 2130968606;
            // aapt resource value: 0x7f04001f
            public const int startDestinationMenuButtonTopMargin = 2130968607;
            // aapt resource value: 0x7f040020
            public const int startDestinationRecyclerViewTopPadding = 2130968608;
            // aapt resource value: 0x7f040021
            public const int startDestinationSwipeRefreshMinTopMargin = 2130968609;
            // aapt resource value: 0x7f040022
            public const int survey_item_spacing = 2130968610;
            // aapt resource value: 0x7f040023
            public const int text_size_large_24 = 2130968611;
            // aapt resource value: 0x7f040024
            public const int text_size_medium = 2130968612;

            private Dimension()
            {
            }
        }

        public partial class Drawable
        {
            // aapt resource value: 0x7f050000
            public const int bg_action_container = 2131034112;
            // aapt resource value: 0x7f050001
            public const int bg_action_container_badged = 2131034113;
            // aapt resource value: 0x7f050002
            public const int button_blue_background = 2131034114;
            // aapt resource value: 0x7f050003
            public const int button_gray_background = 2131034115;
            // aapt resource value: 0x7f050004
            public const int flash_off = 2131034116;
            // aapt resource value: 0x7f050005
            public const int flash_on = 2131034117;
            // aapt resource value: 0x7f050006
            public const int ic_action_back = 2131034118;
            // aapt resource value: 0x7f050007
            public const int ic_action_barcode = 2131034119;
            // aapt resource value: 0x7f050008
            public const int ic_action_menu = 2131034120;
            // aapt resource value: 0x7f050009
            public const int ic_journey_36px = 2131034121;
            // aapt resource value: 0x7f05000a
            public const int ic_notification = 2131034122;
            // aapt resource value: 0x7f05000b
            public const int ic_photo = 2131034123;
            // aapt resource value: 0x7f05000c
            public const int ic_sheet_barcode = 2131034124;
            // aapt resource value: 0x7f05000d
            public const int route_icon_vehicle_car = 2131034125;
            // aapt resource value: 0x7f05000e
            public const int route_icon_vehicle_walking = 2131034126;

            private Drawable()
            {
            }
        }

        public partial class Font
        {
            // aapt resource value: 0x7f060000
            public const int inter_regular = 2131099648;
            // aapt resource value: 0x7f060001
            public const int satoshi_bold = 2131099649;
            // aapt resource value: 0x7f060002
            public const int satoshi_medium = 2131099650;

            private Font()
            {
            }
        }

        public partial class Id
        {
            // aapt resource value: 0x7f070000
            public const int ArrivalFragment = 2131165184;
            // aapt resource value: 0x7f070001
            public const int groupArrivalFragment = 2131165185;
            // aapt resource value: 0x7f070002
            public const int host_fragment = 2131165186;
            // aapt resource value: 0x7f070003
            public const int id_menu_routes_destination = 2131165187;
            // aapt resource value: 0x7f070004
            public const int nav_arrival = 2131165188;
            // aapt resource value: 0x7f070005
            public const int nav_availableRoutes = 2131165189;
            // aapt resource value: 0x7f070006
            public const int nav_camera = 2131165190;
            // aapt resource value: 0x7f070007
            public const int nav_grouped_arrival = 2131165191;
            // aapt resource value: 0x7f070008
            public const int nav_route_finish = 2131165192;
            // aapt resource value: 0x7f070009
            public const int nav_route_preparation = 2131165193;
            // aapt resource value: 0x7f07000a
            public const int nav_routeItemDetails = 2131165194;
            // aapt resource value: 0x7f07000b
            public const int nav_scanning = 2131165195;
            // aapt resource value: 0x7f07000c
            public const int nav_stops = 2131165196;
            // aapt resource value: 0x7f07000d
            public const int nav_survey = 2131165197;
            // aapt resource value: 0x7f07000e
            public const int nav_synchronization = 2131165198;
            // aapt resource value: 0x7f07000f
            public const int routeDetailsFragment = 2131165199;
            // aapt resource value: 0x7f070010
            public const int shellRoot = 2131165200;
            // aapt resource value: 0x7f070011
            public const int surveyContainer = 2131165201;

            private Id()
            {
            }
        }

        public partial class Layout
        {
            // aapt resource value: 0x7f080000
            public const int activity_login = 2131230720;
            // aapt resource value: 0x7f080001
            public const int activity_main = 2131230721;
            // aapt resource value: 0x7f080002
            public const int activity_password_reset = 2131230722;
            // aapt resource value: 0x7f080003
            public const int adapter_survey_item_photo = 2131230723;
            // aapt resource value: 0x7f080004
            public const int available_routes_layout = 2131230724;
            // aapt resource value: 0x7f080005
            public const int availableroutelistelement = 2131230725;
            // aapt resource value: 0x7f080006
            public const int card_arrival_from_group_list = 2131230726;
            // aapt resource value: 0x7f080007
            public const int card_route_going_headers = 2131230727;
            // aapt resource value: 0x7f080008
            public const int e_reservation_survey_multiple_choice_option_view = 2131230728;
            // aapt resource value: 0x7f080009
            public const int e_reservation_survey_multiple_choice_view = 2131230729;
            // aapt resource value: 0x7f08000a
            public const int eta_view = 2131230730;
            // aapt resource value: 0x7f08000b
            public const int fragment_arrival = 2131230731;
            // aapt resource value: 0x7f08000c
            public const int fragment_existing_camera = 2131230732;
            // aapt resource value: 0x7f08000d
            public const int Fragment_GroupArrival = 2131230733;
            // aapt resource value: 0x7f08000e
            public const int fragment_route_finish = 2131230734;
            // aapt resource value: 0x7f08000f
            public const int fragment_route_preparation = 2131230735;
            // aapt resource value: 0x7f080010
            public const int fragment_scanning = 2131230736;
            // aapt resource value: 0x7f080011
            public const int fragment_stops = 2131230737;
            // aapt resource value: 0x7f080012
            public const int fragment_survey = 2131230738;
            // aapt resource value: 0x7f080013
            public const int fragment_synchronisation = 2131230739;
            // aapt resource value: 0x7f080014
            public const int ManualBarcodeInputLayout = 2131230740;
            // aapt resource value: 0x7f080015
            public const int MultipleBarcodeOptionLayout = 2131230741;
            // aapt resource value: 0x7f080016
            public const int MultipleBarcodeOptionViewHolder = 2131230742;
            // aapt resource value: 0x7f080017
            public const int MultipleBarcodeViewHolder = 2131230743;
            // aapt resource value: 0x7f080018
            public const int Question_Stepper = 2131230744;
            // aapt resource value: 0x7f080019
            public const int rating_button = 2131230745;
            // aapt resource value: 0x7f08001a
            public const int rating_view = 2131230746;
            // aapt resource value: 0x7f08001b
            public const int route_item_details_layout = 2131230747;
            // aapt resource value: 0x7f08001c
            public const int RoutePlan_Pause = 2131230748;
            // aapt resource value: 0x7f08001d
            public const int stop_details_view = 2131230749;
            // aapt resource value: 0x7f08001e
            public const int StopsListItem = 2131230750;
            // aapt resource value: 0x7f08001f
            public const int survey_advanced_question_barcode_view = 2131230751;
            // aapt resource value: 0x7f080020
            public const int survey_basic_question_number_view = 2131230752;
            // aapt resource value: 0x7f080021
            public const int survey_basic_question_text_view = 2131230753;
            // aapt resource value: 0x7f080022
            public const int survey_cell_duration = 2131230754;
            // aapt resource value: 0x7f080023
            public const int survey_cell_file = 2131230755;
            // aapt resource value: 0x7f080024
            public const int survey_cell_file_result = 2131230756;
            // aapt resource value: 0x7f080025
            public const int view_available_routes_header = 2131230757;
            // aapt resource value: 0x7f080026
            public const int view_holder_survey_date_time = 2131230758;
            // aapt resource value: 0x7f080027
            public const int view_holder_survey_drawing = 2131230759;
            // aapt resource value: 0x7f080028
            public const int view_main = 2131230760;
            // aapt resource value: 0x7f080029
            public const int view_menu = 2131230761;
            // aapt resource value: 0x7f08002a
            public const int view_pause_details = 2131230762;
            // aapt resource value: 0x7f08002b
            public const int viewholder_surveyitem_boolean = 2131230763;

            private Layout()
            {
            }
        }

        public partial class Navigation
        {
            // aapt resource value: 0x7f090000
            public const int nav_graph = 2131296256;

            private Navigation()
            {
            }
        }

        public partial class Styleable
        {
            public static int[] EtaView = new int[] { 0x7f010000 };
            public const int EtaView_etaTextSize = 0;
            public static int[] RatingButton = new int[] { global::Android.Resource.Attribute.Src };
            public const int RatingButton_android_src = 0;
            public static int[] RoutePathView = new int[] { 0x7f010001 };
            public const int RoutePathView_position = 0;

            private Styleable()
            {
            }
        }
    }
}
#pragma warning restore 1591
