#pragma warning disable 1591

namespace Misarex.Droid {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
    public class Resource {
        
        static Resource() {
            global::Android.Runtime.ResourceIdManager.UpdateIdValues();
        }
        
        public static void UpdateIdValues() {
            global::AndroidHUD.Resource.Attribute.ahBarColor = 2130968578;
            global::AndroidHUD.Resource.Attribute.ahBarLength = 2130968579;
            global::AndroidHUD.Resource.Attribute.ahBarWidth = 2130968580;
            global::AndroidHUD.Resource.Attribute.ahCircleColor = 2130968581;
            global::AndroidHUD.Resource.Attribute.ahDelayMillis = 2130968582;
            global::AndroidHUD.Resource.Attribute.ahRadius = 2130968583;
            global::AndroidHUD.Resource.Attribute.ahRimColor = 2130968584;
            global::AndroidHUD.Resource.Attribute.ahRimWidth = 2130968585;
            global::AndroidHUD.Resource.Attribute.ahSpinSpeed = 2130968586;
            global::AndroidHUD.Resource.Attribute.ahText = 2130968587;
            global::AndroidHUD.Resource.Attribute.ahTextColor = 2130968588;
            global::AndroidHUD.Resource.Attribute.ahTextSize = 2130968589;
            global::AndroidHUD.Resource.Drawable.ic_errorstatus = 2131165315;
            global::AndroidHUD.Resource.Drawable.ic_successstatus = 2131165316;
            global::AndroidHUD.Resource.Drawable.roundedbg = 2131165363;
            global::AndroidHUD.Resource.Drawable.roundedbgdark = 2131165364;
            global::AndroidHUD.Resource.Id.loadingImage = 2131230897;
            global::AndroidHUD.Resource.Id.loadingProgressBar = 2131230898;
            global::AndroidHUD.Resource.Id.loadingProgressWheel = 2131230899;
            global::AndroidHUD.Resource.Id.textViewStatus = 2131230956;
            global::AndroidHUD.Resource.Layout.loading = 2131361845;
            global::AndroidHUD.Resource.Layout.loadingimage = 2131361846;
            global::AndroidHUD.Resource.Layout.loadingprogress = 2131361847;
            global::AndroidHUD.Resource.String.library_name = 2131492919;
            global::AndroidHUD.Resource.Styleable.ProgressWheel = global::Misarex.Droid.Resource.Styleable.ProgressWheel;
            global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarColor = 0;
            global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarLength = 1;
            global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarWidth = 2;
            global::AndroidHUD.Resource.Styleable.ProgressWheel_ahCircleColor = 3;
            global::AndroidHUD.Resource.Styleable.ProgressWheel_ahDelayMillis = 4;
            global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRadius = 5;
            global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimColor = 6;
            global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimWidth = 7;
            global::AndroidHUD.Resource.Styleable.ProgressWheel_ahSpinSpeed = 8;
            global::AndroidHUD.Resource.Styleable.ProgressWheel_ahText = 9;
            global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextColor = 10;
            global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextSize = 11;
            global::Misarex.Core.MD.Resource.String.app_name = 2131492879;
            global::Misarex.Core.MD.Resource.String.Hello = 2131492875;
            global::Misarex.Core.MD.Resource.String.hello = 2131492918;
            global::Misarex.Core.MD.Resource.String.library_name = 2131492919;
            global::ModernHttpClient.Resource.String.app_name = 2131492879;
            global::ModernHttpClient.Resource.String.hello = 2131492918;
        }
        
        public class Animation {
            
            public const int ajax_loader = 2130771968;
            public const int bienvenido_anim = 2130771969;
            public const int fadein = 2130771970;
            public const int fadeout = 2130771971;
            public const int fragment_fast_out_extra_slow_in = 2130771972;
            public const int translate_left_to_right = 2130771973;
            public const int fade_in = 2130772874;
            public const int zoombackin = 2130772875;
            public const int alpha = 2130772876;
            public const int abc_grow_fade_in_from_bottom = 2130773074;
            
            static Animation() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Animation() {
            }
        }
        
        public class Animator {
            
            public const int fragment_close_enter = 2130837504;
            public const int fragment_close_exit = 2130837505;
            public const int fragment_fade_enter = 2130837506;
            public const int fragment_fade_exit = 2130837507;
            public const int fragment_open_enter = 2130837508;
            public const int fragment_open_exit = 2130837509;
            
            static Animator() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Animator() {
            }
        }
        
        public class Array {
            
            public const int emergencias_entries = 2130903040;
            public const int emergencias_entryValues = 2130903041;
            public const int pref_tipo_aviso_entries = 2130903042;
            public const int pref_tipo_aviso_values = 2130903043;
            public const int tipos_incidencia = 2130903544;
            
            static Array() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Array() {
            }
        }
        
        public class Attribute {
            
            public const int activityAction = 2130968576;
            public const int activityName = 2130968577;
            public const int ahBarColor = 2130968578;
            public const int ahBarLength = 2130968579;
            public const int ahBarWidth = 2130968580;
            public const int ahCircleColor = 2130968581;
            public const int ahDelayMillis = 2130968582;
            public const int ahRadius = 2130968583;
            public const int ahRimColor = 2130968584;
            public const int ahRimWidth = 2130968585;
            public const int ahSpinSpeed = 2130968586;
            public const int ahText = 2130968587;
            public const int ahTextColor = 2130968588;
            public const int ahTextSize = 2130968589;
            public const int alpha = 2130968590;
            public const int alwaysExpand = 2130968591;
            public const int ambientEnabled = 2130968592;
            public const int backgroundColor = 2130968593;
            public const int buttonSize = 2130968594;
            public const int cameraBearing = 2130968595;
            public const int cameraMaxZoomPreference = 2130968596;
            public const int cameraMinZoomPreference = 2130968597;
            public const int cameraTargetLat = 2130968598;
            public const int cameraTargetLng = 2130968599;
            public const int cameraTilt = 2130968600;
            public const int cameraZoom = 2130968601;
            public const int cardBackgroundColor = 2130968602;
            public const int cardCornerRadius = 2130968603;
            public const int cardElevation = 2130968604;
            public const int cardMaxElevation = 2130968605;
            public const int cardPreventCornerOverlap = 2130968606;
            public const int cardUseCompatPadding = 2130968607;
            public const int cardViewStyle = 2130968608;
            public const int checkAll = 2130968609;
            public const int circleCrop = 2130968610;
            public const int clearTop = 2130968611;
            public const int colorScheme = 2130968612;
            public const int contentPadding = 2130968613;
            public const int contentPaddingBottom = 2130968614;
            public const int contentPaddingLeft = 2130968615;
            public const int contentPaddingRight = 2130968616;
            public const int contentPaddingTop = 2130968617;
            public const int coordinatorLayoutStyle = 2130968618;
            public const int drawerLayoutStyle = 2130968619;
            public const int elevation = 2130968620;
            public const int fastScrollEnabled = 2130968621;
            public const int fastScrollHorizontalThumbDrawable = 2130968622;
            public const int fastScrollHorizontalTrackDrawable = 2130968623;
            public const int fastScrollVerticalThumbDrawable = 2130968624;
            public const int fastScrollVerticalTrackDrawable = 2130968625;
            public const int finishPrimaryWithSecondary = 2130968626;
            public const int finishSecondaryWithPrimary = 2130968627;
            public const int font = 2130968628;
            public const int fontProviderAuthority = 2130968629;
            public const int fontProviderCerts = 2130968630;
            public const int fontProviderFetchStrategy = 2130968631;
            public const int fontProviderFetchTimeout = 2130968632;
            public const int fontProviderPackage = 2130968633;
            public const int fontProviderQuery = 2130968634;
            public const int fontProviderSystemFontFamily = 2130968635;
            public const int fontStyle = 2130968636;
            public const int fontVariationSettings = 2130968637;
            public const int fontWeight = 2130968638;
            public const int imageAspectRatio = 2130968639;
            public const int imageAspectRatioAdjust = 2130968640;
            public const int keylines = 2130968641;
            public const int latLngBoundsNorthEastLatitude = 2130968643;
            public const int latLngBoundsNorthEastLongitude = 2130968644;
            public const int latLngBoundsSouthWestLatitude = 2130968645;
            public const int latLngBoundsSouthWestLongitude = 2130968646;
            public const int layoutManager = 2130968647;
            public const int layout_anchor = 2130968648;
            public const int layout_anchorGravity = 2130968649;
            public const int layout_behavior = 2130968650;
            public const int layout_dodgeInsetEdges = 2130968651;
            public const int layout_insetEdge = 2130968652;
            public const int layout_keyline = 2130968653;
            public const int liteMode = 2130968654;
            public const int lStar = 2130968642;
            public const int mapId = 2130968655;
            public const int mapType = 2130968656;
            public const int nestedScrollViewStyle = 2130968657;
            public const int placeholderActivityName = 2130968658;
            public const int primaryActivityName = 2130968659;
            public const int queryPatterns = 2130968660;
            public const int recyclerViewStyle = 2130968661;
            public const int reverseLayout = 2130968662;
            public const int scopeUris = 2130968663;
            public const int secondaryActivityAction = 2130968664;
            public const int secondaryActivityName = 2130968665;
            public const int separator = 2130968666;
            public const int shortcutMatchRequired = 2130968667;
            public const int spanCount = 2130968668;
            public const int splitLayoutDirection = 2130968669;
            public const int splitMinSmallestWidth = 2130968670;
            public const int splitMinWidth = 2130968671;
            public const int splitRatio = 2130968672;
            public const int stackFromEnd = 2130968673;
            public const int statusBarBackground = 2130968674;
            public const int ttcIndex = 2130968675;
            public const int uiCompass = 2130968676;
            public const int uiMapToolbar = 2130968677;
            public const int uiRotateGestures = 2130968678;
            public const int uiScrollGestures = 2130968679;
            public const int uiScrollGesturesDuringRotateOrZoom = 2130968680;
            public const int uiTiltGestures = 2130968681;
            public const int uiZoomControls = 2130968682;
            public const int uiZoomGestures = 2130968683;
            public const int useViewLifecycle = 2130968684;
            public const int zOrderOnTop = 2130968685;
            
            static Attribute() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Attribute() {
            }
        }
        
        public class Color {
            
