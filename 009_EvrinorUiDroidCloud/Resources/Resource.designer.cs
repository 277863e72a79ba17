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