            public const int a_color_android_issue_20283 = 2131034112;
            public const int androidx_core_ripple_material_light = 2131034113;
            public const int androidx_core_secondary_text_default_material_light = 2131034114;
            public const int bglistas = 2131034138;
            public const int colorAvisosAgenda = 2131034115;
            public const int colorAvisosAsociaciones = 2131034116;
            public const int colorAvisosMisarex = 2131034117;
            public const int bg_contactos = 2131034118;
            public const int bg_contactos_asociaciones = 2131034119;
            public const int bg_contactos_bancos = 2131034120;
            public const int bg_contactos_edificios = 2131034121;
            public const int bg_contactos_electricidad = 2131034122;
            public const int bg_contactos_lugares_historicos = 2131034123;
            public const int bg_contactos_oficina_turismo = 2131034124;
            public const int bg_contactos_parques = 2131034125;
            public const int bg_contactos_poligonos = 2131034126;
            public const int bg_contactos_salud = 2131034127;
            public const int bg_contactos_seguridad = 2131034128;
            public const int bg_contactos_transporte = 2131034129;
            public const int bg_contactos_urbanizaciones = 2131034130;
            public const int colorAvisosOfertaempleo = 2131034131;
            public const int colorAvisosComerciales = 2131034132;
            public const int bg_incidencias = 2131034133;
            public const int bg_mascotas = 2131034134;
            public const int colorAvisosNoticias = 2131034135;
            public const int bg_rutas = 2131034136;
            public const int colorAvisosAlquiler = 2131034137;
            public const int black = 2131034139;
            public const int blue = 2131034140;
            public const int bluetext = 2131034141;
            public const int bordelistas = 2131034142;
            public const int browser_actions_bg_grey = 2131034143;
            public const int browser_actions_divider_color = 2131034144;
            public const int browser_actions_text_color = 2131034145;
            public const int browser_actions_title_color = 2131034146;
            public const int btncabnormal = 2131034147;
            public const int call_notification_answer_color = 2131034148;
            public const int call_notification_decline_color = 2131034149;
            public const int cardview_dark_background = 2131034150;
            public const int cardview_light_background = 2131034151;
            public const int cardview_shadow_end_color = 2131034152;
            public const int cardview_shadow_start_color = 2131034153;
            public const int cerrada = 2131034154;
            public const int circulo = 2131034155;
            public const int common_google_signin_btn_text_dark = 2131034156;
            public const int common_google_signin_btn_text_dark_default = 2131034157;
            public const int common_google_signin_btn_text_dark_disabled = 2131034158;
            public const int common_google_signin_btn_text_dark_focused = 2131034159;
            public const int common_google_signin_btn_text_dark_pressed = 2131034160;
            public const int common_google_signin_btn_text_light = 2131034161;
            public const int common_google_signin_btn_text_light_default = 2131034162;
            public const int common_google_signin_btn_text_light_disabled = 2131034163;
            public const int common_google_signin_btn_text_light_focused = 2131034164;
            public const int common_google_signin_btn_text_light_pressed = 2131034165;
            public const int common_google_signin_btn_tint = 2131034166;
            public const int custom_theme_color = 2131034167;
            public const int custom_theme_color2 = 2131034168;
            public const int dark = 2131034169;
            public const int darkorrange = 2131034170;
            public const int divider = 2131034171;
            public const int en_curso = 2131034172;
            public const int fc_fechor = 2131034173;
            public const int fc_texto = 2131034174;
            public const int fc_tit1 = 2131034175;
            public const int fc_tit2 = 2131034176;
            public const int gray = 2131034177;
            public const int grey = 2131034178;
            public const int headerbg = 2131034179;
            public const int headerfc = 2131034180;
            public const int holo_blue_dark = 2131034181;
            public const int holo_blue_light = 2131034182;
            public const int icongrey = 2131034183;
            public const int infotext_fc = 2131034184;
            public const int infotitle_fc = 2131034185;
            public const int journal_entry_listitem_text_color = 2131034186;
            public const int lightgray = 2131034187;
            public const int lightgray02 = 2131034188;
            public const int lightgreen = 2131034189;
            public const int lightgrey = 2131034190;
            public const int listhighlight = 2131034191;
            public const int listseparator = 2131034192;
            public const int mainbg = 2131034193;
            public const int mainbg_alt = 2131034194;
            public const int maincolor1 = 2131034195;
            public const int mainmenu_bg_normal = 2131034196;
            public const int mainmenu_bg_pressed = 2131034197;
            public const int mainmenu_fc = 2131034198;
            public const int navy = 2131034199;
            public const int note_text_disabled = 2131034200;
            public const int notification_action_color_filter = 2131034201;
            public const int notification_icon_bg_color = 2131034202;
            public const int notification_material_background_media_default_color = 2131034203;
            public const int nuevo = 2131034204;
            public const int orrange = 2131034205;
            public const int primary_text_default_material_dark = 2131034206;
            public const int ptrsharp_sb_gradient_end = 2131034207;
            public const int ptrsharp_sb_gradient_start = 2131034208;
            public const int ptrsharp_sb_header_text = 2131034209;
            public const int ptrsharp_sb_header_text_shadow = 2131034210;
            public const int reaction_color_selected = 2131034211;
            public const int recibida = 2131034212;
            public const int secondary_text_default_material_dark = 2131034213;
            public const int sepdetail = 2131034214;
            public const int sky = 2131034215;
            public const int sky_blue = 2131034216;
            public const int static_text_color = 2131034217;
            public const int symptom_color_selected = 2131034218;
            public const int transparent = 2131034219;
            public const int white = 2131034220;
            public const int winbg = 2131034221;
            public const int colorReutilizacion = 2131034222;
            public const int colorRecursos = 2131034223;
            public const int colorImagenesTemporales = 2131034224;
            public const int colorMainAzulClaro = 2131035725;
            public const int colorMainAzulOscuro = 2131035726;
            public const int default_misarexBlue = 2131034725;
            
            static Color() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Color() {
            }
        }
        
        public class Dimension {
            
            public const int browser_actions_context_menu_max_width = 2131099648;
            public const int browser_actions_context_menu_min_padding = 2131099649;
            public const int cardview_compat_inset_shadow = 2131099650;
            public const int cardview_default_elevation = 2131099651;
            public const int cardview_default_radius = 2131099652;
            public const int compat_button_inset_horizontal_material = 2131099653;
            public const int compat_button_inset_vertical_material = 2131099654;
            public const int compat_button_padding_horizontal_material = 2131099655;
            public const int compat_button_padding_vertical_material = 2131099656;
            public const int compat_control_corner_material = 2131099657;
            public const int compat_notification_large_icon_max_height = 2131099658;
            public const int compat_notification_large_icon_max_width = 2131099659;
            public const int def_drawer_elevation = 2131099660;
            public const int fastscroll_default_thickness = 2131099661;
            public const int fastscroll_margin = 2131099662;
            public const int fastscroll_minimum_range = 2131099663;
            public const int item_touch_helper_max_drag_scroll_per_frame = 2131099664;
            public const int item_touch_helper_swipe_escape_max_velocity = 2131099665;
            public const int item_touch_helper_swipe_escape_velocity = 2131099666;
            public const int notification_action_icon_size = 2131099667;
            public const int notification_action_text_size = 2131099668;
            public const int notification_big_circle_margin = 2131099669;
            public const int notification_content_margin_start = 2131099670;
            public const int notification_large_icon_height = 2131099671;
            public const int notification_large_icon_width = 2131099672;
            public const int notification_main_column_padding_top = 2131099673;
            public const int notification_media_narrow_margin = 2131099674;
            public const int notification_right_icon_size = 2131099675;
            public const int notification_right_side_padding_top = 2131099676;
            public const int notification_small_icon_background_padding = 2131099677;
            public const int notification_small_icon_size_as_large = 2131099678;
            public const int notification_subtext_size = 2131099679;
            public const int notification_top_pad = 2131099680;
            public const int notification_top_pad_large_text = 2131099681;
            
            static Dimension() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Dimension() {
            }
        }
        
        public class Drawable {
            
            public const int a_img_android_issue_20283 = 2131165184;
            public const int abc_vector_test = 2131165185;
            public const int ajax_loader_000 = 2131165186;
            public const int ajax_loader_001 = 2131165187;
            public const int ajax_loader_002 = 2131165188;
            public const int ajax_loader_003 = 2131165189;
            public const int ajax_loader_004 = 2131165190;
            public const int ajax_loader_005 = 2131165191;
            public const int ajax_loader_006 = 2131165192;
            public const int ajax_loader_007 = 2131165193;
            public const int ajax_loader_008 = 2131165194;
            public const int ajax_loader_009 = 2131165195;
            public const int ajax_loader_010 = 2131165196;
            public const int ajax_loader_011 = 2131165197;
            public const int Incid_estado_cerr = 2131165198;
            public const int badge_circle = 2131165199;
            public const int Incid_estado_ecurso = 2131165200;
            public const int badge_nuevo = 2131165201;
            public const int Incid_estado_recib = 2131165202;
            public const int bg_logotipo = 2131165203;
            public const int bombilla = 2131165204;
            public const int bullet = 2131165205;
            public const int bullet_down = 2131165206;
            public const int bullet_down_white = 2131165207;
            public const int bullet_gray = 2131165208;
            public const int bullet_left = 2131165209;
            public const int button_bg_gray = 2131165210;
            public const int button_bg_gray_rounded = 2131165211;
            public const int button_bg_gray_rounded_selected = 2131165212;
            public const int camera = 2131165213;
            public const int cat_agenda = 2131165214;
            public const int cat_agenda_asociaciones = 2131165215;
            public const int asociaciones = 2131165216;
            public const int cat_agenda_ayto = 2131165217;
            public const int ayuntamiento = 2131165218;
            public const int cat_agenda_comercios = 2131165219;
            public const int comercio = 2131165220;
            public const int cat_agenda_cultura = 2131165221;
            public const int cultura = 2131165222;
            public const int cat_agenda_deportes = 2131165223;
            public const int deporte = 2131165224;
            public const int cat_agenda_fiestas = 2131165225;
            public const int fiestas = 2131165226;
            public const int cat_agenda_tributos = 2131165227;
            public const int recaudacion = 2131165228;
            public const int cat_asociaciones = 2131165229;
            public const int cat_asociaciones2 = 2131165230;
            public const int cat_asociaciones_sel = 2131165231;
            public const int cat_asociaciones_unsel = 2131165232;
            public const int cat_bando_defuncion = 2131165233;
            public const int icon_corazon = 2131165234;
            public const int cat_bando_farmacias = 2131165235;
            public const int header_farmacias = 2131165236;
            public const int cat_bando_general = 2131165237;
            public const int icon_avion = 2131165238;
            public const int cat_bando_policia = 2131165239;
            public const int icon_sh = 2131165240;
            public const int cat_misarex = 2131165241;
            public const int cat_comercios = 2131165242;
            public const int cat_comercios2 = 2131165243;
            public const int cat_comercios_sel = 2131165244;
            public const int cat_comercios_unsel = 2131165245;
            public const int cat_contactos = 2131165246;
            public const int cat_contactos_asociaciones1 = 2131165247;
            public const int cat_contactos_asociaciones2 = 2131165248;
            public const int cat_contactos_bancos1 = 2131165249;
            public const int cat_contactos_bancos2 = 2131165250;
            public const int cat_contactos_edificios1 = 2131165251;
            public const int cat_contactos_edificios2 = 2131165252;
            public const int cat_contactos_electricidad1 = 2131165253;
            public const int cat_contactos_electricidad2 = 2131165254;
            public const int cat_contactos_lugares_historicos1 = 2131165255;
            public const int cat_contactos_lugares_historicos2 = 2131165256;
            public const int cat_contactos_oficina_turismo1 = 2131165257;
            public const int cat_contactos_oficina_turismo2 = 2131165258;
            public const int cat_contactos_parques1 = 2131165259;
            public const int cat_contactos_parques2 = 2131165260;
            public const int cat_contactos_playas_y_piscinas1 = 2131165261;
            public const int cat_contactos_playas_y_piscinas2 = 2131165262;
            public const int cat_contactos_poligonos1 = 2131165263;
            public const int cat_contactos_poligonos2 = 2131165264;
            public const int cat_contactos_salud1 = 2131165265;
            public const int cat_contactos_salud2 = 2131165266;
            public const int cat_contactos_seguridad1 = 2131165267;
            public const int cat_contactos_seguridad2 = 2131165268;
            public const int cat_contactos_transporte1 = 2131165269;
            public const int cat_contactos_transporte2 = 2131165270;
            public const int cat_contactos_urbanizaciones1 = 2131165271;
            public const int cat_contactos_urbanizaciones2 = 2131165272;
            public const int cat_empleo = 2131165273;
            public const int cat_empleo2 = 2131165274;
            public const int cat_guia_comercial = 2131165275;
            public const int cat_incidencias = 2131165276;
            public const int cat_incidencias2 = 2131165277;
            public const int cat_mascotas = 2131165278;
            public const int cat_mascotas2 = 2131165279;
            public const int cat_noticias = 2131165280;
            public const int cat_noticias2 = 2131165281;
            public const int cat_rutas = 2131165282;
            public const int cat_rutas2 = 2131165283;
            public const int cat_vivienda = 2131165284;
            public const int cat_vivienda2 = 2131165285;
            public const int common_full_open_on_phone = 2131165286;
            public const int common_google_signin_btn_icon_dark = 2131165287;
            public const int common_google_signin_btn_icon_dark_focused = 2131165288;
            public const int common_google_signin_btn_icon_dark_normal = 2131165289;
            public const int common_google_signin_btn_icon_dark_normal_background = 2131165290;
            public const int common_google_signin_btn_icon_disabled = 2131165291;
            public const int common_google_signin_btn_icon_light = 2131165292;
            public const int common_google_signin_btn_icon_light_focused = 2131165293;
            public const int common_google_signin_btn_icon_light_normal = 2131165294;
            public const int common_google_signin_btn_icon_light_normal_background = 2131165295;
            public const int common_google_signin_btn_text_dark = 2131165296;
            public const int common_google_signin_btn_text_dark_focused = 2131165297;
            public const int common_google_signin_btn_text_dark_normal = 2131165298;
            public const int common_google_signin_btn_text_dark_normal_background = 2131165299;
            public const int common_google_signin_btn_text_disabled = 2131165300;
            public const int common_google_signin_btn_text_light = 2131165301;
            public const int common_google_signin_btn_text_light_focused = 2131165302;
            public const int common_google_signin_btn_text_light_normal = 2131165303;
            public const int common_google_signin_btn_text_light_normal_background = 2131165304;
            public const int emergencias = 2131165305;
            public const int divider = 2131166484;
            public const int bell_active = 2131166485;
            public const int bell_inactive = 2131166486;
            public const int icon_star_orange = 2131166487;
            public const int icon_star_white = 2131166488;
            public const int d_evento_overlay = 2131166489;
            public const int bell_white = 2131166490;
            public const int bell = 2131166491;
            public const int bookmark = 2131166492;
            public const int bookmark_bw = 2131166493;
            public const int campana_info_activada = 2131166494;
            public const int campana_info_desactivada = 2131166495;
            public const int estrella_accion_activa = 2131166496;
            public const int estrella_accion = 2131166497;
            public const int abc_ic_star_black_36dp = 2131166498;
            public const int ic_action_bell_filled = 2131166499;
            public const int ic_action_bell = 2131166500;
            public const int ic_action_fav_filled = 2131166501;
            public const int ic_action_fav_empty = 2131166502;
            public const int google_maps = 2131165306;
            public const int googleg_disabled_color_18 = 2131165307;
            public const int googleg_standard_color_18 = 2131165308;
            public const int ic_call_answer = 2131165309;
            public const int ic_call_answer_low = 2131165310;
            public const int ic_call_answer_video = 2131165311;
            public const int ic_call_answer_video_low = 2131165312;
            public const int ic_call_decline = 2131165313;
            public const int ic_call_decline_low = 2131165314;
            public const int ic_errorstatus = 2131165315;
            public const int ic_successstatus = 2131165316;
            public const int ico_alarma = 2131165317;
            public const int ico_compartir = 2131165318;
            public const int ico_config_header = 2131165319;
            public const int ico_editar = 2131165320;
            public const int ico_email = 2131165321;
            public const int ico_emergencias_header = 2131165322;
            public const int ico_facebook = 2131165323;
            public const int ico_favoritos = 2131165324;
            public const int ico_favoritos_header = 2131165325;
            public const int ico_favoritos_hi = 2131165326;
            public const int ico_gplus = 2131165327;
            public const int ico_map = 2131165328;
            public const int ico_subscribe = 2131165329;
            public const int ico_subscribe_hi = 2131165330;
            public const int ico_telefono = 2131165331;
            public const int ico_twitter = 2131165332;
            public const int ico_web = 2131165333;
            public const int ico_whatsapp = 2131165334;
            public const int icon = 2131165335;
            public const int icono_email = 2131165336;
            public const int icono_lupa_buscar = 2131165337;
            public const int icono_pass = 2131165338;
            public const int icono_phone = 2131165339;
            public const int icono_user = 2131165340;
            public const int icoright = 2131165341;
            public const int icoright_lightgray = 2131165342;
            public const int inicio = 2131165343;
            public const int list_selector = 2131165344;
            public const int mainmenu_bg = 2131165345;
            public const int notification_action_background = 2131165346;
            public const int notification_bg = 2131165347;
            public const int notification_bg_low = 2131165348;
            public const int notification_bg_low_normal = 2131165349;
            public const int notification_bg_low_pressed = 2131165350;
            public const int notification_bg_normal = 2131165351;
            public const int notification_bg_normal_pressed = 2131165352;
            public const int notification_icon_background = 2131165353;
            public const int notification_template_icon_bg = 2131165354;
            public const int notification_template_icon_low_bg = 2131165355;
            public const int notification_tile_bg = 2131165356;
            public const int notify_panel_notification_icon_bg = 2131165357;
            public const int pastilla_info_vivienda_rounded = 2131165358;
            public const int portada = 2131165359;
            public const int progress_medium_holo = 2131165360;
            public const int ptrsharp_serious_business_gradient = 2131165361;
            public const int rounded_shape = 2131165362;
            public const int roundedbg = 2131165363;
            public const int roundedbgdark = 2131165364;
            public const int semitransparent_white = 2131165365;
            public const int serious_business_arrow = 2131165366;
            public const int serious_business_arrow2 = 2131165367;
            public const int settings = 2131165368;
            public const int spinner_20_inner_holo = 2131165369;
            public const int spinner_20_outer_holo = 2131165370;
            public const int splash = 2131165371;
            public const int splash_background = 2131165372;
            public const int tab_buscar = 2131165373;
            public const int tab_buscar_selected = 2131165374;
            public const int tab_buscar_unselected = 2131165375;
            public const int tab_config = 2131165376;
            public const int tab_config_selected = 2131165377;
            public const int tab_config_unselected = 2131165378;
            public const int tab_inicio = 2131165379;
            public const int tab_inicio_selected = 2131165380;
            public const int tab_inicio_unselected = 2131165381;
            public const int z_img_android_issue_20283 = 2131165382;
            public const int ajax_loader = 2131165383;
            public const int IcoEventAyuntamiento = 2131165384;
            public const int IcoEventRecaudacion = 2131165385;
            public const int IcoEventAsociacion = 2131165386;
            public const int IcoEventFiestas = 2131165387;
            public const int IcoEventCultura = 2131165388;
            public const int IcoEventDeportes = 2131165389;
            public const int IcoBandoAyuntamiento = 2131165390;
            public const int IcoBandoPoliciaLocal = 2131165391;
            public const int IcoBandoDefuncion = 2131165392;
            public const int IcoBandoOferta = 2131165393;
            public const int IcoBandoFarmacias = 2131165394;
            public const int IcoAsociaciones = 2131165395;
            public const int IcoComercios = 2131165396;
            public const int IcoEmpleo = 2131165397;
            public const int IcoTracks = 2131165398;
            public const int IcoVivienda = 2131165399;
            public const int ic_star_on = 2131165400;
            public const int ic_star_off = 2131165401;
            public const int ic_star_on_comercio = 2131165402;
            public const int ic_star_off_comercio = 2131165403;
            public const int agenda_guardado = 2131166284;
            public const int agenda_no_guardado = 2131166285;
            public const int detalle_add_fav = 2131166286;
            public const int detalle_fav = 2131166287;
            public const int Star = 2131166288;
            public const int Star_None = 2131166289;
            public const int add_favoritos = 2131166290;
            public const int add_favoritos2 = 2131166291;
            public const int header_asociaciones = 2131166292;
            public const int header_comercios = 2131166293;
            public const int button_favorito = 2131166684;
            public const int button_favorito_active = 2131166685;
            public const int star = 2131166686;
            public const int star_f = 2131166687;
            public const int fav_on = 2131166688;
            public const int fav_off = 2131166689;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public class Id {
            
            public const int IcoRight = 2131230720;
            public const int Imagen = 2131230721;
            public const int ivItemInicio = 2131230722;
            public const int InfoTextView = 2131230723;
            public const int MenuListView = 2131230724;
            public const int TipoIncidencia = 2131230725;
            public const int tvUnreadCount = 2131230726;
            public const int tvItemTitulo = 2131230727;
            public const int accessibility_action_clickable_span = 2131230728;
            public const int accessibility_custom_action_0 = 2131230729;
            public const int accessibility_custom_action_1 = 2131230730;
            public const int accessibility_custom_action_10 = 2131230731;
            public const int accessibility_custom_action_11 = 2131230732;
            public const int accessibility_custom_action_12 = 2131230733;
            public const int accessibility_custom_action_13 = 2131230734;
            public const int accessibility_custom_action_14 = 2131230735;
            public const int accessibility_custom_action_15 = 2131230736;
            public const int accessibility_custom_action_16 = 2131230737;
            public const int accessibility_custom_action_17 = 2131230738;
            public const int accessibility_custom_action_18 = 2131230739;
            public const int accessibility_custom_action_19 = 2131230740;
            public const int accessibility_custom_action_2 = 2131230741;
            public const int accessibility_custom_action_20 = 2131230742;
            public const int accessibility_custom_action_21 = 2131230743;
            public const int accessibility_custom_action_22 = 2131230744;
            public const int accessibility_custom_action_23 = 2131230745;
            public const int accessibility_custom_action_24 = 2131230746;
            public const int accessibility_custom_action_25 = 2131230747;
            public const int accessibility_custom_action_26 = 2131230748;
            public const int accessibility_custom_action_27 = 2131230749;
            public const int accessibility_custom_action_28 = 2131230750;
            public const int accessibility_custom_action_29 = 2131230751;
            public const int accessibility_custom_action_3 = 2131230752;
            public const int accessibility_custom_action_30 = 2131230753;
            public const int accessibility_custom_action_31 = 2131230754;
            public const int accessibility_custom_action_4 = 2131230755;
            public const int accessibility_custom_action_5 = 2131230756;
            public const int accessibility_custom_action_6 = 2131230757;
            public const int accessibility_custom_action_7 = 2131230758;
            public const int accessibility_custom_action_8 = 2131230759;
            public const int accessibility_custom_action_9 = 2131230760;
            public const int action0 = 2131230761;
            public const int action_container = 2131230762;
            public const int action_divider = 2131230763;
            public const int action_image = 2131230764;
            public const int action_text = 2131230765;
            public const int actions = 2131230766;
            public const int adjust_height = 2131230767;
            public const int adjust_width = 2131230768;
            public const int imgAnimSplash = 2131230769;
            public const int all = 2131230770;
            public const int androidx_window_activity_scope = 2131230771;
            public const int @async = 2131230772;
            public const int auto = 2131230773;
            public const int blocking = 2131230774;
            public const int botones = 2131230775;
            public const int bottom = 2131230776;
            public const int webView = 2131230777;
            public const int browser_actions_header_text = 2131230778;
            public const int browser_actions_menu_item_icon = 2131230779;
            public const int browser_actions_menu_item_text = 2131230780;
            public const int browser_actions_menu_items = 2131230781;
            public const int browser_actions_menu_view = 2131230782;
            public const int btnAlarma = 2131230783;
            public const int btnAtras = 2131230784;
            public const int btnComoLlegar = 2131230785;
            public const int btnCompartir = 2131230786;
            public const int btnConfig = 2131230787;
            public const int btnConfigSeparator = 2131230788;
            public const int btnDificultad = 2131230789;
            public const int btnEditar = 2131230790;
            public const int btnEmail = 2131230791;
            public const int btnEmergencias = 2131230792;
            public const int btnEquipoGob = 2131230793;
            public const int btnFavoritosFoot = 2131230794;
            public const int btnFavoritosHdr = 2131230795;
            public const int btnMunicipio = 2131230796;
            public const int btnSave = 2131230797;
            public const int btnSuscribirse = 2131230798;
            public const int btnTelefono = 2131230799;
            public const int btnTipo = 2131230800;
            public const int btnWeb = 2131230801;
            public const int btnWhatsapp = 2131230802;
            public const int bulletDown = 2131230803;
            public const int bulletDown2 = 2131230804;
            public const int cancel_action = 2131230805;
            public const int center = 2131230806;
            public const int center_horizontal = 2131230807;
            public const int center_vertical = 2131230808;
            public const int chkLopd = 2131230809;
            public const int chkTos = 2131230810;
            public const int chronometer = 2131230811;
            public const int clip_horizontal = 2131230812;
            public const int clip_vertical = 2131230813;
            public const int cmdAceptar = 2131230814;
            public const int cmdAdd = 2131230815;
            public const int cmdAyuda = 2131230816;
            public const int buscar_postal_submit = 2131230817;
            public const int bt_cerrar = 2131230818;
            public const int cmdConectar = 2131230819;
            public const int cmdEnviar = 2131230820;
            public const int cmdGeoloc = 2131230821;
            public const int cmdGuardar = 2131230822;
            public const int butLista = 2131230823;
            public const int IncidentBtnRegistro = 2131230824;
            public const int IncidentBtnListado = 2131230825;
            public const int bt_visualizar = 2131230826;
            public const int IncidencmakePhotoId = 2131230827;
            public const int imgBotCamara = 2131230828;
            public const int cmdPermisos = 2131230829;
            public const int cmdRecuperarPass = 2131230830;
            public const int cmdWeb = 2131230831;
            public const int contactos_info_list = 2131230832;
            public const int contentFrameLayout1 = 2131230833;
            public const int dark = 2131230834;
            public const int dialog_button = 2131230835;
            public const int emergencias = 2131230836;
            public const int empleo_info_list = 2131230837;
            public const int end = 2131230838;
            public const int end_padder = 2131230839;
            public const int fecha = 2131230840;
            public const int fill = 2131230841;
            public const int fill_horizontal = 2131230842;
            public const int fill_vertical = 2131230843;
            public const int flAjaxLoader = 2131230844;
            public const int footer = 2131230845;
            public const int forever = 2131230846;
            public const int fragment_container_view_tag = 2131230847;
            public const int gallery = 2131230848;
            public const int ghost_view = 2131230849;
            public const int ghost_view_holder = 2131230850;
            public const int IncidenciaGeolocMapFragment = 2131230851;
            public const int grid_view = 2131230852;
            public const int header = 2131230853;
            public const int home_root = 2131230854;
            public const int hybrid = 2131230855;
            public const int icon = 2131230856;
            public const int icon_group = 2131230857;
            public const int icon_only = 2131230858;
            public const int icono = 2131230859;
            public const int imagen = 2131230860;
            public const int imgBienvenido = 2131230861;
            public const int imgView = 2131230862;
            public const int imgViewUnica = 2131230863;
            public const int incidencia_rellenar = 2131230864;
            public const int incidencias = 2131230865;
            public const int incidencias_registro = 2131230866;
            public const int info = 2131230867;
            public const int italic = 2131230868;
            public const int item_touch_helper_previous_elevation = 2131230869;
            public const int layout1 = 2131230870;
            public const int layoutInforme = 2131230871;
            public const int lblLocalizacion = 2131230872;
            public const int left = 2131230873;
            public const int light = 2131230874;
            public const int line1 = 2131230875;
            public const int line3 = 2131230876;
            public const int linearLayout1 = 2131230877;
            public const int linearLayout2 = 2131230878;
            public const int linearLayout3 = 2131230879;
            public const int lista = 2131230880;
            public const int llDificultad = 2131230881;
            public const int llDireccion = 2131230882;
            public const int fvdistanciaCentro = 2131230883;
            public const int llEmail = 2131230884;
            public const int llFecha = 2131230885;
            public const int llFechaFin = 2131230886;
            public const int llHeader = 2131230887;
            public const int hm_aseos = 2131230888;
            public const int hm_dormitorios = 2131230889;
            public const int hm_habitaciones = 2131230890;
            public const int llPrecio = 2131230891;
            public const int hm_metros = 2131230892;
            public const int llTelefono = 2131230893;
            public const int layoutNotif = 2131230894;
            public const int btnBack = 2131232132;
            public const int labelDescripcion = 2131232133;
            public const int textView2 = 2131232134;
            public const int imagen_fiesta = 2131232135;
            public const int separator_contact = 2131232136;
            public const int wrap_telefono = 2131232137;
            public const int txtInfoTelefono = 2131232138;
            public const int txtDialog1 = 2131232139;
            public const int wrap_email = 2131232140;
            public const int txtInfoEMail = 2131232141;
            public const int txtDialog2 = 2131232142;
            public const int wrap_web = 2131232143;
            public const int txtInfoWeb = 2131232144;
            public const int txtDialog3 = 2131232145;
            public const int wrap_direccion = 2131232146;
            public const int txtInfoDireccion = 2131232147;
            public const int txtDialog4 = 2131232148;
            public const int detailImage = 2131232149;
            public const int scrollImages = 2131232150;
            public const int galleryImages = 2131232151;
            public const int txtDetailTipo = 2131232152;
            public const int LayoutBarMenu = 2131232153;
            public const int LayoutCabeceraTitulo = 2131232154;
            public const int btnCategoria = 2131232155;
            public const int ImagenListaCategorias = 2131232156;
            public const int Seccion = 2131232157;
            public const int Titulo = 2131232158;
            public const int Fecha = 2131232159;
            public const int Hora = 2131232160;
            public const int Texto = 2131232161;
            public const int layoutRangoFechas = 2131232162;
            public const int Fin = 2131232163;
            public const int txtCuerpo = 2131232164;
            public const int imgCuerpo = 2131232165;
            public const int btnCompartirFoot = 2131232166;
            public const int btnCalendarioFoot = 2131232167;
            public const int linearGaleria = 2131232168;
            public const int lbl_titHeaderEventos = 2131232169;
            public const int lbl_titulo = 2131232170;
            public const int lbl_info = 2131232171;
            public const int divider = 2131232172;
            public const int LayoutTelefono = 2131232173;
            public const int lbl_campo_telefono = 2131232174;
            public const int lbl_campo_telefonoTit = 2131232175;
            public const int LayoutCampoEmail = 2131232176;
            public const int lbl_campo_email = 2131232177;
            public const int lbl_campo_emailTit = 2131232178;
            public const int LayoutCampoPagWeb = 2131232179;
            public const int lbl_campo_pagwb = 2131232180;
            public const int lbl_campo_pagwbTit = 2131232181;
            public const int LayoutCampoDireccion = 2131232182;
            public const int lbl_campo_direccion = 2131232183;
            public const int lbl_campo_direccionTit = 2131232184;
            public const int Cabecera = 2131232185;
            public const int Footer = 2131232186;
            public const int txtCategoria = 2131232187;
            public const int imgMini = 2131232188;
            public const int txtNombreMini = 2131232189;
            public const int txtTituloMini = 2131232190;
            public const int TTFecha = 2131232191;
            public const int TTFechaIni = 2131232192;
            public const int lFini = 2131232193;
            public const int txtFechaIni = 2131232194;
            public const int imgGrande = 2131232195;
            public const int btnWebFoot = 2131232196;
            public const int btnSuscribirseFoot = 2131232197;
            public const int btnCalendarFoot = 2131232198;
            public const int _headerBarColor = 2131232199;
            public const int _pieColor = 2131232200;
            public const int btCabecera = 2131232201;
            public const int ivItemLarge = 2131232202;
            public const int hScrollView = 2131232203;
            public const int tvTituloDetalle = 2131232204;
            public const int tvTexto = 2131232205;
            public const int _contactoTELEFONO = 2131232206;
            public const int tvTELEFONO = 2131232207;
            public const int tvTELEFONOTag = 2131232208;
            public const int _contactoEMAIL = 2131232209;
            public const int tvEMAIL = 2131232210;
            public const int tvEMAILTag = 2131232211;
            public const int _contactoWEB = 2131232212;
            public const int tvWEB = 2131232213;
            public const int tvWEBTag = 2131232214;
            public const int _contactoDIRECCION = 2131232215;
            public const int tvDIRECCION = 2131232216;
            public const int tvDIRECCIONTag = 2131232217;
            public const int buttonMail = 2131232218;
            public const int buttonView = 2131232219;
            public const int buttonWeb = 2131232220;
            public const int buttonPhone = 2131232221;
            public const int buttonInstagram = 2131232222;
            public const int llTipo = 2131230895;
            public const int llWeb = 2131230896;
            public const int loadingImage = 2131230897;
            public const int loadingProgressBar = 2131230898;
            public const int loadingProgressWheel = 2131230899;
            public const int locale = 2131230900;
            public const int logotipo = 2131230901;
            public const int ltr = 2131230902;
            public const int lyBienvenido = 2131230903;
            public const int lyLogotipo = 2131230904;
            public const int mascotas = 2131230905;
            public const int mascotas_rellenar = 2131230906;
            public const int media_actions = 2131230907;
            public const int media_controller_compat_view_tag = 2131230908;
            public const int myContainer = 2131230909;
            public const int none = 2131230910;
            public const int normal = 2131230911;
            public const int notificaciones_screen = 2131230912;
            public const int notification_background = 2131230913;
            public const int notification_main_column = 2131230914;
            public const int notification_main_column_container = 2131230915;
            public const int parent_matrix = 2131230916;
            public const int portada = 2131230917;
            public const int report_drawn = 2131230918;
            public const int right = 2131230919;
            public const int right_icon = 2131230920;
            public const int right_side = 2131230921;
            public const int rtl = 2131230922;
            public const int rutas_info_list = 2131230923;
            public const int satellite = 2131230924;
            public const int save_non_transition_alpha = 2131230925;
            public const int save_overlay_view = 2131230926;
            public const int scrollLayout = 2131230927;
            public const int separator1 = 2131230928;
            public const int special_effects_controller_view_tag = 2131230929;
            public const int splashImg = 2131230930;
            public const int standard = 2131230931;
            public const int start = 2131230932;
            public const int status_bar_latest_event_content = 2131230933;
            public const int swipeRefreshLayout = 2131230934;
            public const int tag_accessibility_actions = 2131230935;
            public const int tag_accessibility_clickable_spans = 2131230936;
            public const int tag_accessibility_heading = 2131230937;
            public const int tag_accessibility_pane_title = 2131230938;
            public const int tag_on_apply_window_listener = 2131230939;
            public const int tag_on_receive_content_listener = 2131230940;
            public const int tag_on_receive_content_mime_types = 2131230941;
            public const int tag_screen_reader_focusable = 2131230942;
            public const int tag_state_description = 2131230943;
            public const int tag_transition_group = 2131230944;
            public const int tag_unhandled_key_event_manager = 2131230945;
            public const int tag_unhandled_key_listeners = 2131230946;
            public const int tag_window_insets_animation_callback = 2131230947;
            public const int terrain = 2131230948;
            public const int text = 2131230949;
            public const int text2 = 2131230950;
            public const int textDesc = 2131230951;
            public const int lnkPrivacy = 2131230952;
            public const int lnkTos = 2131230953;
            public const int textView1 = 2131230954;
            public const int textView5 = 2131230955;
            public const int textViewStatus = 2131230956;
            public const int time = 2131230957;
            public const int titHeaderEventos = 2131230958;
            public const int title = 2131230959;
            public const int top = 2131230960;
            public const int transition_current_scene = 2131230961;
            public const int transition_layout_save = 2131230962;
            public const int transition_position = 2131230963;
            public const int transition_scene_layoutid_cache = 2131230964;
            public const int transition_transform = 2131230965;
            public const int txtAddress = 2131230966;
            public const int txtAnunciate = 2131230967;
            public const int txtAseos = 2131230968;
            public const int tv_txt = 2131230969;
            public const int buscar_muni_code = 2131230970;
            public const int txtComentarios = 2131230971;
            public const int txtDia = 2131230972;
            public const int txtDiaFin = 2131230973;
            public const int txtDificultad = 2131230974;
            public const int txtTipDificultad = 2131230975;
            public const int txtDireccion = 2131230976;
            public const int txtDireccionTitulo = 2131230977;
            public const int distanciaCentro = 2131230978;
            public const int txtdistanciaCentro = 2131230979;
            public const int txtEmail = 2131230980;
            public const int txtEmailTitulo = 2131230981;
            public const int txtEstado = 2131230982;
            public const int txtFecha = 2131230983;
            public const int tvFecha = 2131230984;
            public const int tvFechaFin = 2131230985;
            public const int txtFechaTitulo = 2131230986;
            public const int txtHabitaciones = 2131230987;
            public const int txtInfo = 2131230988;
            public const int txtInforme = 2131230989;
            public const int txtIntro = 2131230990;
            public const int splashMensaje = 2131230991;
            public const int txtMetros = 2131230992;
            public const int txtMunicipio = 2131230993;
            public const int txtNombre = 2131230994;
            public const int txtNuevo = 2131230995;
            public const int labelaseos = 2131230996;
            public const int txtaseos = 2131230997;
            public const int labeldormitorios = 2131230998;
            public const int txtdormitorios = 2131230999;
            public const int labelhabitaciones = 2131231000;
            public const int txthabitaciones = 2131231001;
            public const int txtBateria = 2131231002;
            public const int txtPassword = 2131231003;
            public const int precio_restaurante = 2131231004;
            public const int txtPrecioTitulo = 2131231005;
            public const int labelsuperficie = 2131231006;
            public const int txtsuperficie = 2131231007;
            public const int txtTelefono = 2131231008;
            public const int txtTelefonoTitulo = 2131231009;
            public const int txtTexto = 2131231010;
            public const int txtTextoBuscar = 2131231011;
            public const int txtTipo = 2131231012;
            public const int tv_cabecera_bando = 2131231013;
            public const int txtTipoDificultad = 2131231014;
            public const int txtTitulo = 2131231015;
            public const int tv_titulo1 = 2131231016;
            public const int tv_mensaje_subtit = 2131231017;
            public const int txtWeb = 2131231018;
            public const int txtWebTitulo = 2131231019;
            public const int view_tree_lifecycle_owner = 2131231020;
            public const int view_tree_on_back_pressed_dispatcher_owner = 2131231021;
            public const int view_tree_saved_state_registry_owner = 2131231022;
            public const int view_tree_view_model_store_owner = 2131231023;
            public const int visible_removing_fragment_view_tag = 2131231024;
            public const int vivienda_info_list = 2131231025;
            public const int wide = 2131231026;
            public const int splashimage = 2131231027;
            public const int txtTitle = 2131231028;
            public const int txtRespuesta = 2131231029;
            public const int btnCancelar = 2131231030;
            public const int btnOk = 2131231031;
            public const int events_texto_info_evento = 2131231032;
            public const int events_item_tipo = 2131231033;
            public const int events_item_titulo = 2131231034;
            public const int events_image_evento = 2131231035;
            public const int events_item_tiene_nuevo = 2131231036;
            public const int contact_item_image = 2131231037;
            public const int contact_item_nombre = 2131231038;
            public const int contact_item_telefono = 2131231039;
            public const int info_btn_suscribir = 2131231040;
            public const int info_empllanc_titulo = 2131231041;
            public const int info_empllanc_tipo = 2131231042;
            public const int info_ruta_dificultad = 2131231043;
            public const int info_vivienda_m2 = 2131231044;
            public const int info_vivienda_baños = 2131231045;
            public const int info_vivienda_habitaciones = 2131231046;
            public const int info_vivienda_precio = 2131231047;
            public const int vivienda_direccion = 2131231048;
            public const int bkCategoria = 2131231932;
            public const int tvTitulo = 2131231933;
            public const int tvSubtitulo = 2131231935;
            public const int labelFecha = 2131231936;
            public const int labelFechaFin = 2131231937;
            public const int btnCalendario = 2131231939;
            public const int preview = 2131231940;
            public const int txtTitular = 2131231941;
            public const int textNoti = 2131231942;
            public const int txtPubli = 2131231943;
            public const int btnShare = 2131231944;
            public const int btnFav = 2131231945;
            public const int ll_head = 2131231946;
            public const int ll_menu = 2131231947;
            public const int bt_backhome = 2131231948;
            public const int iv_play_bando = 2131231949;
            public const int tv_date = 2131231950;
            public const int tv_bt_tipo = 2131231951;
            public const int tv_mensaje_texto = 2131231952;
            public const int iv_mensaje_img = 2131231953;
            public const int ib_share = 2131231954;
            public const int ib_addfavorites = 2131231955;
            public const int header2 = 2131232332;
            public const int imageDetalle = 2131232334;
            public const int imagen_scroll = 2131232335;
            public const int ll_galeria = 2131232336;
            public const int labelCabeceraNombre = 2131232337;
            public const int labelCabeceraDireccion = 2131232338;
            public const int btnSendMail = 2131232340;
            public const int fvemail = 2131232341;
            public const int email_restaurante = 2131232342;
            public const int btnRuta = 2131232343;
            public const int btnCall = 2131232344;
            public const int fvtelefono = 2131232345;
            public const int telefono_restaurante = 2131232346;
            public const int btnFavoritos = 2131232347;
            public const int txtDescripcion = 2131232348;
            public const int lblCategoriaNombre = 2131232349;
            public const int lblDireccion = 2131232350;
            public const int btnMail = 2131232351;
            public const int lblNombre = 2131232352;
            public const int numTelef = 2131232353;
            public const int btnTelef = 2131232354;
            public const int imgIcono = 2131232355;
            public const int btnFavoritosFooter = 2131232356;
            public const int cabecera = 2131232357;
            public const int menuPrincipal = 2131232358;
            public const int ivImage = 2131232359;
            public const int scrCoverflow = 2131232360;
            public const int btnMiRuta = 2131232361;
            public const int llItemFondo = 2131232532;
            public const int ivItemMenu = 2131232533;
            public const int gallery1 = 2131232534;
            public const int llayContent = 2131231532;
            public const int botTitulo = 2131231533;
            public const int butFunciona = 2131231534;
            public const int tvNew = 2131231535;
            public const int incidenciasbtnVolver = 2131231536;
            public const int incidenciastopbar = 2131231537;
            public const int incidenciaFecha = 2131231538;
            public const int incidenciaTitulo = 2131231539;
            public const int incidenciaEstado = 2131231540;
            public const int IncidenciaGeolocbtnNext = 2131231541;
            public const int IncidenciaGeolocbtnVolver = 2131231542;
            public const int IncidenciaGeoloctopbar = 2131231543;
            public const int IncidenciaGeoloctxtAddress = 2131231544;
            public const int ivMainMascota = 2131231545;
            public const int listaFavorito = 2131232535;
            public const int favoritosFecha = 2131232536;
            public const int favoritosTipo = 2131232537;
            public const int favoritosDescripcion = 2131232538;
            public const int favoritosImageView = 2131232539;
            public const int tv_tit_municipio = 2131232540;
            public const int tv_cabecera_msg = 2131232541;

            static Id()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Id()
            {
            }
        }

        public class Integer
        {

            public const int cancel_button_image_alpha = 2131296256;
            public const int google_play_services_version = 2131296257;
            public const int status_bar_notification_info_maxnum = 2131296258;

            static Integer()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Integer()
            {
            }
        }

        public class Layout
        {

            public const int AgendaDetail = 2131361792;
            public const int list_item_info_agenda = 2131361793;
            public const int fragment_agenda = 2131361794;
            public const int AsociacionesEventoInfoView = 2131361795;
            public const int list_item_images_asoc_eventos_bando = 2131361796;
            public const int info_detail_header = 2131361797;
            public const int info = 2131361798;
            public const int list_item_images_asoc = 2131361799;
            public const int AsociacionesScreen = 2131361800;
            public const int AvisoDialogo = 2131361801;
            public const int MisarexInfoDetail = 2131361802;
            public const int list_item_info_misarex = 2131361803;
            public const int misarex_screen = 2131361804;
            public const int MyBrowserScreen = 2131361805;
            public const int browser_actions_context_menu_page = 2131361806;
            public const int browser_actions_context_menu_row = 2131361807;
            public const int search_header = 2131361808;
            public const int BuscarMunicipio = 2131361809;
            public const int cabecera = 2131361810;
            public const int ComerciosEventoInfoScreenLayout = 2131361811;
            public const int list_item_images_comercios_eventos_oferta = 2131361812;
            public const int comercios_info_datos = 2131361813;
            public const int comercios_info_detail = 2131361814;
            public const int list_item_images_comercios = 2131361815;
            public const int ComerciosScreen = 2131361816;
            public const int connect_with_facebook = 2131361817;
            public const int ContactosListado = 2131361818;
            public const int ContactosScreen2 = 2131361819;
            public const int list_item_images_contactos = 2131361820;
            public const int ContactosInfoDetail = 2131361821;
            public const int contactos_info_list = 2131361822;
            public const int list_item_images_contactos_2 = 2131361823;
            public const int custom_dialog = 2131361824;
            public const int emergencias_screen = 2131361825;
            public const int EmpleoInfoDetailLayout = 2131361826;
            public const int empleo_info_list = 2131361827;
            public const int list_item_images_empleo_chico = 2131361828;
            public const int ListaInfosLayout1 = 2131361829;
            public const int EquipoGobiernoScreen = 2131361830;
            public const int FavoritosScreen = 2131361831;
            public const int image_gallery = 2131361832;
            public const int image_zoom = 2131361833;
            public const int InicioListItem = 2131361834;
            public const int IncidenciaGeoloc = 2131361835;
            public const int IncidenciasListItem = 2131361836;
            public const int incidencia_rellenar = 2131361837;
            public const int IncidenciasScreen = 2131361838;
            public const int IncidenciasListado = 2131361839;
            public const int incidencias_registro = 2131361840;
            public const int info_details_screen = 2131361841;
            public const int FavoritosListItem = 2131361842;
            public const int informe = 2131361843;
            public const int inicio = 2131361844;
            public const int loading = 2131361845;
            public const int loadingimage = 2131361846;
            public const int loadingprogress = 2131361847;
            public const int LopdScreenLayout = 2131361848;
            public const int MascotasScreen = 2131361850;
            public const int MascotaRowLayout = 2131361849;
            public const int mascotas_listado = 2131361851;
            public const int mascotas_rellenar = 2131361852;
            public const int MenuGridItem = 2131361853;
            public const int NoticiasInfoDetail = 2131361854;
            public const int list_item_info_noticias = 2131361855;
            public const int NoticiasScreen = 2131361856;
            public const int NotificacionesScreenLayout = 2131361857;
            public const int notification_action = 2131361858;
            public const int notification_action_tombstone = 2131361859;
            public const int notification_media_action = 2131361860;
            public const int notification_media_cancel_action = 2131361861;
            public const int notification_template_big_media = 2131361862;
            public const int notification_template_big_media_custom = 2131361863;
            public const int notification_template_big_media_narrow = 2131361864;
            public const int notification_template_big_media_narrow_custom = 2131361865;
            public const int notification_template_custom_big = 2131361866;
            public const int notification_template_icon_group = 2131361867;
            public const int notification_template_lines_media = 2131361868;
            public const int notification_template_media = 2131361869;
            public const int notification_template_media_custom = 2131361870;
            public const int notification_template_part_chronometer = 2131361871;
            public const int notification_template_part_time = 2131361872;
            public const int NuevoMunicipio = 2131361873;
            public const int portada_municipio = 2131361874;
            public const int RutasInfoDetail = 2131361875;
            public const int rutas_info_list = 2131361876;
            public const int list_item_images_rutas = 2131361877;
            public const int RutasScreen = 2131361878;
            public const int SaludaAlcaldeScreen = 2131361879;
            public const int splashscreen = 2131361880;
            public const int text_list_item = 2131361881;
            public const int ViviendaInfoDetail = 2131361882;
            public const int vivienda_info_list = 2131361883;
            public const int list_item_images_vivienda = 2131361884;
            public const int VivienditaScreen = 2131361885;

            static Layout()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Layout()
            {
            }
        }

        public class Raw
        {

            public const int firebase_common_keep = 2131427328;
            public const int misarex = 2131427329;

            static Raw()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Raw()
            {
            }
        }
        
        public class String {
            
            public const int Aceptar = 2131492864;
            public const int addayto = 2131492877;
            public const int androidx_startup = 2131492878;
            public const int ApplicationName = 2131492865;
            public const int app_name = 2131492879;
            public const int BuscarBoton = 2131492866;
            public const int call_notification_answer_action = 2131492880;
            public const int call_notification_answer_video_action = 2131492881;
            public const int call_notification_decline_action = 2131492882;
            public const int call_notification_hang_up_action = 2131492883;
            public const int call_notification_incoming_text = 2131492884;
            public const int call_notification_ongoing_text = 2131492885;
            public const int call_notification_screening_text = 2131492886;
            public const int CodigoPostalPerteneceA = 2131492867;
            public const int common_google_play_services_enable_button = 2131492887;
            public const int common_google_play_services_enable_text = 2131492888;
            public const int common_google_play_services_enable_title = 2131492889;
            public const int common_google_play_services_install_button = 2131492890;
            public const int common_google_play_services_install_text = 2131492891;
            public const int common_google_play_services_install_title = 2131492892;
            public const int common_google_play_services_notification_channel_name = 2131492893;
            public const int common_google_play_services_notification_ticker = 2131492894;
            public const int common_google_play_services_unknown_issue = 2131492895;
            public const int common_google_play_services_unsupported_text = 2131492896;
            public const int common_google_play_services_update_button = 2131492897;
            public const int common_google_play_services_update_text = 2131492898;
            public const int common_google_play_services_update_title = 2131492899;
            public const int common_google_play_services_updating_text = 2131492900;
            public const int common_google_play_services_wear_update_text = 2131492901;
            public const int common_open_on_phone = 2131492902;
            public const int common_signin_button_text = 2131492903;
            public const int common_signin_button_text_long = 2131492904;
            public const int Actualizando = 2131492868;
            public const int copy_toast_msg = 2131492905;
            public const int default_web_client_id = 2131492906;
            public const int ErrorTitle = 2131492874;
            public const int Err_AytoNoEnSistema = 2131492869;
            public const int ErrorRefreshingData = 2131492872;
            public const int CodigoPostalIncorrecto = 2131492870;
            public const int MsgCodigoPostalExiste = 2131492871;
            public const int NoHayInternet = 2131492873;
            public const int fallback_menu_item_copy_link = 2131492907;
            public const int fallback_menu_item_open_in_browser = 2131492908;
            public const int fallback_menu_item_share_link = 2131492909;
            public const int fcm_fallback_notification_channel_label = 2131492910;
            public const int firebase_database_url = 2131492911;
            public const int gcm_defaultSenderId = 2131492912;
            public const int gcm_fallback_notification_channel_label = 2131492913;
            public const int google_api_key = 2131492914;
            public const int google_app_id = 2131492915;
            public const int google_crash_reporting_api_key = 2131492916;
            public const int google_storage_bucket = 2131492917;
            public const int hello = 2131492918;
            public const int Hello = 2131492875;
            public const int library_name = 2131492919;
            public const int MsgCargadoNuevoMunicipio = 2131492876;
            public const int option_menu_ajustes = 2131492920;
            public const int option_menu_emergencias = 2131492921;
            public const int option_menu_inicio = 2131492922;
            public const int project_id = 2131492923;
            public const int ptrsharp_pull_to_refresh = 2131492924;
            public const int ptrsharp_refreshing = 2131492925;
            public const int ptrsharp_release_to_refresh = 2131492926;
            public const int status_bar_notification_info_overflow = 2131492927;
            public const int tipo_incidencia_prompt = 2131492928;
            public const int Cancelar = 2131492929;
            public const int noconnection = 2131492930;
            public const int atentto = 2131492931;
            public const int cerrar = 2131492932;
            public const int muni_yadisponible = 2131492933;
            
            static String() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private String() {
            }
        }

        public class Style
        {

            public const int Base_CardView = 2131558400;
            public const int CardView = 2131558401;
            public const int CardView_Dark = 2131558402;
            public const int CardView_Light = 2131558403;
            public const int CustomTheme = 2131558404;
            public const int TextAppearance_Compat_Notification = 2131558405;
            public const int TextAppearance_Compat_Notification_Info = 2131558406;
            public const int TextAppearance_Compat_Notification_Info_Media = 2131558407;
            public const int TextAppearance_Compat_Notification_Line2 = 2131558408;
            public const int TextAppearance_Compat_Notification_Line2_Media = 2131558409;
            public const int TextAppearance_Compat_Notification_Media = 2131558410;
            public const int TextAppearance_Compat_Notification_Time = 2131558411;
            public const int TextAppearance_Compat_Notification_Time_Media = 2131558412;
            public const int TextAppearance_Compat_Notification_Title = 2131558413;
            public const int TextAppearance_Compat_Notification_Title_Media = 2131558414;
            public const int Theme_Splash = 2131558415;
            public const int Widget_Compat_NotificationActionContainer = 2131558416;
            public const int Widget_Compat_NotificationActionText = 2131558417;
            public const int Widget_Support_CoordinatorLayout = 2131558418;
            
            static Style() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Style() {
            }
        }

        public class Styleable
        {

            public static int[] ActivityFilter = new int[] {
                    2130968576,
                    2130968577};

            // aapt resource value: 0
            public const int ActivityFilter_activityAction = 0;

            // aapt resource value: 1
            public const int ActivityFilter_activityName = 1;

            public static int[] ActivityRule = new int[] {
                    2130968591};

            // aapt resource value: 0
            public const int ActivityRule_alwaysExpand = 0;

            public static int[] AnimatedStateListDrawableCompat = new int[] {
                    16843036,
                    16843156,
                    16843157,
                    16843158,
                    16843532,
                    16843533};

            // aapt resource value: 3
            public const int AnimatedStateListDrawableCompat_android_constantSize = 3;

            // aapt resource value: 0
            public const int AnimatedStateListDrawableCompat_android_dither = 0;

            // aapt resource value: 4
            public const int AnimatedStateListDrawableCompat_android_enterFadeDuration = 4;

            // aapt resource value: 5
            public const int AnimatedStateListDrawableCompat_android_exitFadeDuration = 5;

            // aapt resource value: 2
            public const int AnimatedStateListDrawableCompat_android_variablePadding = 2;

            // aapt resource value: 1
            public const int AnimatedStateListDrawableCompat_android_visible = 1;

            public static int[] AnimatedStateListDrawableItem = new int[] {
                    16842960,
                    16843161};

            // aapt resource value: 1
            public const int AnimatedStateListDrawableItem_android_drawable = 1;

            // aapt resource value: 0
            public const int AnimatedStateListDrawableItem_android_id = 0;

            public static int[] AnimatedStateListDrawableTransition = new int[] {
                    16843161,
                    16843849,
                    16843850,
                    16843851};

            // aapt resource value: 0
            public const int AnimatedStateListDrawableTransition_android_drawable = 0;

            // aapt resource value: 2
            public const int AnimatedStateListDrawableTransition_android_fromId = 2;

            // aapt resource value: 3
            public const int AnimatedStateListDrawableTransition_android_reversible = 3;

            // aapt resource value: 1
            public const int AnimatedStateListDrawableTransition_android_toId = 1;

            public static int[] Capability = new int[] {
                    2130968660,
                    2130968667};

            // aapt resource value: 0
            public const int Capability_queryPatterns = 0;

            // aapt resource value: 1
            public const int Capability_shortcutMatchRequired = 1;

            public static int[] CardView = new int[] {
                    16843071,
                    16843072,
                    2130968602,
                    2130968603,
                    2130968604,
                    2130968605,
                    2130968606,
                    2130968607,
                    2130968613,
                    2130968614,
                    2130968615,
                    2130968616,
                    2130968617};

            // aapt resource value: 1
            public const int CardView_android_minHeight = 1;

            // aapt resource value: 0
            public const int CardView_android_minWidth = 0;

            // aapt resource value: 2
            public const int CardView_cardBackgroundColor = 2;

            // aapt resource value: 3
            public const int CardView_cardCornerRadius = 3;

            // aapt resource value: 4
            public const int CardView_cardElevation = 4;

            // aapt resource value: 5
            public const int CardView_cardMaxElevation = 5;

            // aapt resource value: 6
            public const int CardView_cardPreventCornerOverlap = 6;

            // aapt resource value: 7
            public const int CardView_cardUseCompatPadding = 7;

            // aapt resource value: 8
            public const int CardView_contentPadding = 8;

            // aapt resource value: 9
            public const int CardView_contentPaddingBottom = 9;

            // aapt resource value: 10
            public const int CardView_contentPaddingLeft = 10;

            // aapt resource value: 11
            public const int CardView_contentPaddingRight = 11;

            // aapt resource value: 12
            public const int CardView_contentPaddingTop = 12;

            public static int[] ColorStateListItem = new int[] {
                    16843173,
                    16843551,
                    16844359,
                    2130968590,
                    2130968642};

            // aapt resource value: 3
            public const int ColorStateListItem_alpha = 3;

            // aapt resource value: 1
            public const int ColorStateListItem_android_alpha = 1;

            // aapt resource value: 0
            public const int ColorStateListItem_android_color = 0;

            // aapt resource value: 2
            public const int ColorStateListItem_android_lStar = 2;

            // aapt resource value: 4
            public const int ColorStateListItem_lStar = 4;

            public static int[] CoordinatorLayout = new int[] {
                    2130968641,
                    2130968674};

            // aapt resource value: 0
            public const int CoordinatorLayout_keylines = 0;

            public static int[] CoordinatorLayout_Layout = new int[] {
                    16842931,
                    2130968648,
                    2130968649,
                    2130968650,
                    2130968651,
                    2130968652,
                    2130968653};

            // aapt resource value: 0
            public const int CoordinatorLayout_Layout_android_layout_gravity = 0;

            // aapt resource value: 1
            public const int CoordinatorLayout_Layout_layout_anchor = 1;

            // aapt resource value: 2
            public const int CoordinatorLayout_Layout_layout_anchorGravity = 2;

            // aapt resource value: 3
            public const int CoordinatorLayout_Layout_layout_behavior = 3;

            // aapt resource value: 4
            public const int CoordinatorLayout_Layout_layout_dodgeInsetEdges = 4;

            // aapt resource value: 5
            public const int CoordinatorLayout_Layout_layout_insetEdge = 5;

            // aapt resource value: 6
            public const int CoordinatorLayout_Layout_layout_keyline = 6;

            // aapt resource value: 1
            public const int CoordinatorLayout_statusBarBackground = 1;

            public static int[] DrawerLayout = new int[] {
                    2130968620};

            // aapt resource value: 0
            public const int DrawerLayout_elevation = 0;

            public static int[] FontFamily = new int[] {
                    2130968629,
                    2130968630,
                    2130968631,
                    2130968632,
                    2130968633,
                    2130968634,
                    2130968635};

            public static int[] FontFamilyFont = new int[] {
                    16844082,
                    16844083,
                    16844095,
                    16844143,
                    16844144,
                    2130968628,
                    2130968636,
                    2130968637,
                    2130968638,
                    2130968675};

            // aapt resource value: 0
            public const int FontFamilyFont_android_font = 0;

            // aapt resource value: 2
            public const int FontFamilyFont_android_fontStyle = 2;

            // aapt resource value: 4
            public const int FontFamilyFont_android_fontVariationSettings = 4;

            // aapt resource value: 1
            public const int FontFamilyFont_android_fontWeight = 1;

            // aapt resource value: 3
            public const int FontFamilyFont_android_ttcIndex = 3;

            // aapt resource value: 5
            public const int FontFamilyFont_font = 5;

            // aapt resource value: 6
            public const int FontFamilyFont_fontStyle = 6;

            // aapt resource value: 7
            public const int FontFamilyFont_fontVariationSettings = 7;

            // aapt resource value: 8
            public const int FontFamilyFont_fontWeight = 8;

            // aapt resource value: 9
            public const int FontFamilyFont_ttcIndex = 9;

            // aapt resource value: 0
            public const int FontFamily_fontProviderAuthority = 0;

            // aapt resource value: 1
            public const int FontFamily_fontProviderCerts = 1;

            // aapt resource value: 2
            public const int FontFamily_fontProviderFetchStrategy = 2;

            // aapt resource value: 3
            public const int FontFamily_fontProviderFetchTimeout = 3;

            // aapt resource value: 4
            public const int FontFamily_fontProviderPackage = 4;

            // aapt resource value: 5
            public const int FontFamily_fontProviderQuery = 5;

            // aapt resource value: 6
            public const int FontFamily_fontProviderSystemFontFamily = 6;

            public static int[] Fragment = new int[] {
                    16842755,
                    16842960,
                    16842961};

            public static int[] FragmentContainerView = new int[] {
                    16842755,
                    16842961};

            // aapt resource value: 0
            public const int FragmentContainerView_android_name = 0;

            // aapt resource value: 1
            public const int FragmentContainerView_android_tag = 1;

            // aapt resource value: 1
            public const int Fragment_android_id = 1;

            // aapt resource value: 0
            public const int Fragment_android_name = 0;

            // aapt resource value: 2
            public const int Fragment_android_tag = 2;

            public static int[] GradientColor = new int[] {
                    16843165,
                    16843166,
                    16843169,
                    16843170,
                    16843171,
                    16843172,
                    16843265,
                    16843275,
                    16844048,
                    16844049,
                    16844050,
                    16844051};

            public static int[] GradientColorItem = new int[] {
                    16843173,
                    16844052};

            // aapt resource value: 0
            public const int GradientColorItem_android_color = 0;

            // aapt resource value: 1
            public const int GradientColorItem_android_offset = 1;

            // aapt resource value: 7
            public const int GradientColor_android_centerColor = 7;

            // aapt resource value: 3
            public const int GradientColor_android_centerX = 3;

            // aapt resource value: 4
            public const int GradientColor_android_centerY = 4;

            // aapt resource value: 1
            public const int GradientColor_android_endColor = 1;

            // aapt resource value: 10
            public const int GradientColor_android_endX = 10;

            // aapt resource value: 11
            public const int GradientColor_android_endY = 11;

            // aapt resource value: 5
            public const int GradientColor_android_gradientRadius = 5;

            // aapt resource value: 0
            public const int GradientColor_android_startColor = 0;

            // aapt resource value: 8
            public const int GradientColor_android_startX = 8;

            // aapt resource value: 9
            public const int GradientColor_android_startY = 9;

            // aapt resource value: 6
            public const int GradientColor_android_tileMode = 6;

            // aapt resource value: 2
            public const int GradientColor_android_type = 2;

            public static int[] ListPreferenceMultiSelect = new int[] {
                    2130968609,
                    2130968666};

            // aapt resource value: 0
            public const int ListPreferenceMultiSelect_checkAll = 0;

            // aapt resource value: 1
            public const int ListPreferenceMultiSelect_separator = 1;

            public static int[] LoadingImageView = new int[] {
                    2130968610,
                    2130968639,
                    2130968640};

            // aapt resource value: 0
            public const int LoadingImageView_circleCrop = 0;

            // aapt resource value: 1
            public const int LoadingImageView_imageAspectRatio = 1;

            // aapt resource value: 2
            public const int LoadingImageView_imageAspectRatioAdjust = 2;

            public static int[] MapAttrs = new int[] {
                    2130968592,
                    2130968593,
                    2130968595,
                    2130968596,
                    2130968597,
                    2130968598,
                    2130968599,
                    2130968600,
                    2130968601,
                    2130968643,
                    2130968644,
                    2130968645,
                    2130968646,
                    2130968654,
                    2130968655,
                    2130968656,
                    2130968676,
                    2130968677,
                    2130968678,
                    2130968679,
                    2130968680,
                    2130968681,
                    2130968682,
                    2130968683,
                    2130968684,
                    2130968685};

            // aapt resource value: 0
            public const int MapAttrs_ambientEnabled = 0;

            // aapt resource value: 1
            public const int MapAttrs_backgroundColor = 1;

            // aapt resource value: 2
            public const int MapAttrs_cameraBearing = 2;

            // aapt resource value: 3
            public const int MapAttrs_cameraMaxZoomPreference = 3;

            // aapt resource value: 4
            public const int MapAttrs_cameraMinZoomPreference = 4;

            // aapt resource value: 5
            public const int MapAttrs_cameraTargetLat = 5;

            // aapt resource value: 6
            public const int MapAttrs_cameraTargetLng = 6;

            // aapt resource value: 7
            public const int MapAttrs_cameraTilt = 7;

            // aapt resource value: 8
            public const int MapAttrs_cameraZoom = 8;

            // aapt resource value: 9
            public const int MapAttrs_latLngBoundsNorthEastLatitude = 9;

            // aapt resource value: 10
            public const int MapAttrs_latLngBoundsNorthEastLongitude = 10;

            // aapt resource value: 11
            public const int MapAttrs_latLngBoundsSouthWestLatitude = 11;

            // aapt resource value: 12
            public const int MapAttrs_latLngBoundsSouthWestLongitude = 12;

            // aapt resource value: 13
            public const int MapAttrs_liteMode = 13;

            // aapt resource value: 14
            public const int MapAttrs_mapId = 14;

            // aapt resource value: 15
            public const int MapAttrs_mapType = 15;

            // aapt resource value: 16
            public const int MapAttrs_uiCompass = 16;

            // aapt resource value: 17
            public const int MapAttrs_uiMapToolbar = 17;

            // aapt resource value: 18
            public const int MapAttrs_uiRotateGestures = 18;

            // aapt resource value: 19
            public const int MapAttrs_uiScrollGestures = 19;

            // aapt resource value: 20
            public const int MapAttrs_uiScrollGesturesDuringRotateOrZoom = 20;

            // aapt resource value: 21
            public const int MapAttrs_uiTiltGestures = 21;

            // aapt resource value: 22
            public const int MapAttrs_uiZoomControls = 22;

            // aapt resource value: 23
            public const int MapAttrs_uiZoomGestures = 23;

            // aapt resource value: 24
            public const int MapAttrs_useViewLifecycle = 24;

            // aapt resource value: 25
            public const int MapAttrs_zOrderOnTop = 25;

            public static int[] ProgressWheel = new int[] {
                    2130968578,
                    2130968579,
                    2130968580,
                    2130968581,
                    2130968582,
                    2130968583,
                    2130968584,
                    2130968585,
                    2130968586,
                    2130968587,
                    2130968588,
                    2130968589};

            // aapt resource value: 0
            public const int ProgressWheel_ahBarColor = 0;

            // aapt resource value: 1
            public const int ProgressWheel_ahBarLength = 1;

            // aapt resource value: 2
            public const int ProgressWheel_ahBarWidth = 2;

            // aapt resource value: 3
            public const int ProgressWheel_ahCircleColor = 3;

            // aapt resource value: 4
            public const int ProgressWheel_ahDelayMillis = 4;

            // aapt resource value: 5
            public const int ProgressWheel_ahRadius = 5;

            // aapt resource value: 6
            public const int ProgressWheel_ahRimColor = 6;

            // aapt resource value: 7
            public const int ProgressWheel_ahRimWidth = 7;

            // aapt resource value: 8
            public const int ProgressWheel_ahSpinSpeed = 8;

            // aapt resource value: 9
            public const int ProgressWheel_ahText = 9;

            // aapt resource value: 10
            public const int ProgressWheel_ahTextColor = 10;

            // aapt resource value: 11
            public const int ProgressWheel_ahTextSize = 11;

            public static int[] RecyclerView = new int[] {
                    16842948,
                    16842987,
                    16842993,
                    2130968621,
                    2130968622,
                    2130968623,
                    2130968624,
                    2130968625,
                    2130968647,
                    2130968662,
                    2130968668,
                    2130968673};

            // aapt resource value: 1
            public const int RecyclerView_android_clipToPadding = 1;

            // aapt resource value: 2
            public const int RecyclerView_android_descendantFocusability = 2;

            // aapt resource value: 0
            public const int RecyclerView_android_orientation = 0;

            // aapt resource value: 3
            public const int RecyclerView_fastScrollEnabled = 3;

            // aapt resource value: 4
            public const int RecyclerView_fastScrollHorizontalThumbDrawable = 4;

            // aapt resource value: 5
            public const int RecyclerView_fastScrollHorizontalTrackDrawable = 5;

            // aapt resource value: 6
            public const int RecyclerView_fastScrollVerticalThumbDrawable = 6;

            // aapt resource value: 7
            public const int RecyclerView_fastScrollVerticalTrackDrawable = 7;

            // aapt resource value: 8
            public const int RecyclerView_layoutManager = 8;

            // aapt resource value: 9
            public const int RecyclerView_reverseLayout = 9;

            // aapt resource value: 10
            public const int RecyclerView_spanCount = 10;

            // aapt resource value: 11
            public const int RecyclerView_stackFromEnd = 11;

            public static int[] SignInButton = new int[] {
                    2130968594,
                    2130968612,
                    2130968663};

            // aapt resource value: 0
            public const int SignInButton_buttonSize = 0;

            // aapt resource value: 1
            public const int SignInButton_colorScheme = 1;

            // aapt resource value: 2
            public const int SignInButton_scopeUris = 2;

            public static int[] SplitPairFilter = new int[] {
                    2130968659,
                    2130968664,
                    2130968665};

            // aapt resource value: 0
            public const int SplitPairFilter_primaryActivityName = 0;

            // aapt resource value: 1
            public const int SplitPairFilter_secondaryActivityAction = 1;

            // aapt resource value: 2
            public const int SplitPairFilter_secondaryActivityName = 2;

            public static int[] SplitPairRule = new int[] {
                    2130968611,
                    2130968626,
                    2130968627,
                    2130968669,
                    2130968670,
                    2130968671,
                    2130968672};

            // aapt resource value: 0
            public const int SplitPairRule_clearTop = 0;

            // aapt resource value: 1
            public const int SplitPairRule_finishPrimaryWithSecondary = 1;

            // aapt resource value: 2
            public const int SplitPairRule_finishSecondaryWithPrimary = 2;

            // aapt resource value: 3
            public const int SplitPairRule_splitLayoutDirection = 3;

            // aapt resource value: 4
            public const int SplitPairRule_splitMinSmallestWidth = 4;

            // aapt resource value: 5
            public const int SplitPairRule_splitMinWidth = 5;

            // aapt resource value: 6
            public const int SplitPairRule_splitRatio = 6;

            public static int[] SplitPlaceholderRule = new int[] {
                    2130968658,
                    2130968669,
                    2130968670,
                    2130968671,
                    2130968672};

            // aapt resource value: 0
            public const int SplitPlaceholderRule_placeholderActivityName = 0;

            // aapt resource value: 1
            public const int SplitPlaceholderRule_splitLayoutDirection = 1;

            // aapt resource value: 2
            public const int SplitPlaceholderRule_splitMinSmallestWidth = 2;

            // aapt resource value: 3
            public const int SplitPlaceholderRule_splitMinWidth = 3;

            // aapt resource value: 4
            public const int SplitPlaceholderRule_splitRatio = 4;

            public static int[] StateListDrawable = new int[] {
                    16843036,
                    16843156,
                    16843157,
                    16843158,
                    16843532,
                    16843533};

            public static int[] StateListDrawableItem = new int[] {
                    16843161};

            // aapt resource value: 0
            public const int StateListDrawableItem_android_drawable = 0;

            // aapt resource value: 3
            public const int StateListDrawable_android_constantSize = 3;

            // aapt resource value: 0
            public const int StateListDrawable_android_dither = 0;

            // aapt resource value: 4
            public const int StateListDrawable_android_enterFadeDuration = 4;

            // aapt resource value: 5
            public const int StateListDrawable_android_exitFadeDuration = 5;

            // aapt resource value: 2
            public const int StateListDrawable_android_variablePadding = 2;

            // aapt resource value: 1
            public const int StateListDrawable_android_visible = 1;
            
            static Styleable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Styleable() {
            }
        }

        public class Xml
        {

            public const int image_share_filepaths = 2131689472;
            public const int preferences = 2131689473;
            public const int provider_paths = 2131689474;

            static Xml()
            {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Xml()
            {
            }
        }

    }
}
#pragma warning restore 1591
