/*
 * Registers the game's resources by group and drives the top-level flow from a title state into a
 * home state. ResObjectSet records text data, prefabs, fonts and sounds under group names such as
 * BOOT, TITLE, HOME and BATTLE. For every language other than Japanese it picks paths with an _en
 * suffix, and the keys stay the same in both languages. BootLoad then loads only BOOT and TITLE.
 * Init sets up fading, game data, ads, social features and new-badge state, then adds title, event
 * and social child tasks to the task control. Main updates those shared systems on each call and,
 * once the title task is no longer active, starts a single HomeTask and moves to HOME, where
 * nothing further changes.
 */
namespace Valrabex
{
    /// <summary>
    /// GameManager
    /// </summary>
    public sealed class GameManager : Torrario.Common.ITorrarioTask
    {
        /// <summary>
        /// Title child task created in Init. While in TITLE, Main polls it through con.IsTaskActive
        /// and sets this field to null once it is no longer active, so after the switch to HOME it
        /// stays null.
        /// </summary>
        private Valrabex.Title.Task m_TiteTask;
        /// <summary>
        /// Event child task added to con in Init; this class keeps the reference but does not read
        /// it again after adding it.
        /// </summary>
        private Valrabex.Event.Task m_EventTask;
        /// <summary>
        /// Social child task added to con in Init; like the event task, it is not touched again by
        /// this class after being added.
        /// </summary>
        private Valrabex.Social.Task m_SocialTask;

        /// <summary>
        /// States of the top-level flow. TITLE is 0 and HOME takes the next value, 1, by default
        /// enum numbering. The only transition is TITLE to HOME, and it happens in Main.
        /// </summary>
        private enum eSEQ
        {
            TITLE   = 0,
            HOME,
        }
        /// <summary>
        /// Current state, set to TITLE at the end of Init and changed only by Main. Before Init
        /// runs it holds the default 0, which is also TITLE.
        /// </summary>
        eSEQ m_Seq;
	
        /// <summary>
        /// Does no setup: the fields get their values in Init, and until Init is called they stay
        /// at their defaults.
        /// </summary>
        public GameManager() {}

        /// <summary>
        /// Resource登録
        /// </summary>
        public static void ResObjectSet()
        {
			/* Area*/
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "areabin", "data/area");
			// ResObjectSet only registers entries and loads nothing itself; each call pairs a
			// group name with a key and a resource path. These first calls put the text data
			// tables into BOOT, with keys ending in "bin" while the paths do not, e.g. key
			// "shopbin" for path "data/shop".
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "area_conditionbin", "data/area_condition");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "shopbin", "data/shop");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "goodsbin", "data/goods");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "goods_groupbin", "data/goods_group");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "goods_listbin", "data/goods_list");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "friendbin", "data/friend");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "pareabin", "data/parea");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "event_heartmanbin", "data/event_heartman");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "event_heartman_condbin", "data/event_heartman_condition");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "event_heartman_tutobin", "data/event_heartman_tutorial");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "event_heartman_classbin", "data/event_heartman_class");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "block_arrival_countbin", "data/block_arrival_count");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "block_statusbin", "data/block_status");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "block_positionbin", "data/block_position");
			// The English text tables are registered unconditionally, unlike the prefabs further
			// down, which switch on the current language.
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "area_text_enbin", "data/area_text_en");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "event_heartman_class_text_enbin", "data/event_heartman_class_text_en");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "event_heartman_condition_text_enbin", "data/event_heartman_condition_text_en");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "event_heartman_tutorial_text_enbin", "data/event_heartman_tutorial_text_en");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "friend_text_enbin", "data/friend_text_en");
			ResourceManager.AddResObjectTextWithGroup ("BOOT", "goods_group_text_enbin", "data/goods_group_text_en");

			/* ローディング画像 */
			ResourceManager.AddResObjectWithGroup("BOOT", "square16_St", "Prefabs/common/square16_Stest");
			// These two prefabs sit in BOOT, so BootLoad loads them together with the rest of that
			// group.
			ResourceManager.AddResObjectWithGroup("BOOT", "C_100_msk", "Prefabs/common/C_100_msk");

			/*boot*/
			ResourceManager.AddResObjectWithGroup( "BOOT", "botton_sns", "Prefabs/common/botton_sns");
			// Fonts go through the font-specific registration call. The second path keeps an
			// ".asset" extension, while no other path in this method has one.
			ResourceManager.AddResObjectFontWithGroup ("BOOT", "font1", "font/nishiki-teki");
			ResourceManager.AddResObjectFontWithGroup ("BOOT", "font2", "font/nishiki-tekiTMP.asset");

            // Ten passes, i from 0 to 9, each register six digit prefabs, for 60 BOOT entries in
            // all. Keys and paths are built by plain concatenation, so i = 3 gives "number_3",
            // "number_count3", "number_ro3", "number_ap3", "number_coin3" and "number_ub3".
            for (int i = 0; i < 10; i++)
            {
                ResourceManager.AddResObjectWithGroup("BOOT", "number_" + i,        "Prefabs/battle/num/number_" + i);
                // Only the first key has an underscore before the digit. The count, ro, ap, coin
                // and ub keys append the digit directly, and lookups must use exactly that form.
                ResourceManager.AddResObjectWithGroup("BOOT", "number_count" + i,   "Prefabs/battle/num/number_count" + i);
                ResourceManager.AddResObjectWithGroup("BOOT", "number_ro" + i,      "Prefabs/battle/num/number_ro" + i);
                // The first three kinds come from Prefabs/battle/num, while ap, coin and ub come
                // from Prefabs/num.
                ResourceManager.AddResObjectWithGroup("BOOT", "number_ap" + i,      "Prefabs/num/number_ap" + i);
                ResourceManager.AddResObjectWithGroup("BOOT", "number_coin" + i,    "Prefabs/num/number_coin" + i);
                ResourceManager.AddResObjectWithGroup("BOOT", "number_ub" + i,      "Prefabs/num/number_ub" + i);
            }

			/*共通*/
			ResourceManager.AddResObjectWithGroup( "BOOT2", "mov_panel", "Prefabs/common/mov_panel");
			// BOOT2 holds common UI prefabs, and BootLoad does not load this group.
			ResourceManager.AddResObjectWithGroup( "BOOT2", "botton_sns2", "Prefabs/common/botton_sns2");
			ResourceManager.AddResObjectWithGroup( "BOOT2", "ex_mark", "Prefabs/common/ex_mark");
			ResourceManager.AddResObjectWithGroup( "BOOT2", "finger", "Prefabs/common/finger");
			ResourceManager.AddResObjectWithGroup( "BOOT2", "botton_yes", "Prefabs/common/botton_yes");
			ResourceManager.AddResObjectWithGroup( "BOOT2", "botton_no", "Prefabs/common/botton_no");

            // Keys here differ from the prefab names, e.g. "inputC" maps to Prefabs/StartCircle,
            // so an entry is identified by its key, not its file name.
            ResourceManager.AddResObjectWithGroup("BOOT2", "inputC",    "Prefabs/StartCircle");
            ResourceManager.AddResObjectWithGroup("BOOT2", "lineG",     "Prefabs/lineguid");
            ResourceManager.AddResObjectWithGroup("BOOT2", "square16",  "Prefabs/common/square16");

			/*album*/
			ResourceManager.AddResObjectWithGroup("BOOT2", "botton_close",   "Prefabs/album/botton_close");

			/*shop*/
			ResourceManager.AddResObjectWithGroup("BOOT2", "shopbg",   "Prefabs/shop/shopbg");
			ResourceManager.AddResObjectWithGroup("BOOT2", "shop_panel",   "Prefabs/shop/shop_panel");

			/*sserch*/
			ResourceManager.AddResObjectWithGroup("BOOT2", "stg0c", "Prefabs/battle/BattleStageColl");

			// "tmes000" has one path for every language; the other tmes keys below depend on the
			// language.
			ResourceManager.AddResObjectWithGroup("BOOT2", "tmes000", "Prefabs/battle/tansaku_coin");
			// CheckCurrentLanguage(JA) == false selects the _en prefabs for any language that is
			// not Japanese, so English covers all other languages. Both branches register the same
			// five keys, so each key refers to the matching prefab in either language.
			if( Torrario.Common.TorrarioSystem.CheckCurrentLanguage( Torrario.Common.TorrarioSystem.eLANGUAGE.JA ) == false )
			{//en
				ResourceManager.AddResObjectWithGroup("BOOT2", "tmes001", "Prefabs/battle/tansaku_ap_en");
				ResourceManager.AddResObjectWithGroup("BOOT2", "tmes010",  "Prefabs/battle/tansaku_m1_en");
				ResourceManager.AddResObjectWithGroup("BOOT2", "tmes011",  "Prefabs/battle/tansaku_m2_en");
				ResourceManager.AddResObjectWithGroup("BOOT2", "tmes012",  "Prefabs/battle/tansaku_m3_en");
				ResourceManager.AddResObjectWithGroup("BOOT2", "tmes013",  "Prefabs/battle/tansaku_m4_en");
			}
			else
			{//ja
				// The Japanese paths are the English ones without the _en suffix, e.g. tansaku_m1
				// against tansaku_m1_en.
				ResourceManager.AddResObjectWithGroup("BOOT2", "tmes001", "Prefabs/battle/tansaku_ap");
				ResourceManager.AddResObjectWithGroup("BOOT2", "tmes010",  "Prefabs/battle/tansaku_m1");
				ResourceManager.AddResObjectWithGroup("BOOT2", "tmes011",  "Prefabs/battle/tansaku_m2");
				ResourceManager.AddResObjectWithGroup("BOOT2", "tmes012",  "Prefabs/battle/tansaku_m3");
				ResourceManager.AddResObjectWithGroup("BOOT2", "tmes013",  "Prefabs/battle/tansaku_m4");
			}

			/*battle*/
			ResourceManager.AddResObjectWithGroup("BOOT2", "result_ratA",  "Prefabs/battle/result/result_ratA");
			// The four result prefabs, A to D, are separate keys in BOOT2 rather than being placed
			// with the other result prefabs in BATTLE.
			ResourceManager.AddResObjectWithGroup("BOOT2", "result_ratB",  "Prefabs/battle/result/result_ratB");
			ResourceManager.AddResObjectWithGroup("BOOT2", "result_ratC",  "Prefabs/battle/result/result_ratC");
			ResourceManager.AddResObjectWithGroup("BOOT2", "result_ratD",  "Prefabs/battle/result/result_ratD");

            // "home_bg" is in BOOT2, while the TITLE group below registers "t_bg" from
            // Prefabs/title/home_bg. That is a different folder with the same file name.
            ResourceManager.AddResObjectWithGroup("BOOT2", "home_bg", "Prefabs/home/home_bg");

			/*AudioBoot*/
			ResourceManager.AddResObjectAudioWithGroup("BOOTSD", "tw078", "sound/tw078" );
			// Sounds use the audio registration call and sit in their own groups: BOOTSD here and
			// BATTLESD later. BootLoad loads neither.
			ResourceManager.AddResObjectAudioWithGroup("BOOTSD", "button55", "sound/button55" );
			ResourceManager.AddResObjectAudioWithGroup("BOOTSD", "esc01", "sound/esc01" );

			/*共通*/
			ResourceManager.AddResObjectAudioWithGroup("BOOTSD", "button12", "sound/button12" );
			ResourceManager.AddResObjectAudioWithGroup("BOOTSD", "button56", "sound/button56" );
			ResourceManager.AddResObjectAudioWithGroup("BOOTSD", "button83", "sound/button83" );
			ResourceManager.AddResObjectAudioWithGroup("BOOTSD", "button82", "sound/button82" );

			ResourceManager.AddResObjectAudioWithGroup("BOOTSD", "soundlogo37", "sound/soundlogo37" );


			/*TITLE*/
			ResourceManager.AddResObjectWithGroup( "TITLE", "t_bg", "Prefabs/title/home_bg");
			// TITLE is one of the two groups BootLoad loads, so these entries are loaded at boot
			// together with BOOT.
			ResourceManager.AddResObjectWithGroup( "TITLE", "title_bg", "Prefabs/title/title_bg");
			ResourceManager.AddResObjectWithGroup( "TITLE", "Loading", "Prefabs/title/Loading");

			// "T00_logo" is the only TITLE prefab that depends on the language. The key stays the
			// same while the path gains _en for non-Japanese languages.
			if( Torrario.Common.TorrarioSystem.CheckCurrentLanguage( Torrario.Common.TorrarioSystem.eLANGUAGE.JA ) == false )
			{//en
				ResourceManager.AddResObjectWithGroup( "TITLE", "T00_logo", "Prefabs/title/T00_logo_en");
			}
			else
			{//ja
				ResourceManager.AddResObjectWithGroup( "TITLE", "T00_logo", "Prefabs/title/T00_logo");
			}
			ResourceManager.AddResObjectWithGroup( "TITLE", "game_start", "Prefabs/title/game_start");

			// This sound is registered in TITLE rather than an SD group, so loading TITLE covers
			// it along with the title prefabs.
			ResourceManager.AddResObjectAudioWithGroup("TITLE", "button26", "sound/button26" );

			/*HOME*/
			ResourceManager.AddResObjectWithGroup("HOME", "home_city", "Prefabs/home/home_city");
			// HOME keys are often shorter than their prefab names, e.g. "bt_tansaku" maps to
			// Prefabs/home/botton_tansaku.
			ResourceManager.AddResObjectWithGroup("HOME", "bt_tansaku", "Prefabs/home/botton_tansaku");
			ResourceManager.AddResObjectWithGroup("HOME", "bt_back", "Prefabs/home/botton_back");
			ResourceManager.AddResObjectWithGroup("HOME", "bt_shop", "Prefabs/home/botton_shop");
			ResourceManager.AddResObjectWithGroup("HOME", "serchQ", "Prefabs/home/SerchQuad");
			ResourceManager.AddResObjectWithGroup("HOME", "tansakuWindow", "Prefabs/home/tansaku_window");
			ResourceManager.AddResObjectWithGroup("HOME", "flickobj", "Prefabs/home/MapFlickObject");

			// Three gauge keys map to gage_koudou, gage_koudou2 and gage_koudou3. The three chance
			// gauges after them come from the serch subfolder.
			ResourceManager.AddResObjectWithGroup("HOME", "home_gage", "Prefabs/home/gage_koudou");
			ResourceManager.AddResObjectWithGroup("HOME", "home_gageB", "Prefabs/home/gage_koudou2");
			ResourceManager.AddResObjectWithGroup("HOME", "home_gageM", "Prefabs/home/gage_koudou3");
			ResourceManager.AddResObjectWithGroup("HOME", "gage_chance1", "Prefabs/home/serch/gage_chance1");
			ResourceManager.AddResObjectWithGroup("HOME", "gage_chance2", "Prefabs/home/serch/gage_chance2");
			ResourceManager.AddResObjectWithGroup("HOME", "gage_chance3", "Prefabs/home/serch/gage_chance3");

			ResourceManager.AddResObjectWithGroup("HOME", "txt_coin", "Prefabs/home/home_coin");
			ResourceManager.AddResObjectWithGroup("HOME", "bt_ap_recover", "Prefabs/home/botton_apfull");
			ResourceManager.AddResObjectWithGroup("HOME", "bt_co_recover", "Prefabs/home/botton_c100000");
			ResourceManager.AddResObjectWithGroup("HOME", "maskbg", "Prefabs/home/mask_bg");

			ResourceManager.AddResObjectWithGroup("HOME", "botton_change_0",  "Prefabs/home/botton_change_0");
			ResourceManager.AddResObjectWithGroup("HOME", "botton_change_1",  "Prefabs/home/botton_change_1");

			// Eleven HOME keys switch language together, and each appears once in each branch with
			// the same name. A key added to only one branch would be registered in that language
			// alone.
			if( Torrario.Common.TorrarioSystem.CheckCurrentLanguage( Torrario.Common.TorrarioSystem.eLANGUAGE.JA ) == false )
			{//en
				ResourceManager.AddResObjectWithGroup("HOME", "areaguid", "Prefabs/home/area_guide_en");
				ResourceManager.AddResObjectWithGroup("HOME", "bt_album", "Prefabs/home/botton_album_en");
				ResourceManager.AddResObjectWithGroup("HOME", "bt_menu", "Prefabs/home/botton_menu_en");
				ResourceManager.AddResObjectWithGroup("HOME", "bt_point", "Prefabs/home/botton_point_en");
				ResourceManager.AddResObjectWithGroup("HOME", "newarea", "Prefabs/home/status/newarea_en");
				ResourceManager.AddResObjectWithGroup("HOME", "newfriend", "Prefabs/home/status/newfriend_en");
				ResourceManager.AddResObjectWithGroup("HOME", "errorTXT_ap", "Prefabs/home/status/errorTXT_ap_en");
				ResourceManager.AddResObjectWithGroup("HOME", "errorTXT_coin", "Prefabs/home/status/errorTXT_coin_en");
				ResourceManager.AddResObjectWithGroup("HOME", "botton_mov", "Prefabs/home/botton_mov_en");
				ResourceManager.AddResObjectWithGroup("HOME", "botton_mov2", "Prefabs/home/botton_mov2_en");
				ResourceManager.AddResObjectWithGroup("HOME", "mov_panel_text", "Prefabs/home/mov_panel_text_en");
			}
			else
			{//ja
				ResourceManager.AddResObjectWithGroup("HOME", "areaguid", "Prefabs/home/area_guide");
				ResourceManager.AddResObjectWithGroup("HOME", "bt_album", "Prefabs/home/botton_album");
				ResourceManager.AddResObjectWithGroup("HOME", "bt_menu", "Prefabs/home/botton_menu");
				ResourceManager.AddResObjectWithGroup("HOME", "bt_point", "Prefabs/home/botton_point");
				ResourceManager.AddResObjectWithGroup("HOME", "newarea", "Prefabs/home/status/newarea");
				ResourceManager.AddResObjectWithGroup("HOME", "newfriend", "Prefabs/home/status/newfriend");
				ResourceManager.AddResObjectWithGroup("HOME", "errorTXT_ap", "Prefabs/home/status/errorTXT_ap");
				ResourceManager.AddResObjectWithGroup("HOME", "errorTXT_coin", "Prefabs/home/status/errorTXT_coin");
				ResourceManager.AddResObjectWithGroup("HOME", "botton_mov", "Prefabs/home/botton_mov");
				ResourceManager.AddResObjectWithGroup("HOME", "botton_mov2", "Prefabs/home/botton_mov2");
				ResourceManager.AddResObjectWithGroup("HOME", "mov_panel_text", "Prefabs/home/mov_panel_text");
			}

			// Thirteen area plates, i from 0 to 12. The names are formatted with i+1, so numbering
			// runs from 01 to 13.
			for( int i = 0; i < 13; i++ )
			{
				// The {0:00} format pads to two digits: i = 0 gives "area_panel01" and i = 9 gives
				// "area_panel10". This string is always the key, whatever the language.
				string s = string.Format( "area_panel{0:00}", i+1 );

				// t starts equal to the key, so for Japanese the path uses the same name, e.g.
				// "Prefabs/home/area_plate/area_panel01".
				string t = s;
				// The language check is repeated on every pass rather than done once before the
				// loop.
				if( Torrario.Common.TorrarioSystem.CheckCurrentLanguage( Torrario.Common.TorrarioSystem.eLANGUAGE.JA ) == false )
				{//en
					// For a non-Japanese language only the path changes: with i = 0 the key stays
					// "area_panel01" while the path becomes
					// "Prefabs/home/area_plate/area_panel01_en".
					t = string.Format( "area_panel{0:00}_en", i+1 );
				}

				ResourceManager.AddResObjectWithGroup("HOME", s, "Prefabs/home/area_plate/" + t);
			}

			/*event*/
			ResourceManager.AddResObjectWithGroup("EVENT", "event_panel", "Prefabs/event/event_panel");
			// EVENT entries are shared across languages except the name prefab registered just
			// below.
			ResourceManager.AddResObjectWithGroup("EVENT", "fukidasi_EV", "Prefabs/event/fukidasi_EV");
			ResourceManager.AddResObjectWithGroup("EVENT", "textwait", "Prefabs/event/textwait");
			ResourceManager.AddResObjectWithGroup("EVENT", "C_100_ev", "Prefabs/event/C_100_ev");

			if( Torrario.Common.TorrarioSystem.CheckCurrentLanguage( Torrario.Common.TorrarioSystem.eLANGUAGE.JA ) == false )
			{//en
				ResourceManager.AddResObjectWithGroup("EVENT", "C_100_EV_name", "Prefabs/event/C_100_EV_name_en");
			}
			else
			{//ja
				ResourceManager.AddResObjectWithGroup("EVENT", "C_100_EV_name", "Prefabs/event/C_100_EV_name");
			}

			/*SERCH*/
			ResourceManager.AddResObjectWithGroup("SERCH", "tansaku_window_sheet", "Prefabs/home/tansaku_window_sheet");

			// Three SERCH keys switch language. Five sounds are then added to the same group with
			// the audio call, so SERCH mixes prefabs and sounds.
			if( Torrario.Common.TorrarioSystem.CheckCurrentLanguage( Torrario.Common.TorrarioSystem.eLANGUAGE.JA ) == false )
			{//en
				ResourceManager.AddResObjectWithGroup("SERCH", "bt_tansaku2", "Prefabs/home/botton_tansaku2_en");
				ResourceManager.AddResObjectWithGroup("SERCH", "tansaku_useAP", "Prefabs/home/serch/tansaku_useAP_en");
				ResourceManager.AddResObjectWithGroup("SERCH", "tansaku_ap20", "Prefabs/home/serch/tansaku_ap20_en");
			}
			else
			{//ja
				ResourceManager.AddResObjectWithGroup("SERCH", "bt_tansaku2", "Prefabs/home/botton_tansaku2");
				ResourceManager.AddResObjectWithGroup("SERCH", "tansaku_useAP", "Prefabs/home/serch/tansaku_useAP");
				ResourceManager.AddResObjectWithGroup("SERCH", "tansaku_ap20", "Prefabs/home/serch/tansaku_ap20");
			}

			ResourceManager.AddResObjectAudioWithGroup( "SERCH", "butotn6", "sound/butotn6" );
			ResourceManager.AddResObjectAudioWithGroup( "SERCH", "mystery4", "sound/mystery4" );
			ResourceManager.AddResObjectAudioWithGroup( "SERCH", "one15", "sound/one15" );
			ResourceManager.AddResObjectAudioWithGroup( "SERCH", "one01", "sound/one01" );
			ResourceManager.AddResObjectAudioWithGroup( "SERCH", "syutudai", "sound/syutudai" );

			/*battle*/
			ResourceManager.AddResObjectWithGroup("BATTLE", "Utama01", "Prefabs/battle/utama/Utama01");
			// BATTLE key and path names often differ, e.g. "gage2" maps to gage_yujou2 and "bt2"
			// to battle_title2.
			ResourceManager.AddResObjectWithGroup("BATTLE", "UtamaG01", "Prefabs/battle/utama/UtamaG01");

			ResourceManager.AddResObjectWithGroup("BATTLE", "gage2", "Prefabs/battle/gage_yujou2");
			ResourceManager.AddResObjectWithGroup("BATTLE", "gage3", "Prefabs/battle/gage_yujou3");
			ResourceManager.AddResObjectWithGroup("BATTLE", "gage_HP", "Prefabs/battle/gage_HP");
			ResourceManager.AddResObjectWithGroup("BATTLE", "gage_HP2", "Prefabs/battle/gage_HP2");
			ResourceManager.AddResObjectWithGroup("BATTLE", "gage_HP3", "Prefabs/battle/gage_HP3");

			ResourceManager.AddResObjectWithGroup("BATTLE", "bt2", "Prefabs/battle/battle_title2");
			ResourceManager.AddResObjectWithGroup("BATTLE", "bt3", "Prefabs/battle/battle_title3");

			// The L and R keys are crossed relative to the file numbers: "fukidashiL" maps to
			// fukidasi_CV_2 and "fukidashiR" to fukidasi_CV_1.
			ResourceManager.AddResObjectWithGroup("BATTLE", "fukidashi", "Prefabs/battle/CV_fukidasi");
			ResourceManager.AddResObjectWithGroup("BATTLE", "fukidashiL", "Prefabs/battle/fukidasi_CV_2");
			ResourceManager.AddResObjectWithGroup("BATTLE", "fukidashiR", "Prefabs/battle/fukidasi_CV_1");

			ResourceManager.AddResObjectWithGroup("BATTLE", "lineguid_b", "Prefabs/battle/lineguid_b");

			// Two keys point at coin prefabs in different folders: "coin01_0" comes from the
			// result folder and "b_coin01_0" from the stage obj folder below.
			ResourceManager.AddResObjectWithGroup("BATTLE", "coin01_0", "Prefabs/battle/result/coin01_0");
			ResourceManager.AddResObjectWithGroup("BATTLE", "UtamaG03", "Prefabs/battle/utama/UtamaG03");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Utama_Pup", "Prefabs/battle/Utama_Pup");

			// These stage objects all come from Prefabs/battle/stage/obj, whereas the three Bobj
			// keys after them come directly from Prefabs/battle.
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_wall1", "Prefabs/battle/stage/obj/Bobj_wall1");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_wall2", "Prefabs/battle/stage/obj/Bobj_wall2");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_wall_forceL", "Prefabs/battle/stage/obj/Bobj_wall_forceL");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_wall3_A", "Prefabs/battle/stage/obj/Bobj_wall3_A");
			ResourceManager.AddResObjectWithGroup("BATTLE", "b_coin01_0", "Prefabs/battle/stage/obj/coin01_0");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_wall42", "Prefabs/battle/stage/obj/Bobj_wall42");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_frict", "Prefabs/battle/stage/obj/Bobj_frict");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_wall_forceL", "Prefabs/battle/stage/obj/Bobj_wall_forceL");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_wall_forceR", "Prefabs/battle/stage/obj/Bobj_wall_forceR");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_wall_slideL", "Prefabs/battle/stage/obj/Bobj_wall_slideL");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_wall_slideR", "Prefabs/battle/stage/obj/Bobj_wall_slideR");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_wall3_A2", "Prefabs/battle/stage/obj/Bobj_wall3_A2");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_wall3_B2", "Prefabs/battle/stage/obj/Bobj_wall3_B2");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_wall7", "Prefabs/battle/stage/obj/Bobj_wall7");

			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_drk", "Prefabs/battle/Bobj_drk");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_drk2", "Prefabs/battle/Bobj_drk2");
			ResourceManager.AddResObjectWithGroup("BATTLE", "Bobj_hp", "Prefabs/battle/Bobj_hp");

			ResourceManager.AddResObjectWithGroup("BATTLE", "effect_attack", "Prefabs/battle/effect_attack");
			ResourceManager.AddResObjectWithGroup("BATTLE", "effect_attack2", "Prefabs/battle/effect_attack2");
			ResourceManager.AddResObjectWithGroup("BATTLE", "effect_Particle_UP", "Prefabs/battle/effect_Particle_UP");
			ResourceManager.AddResObjectWithGroup("BATTLE", "effect_UP", "Prefabs/battle/effect_UP");

			// Eleven BATTLE keys switch language. The Japanese "res" path is result/result while
			// the English one is result/result_bg_en, so here the two paths differ by more than
			// the suffix.
			if( Torrario.Common.TorrarioSystem.CheckCurrentLanguage( Torrario.Common.TorrarioSystem.eLANGUAGE.JA ) == false )
			{//en
				ResourceManager.AddResObjectWithGroup("BATTLE", "gage", "Prefabs/battle/gage_en");
				ResourceManager.AddResObjectWithGroup("BATTLE", "bt1", "Prefabs/battle/battle_title1_en");
				ResourceManager.AddResObjectWithGroup("BATTLE", "miss", "Prefabs/battle/miss_en");
				ResourceManager.AddResObjectWithGroup("BATTLE", "tamaST", "Prefabs/battle/Utama_ST_en");
				ResourceManager.AddResObjectWithGroup("BATTLE", "recovery", "Prefabs/battle/recovery_en");
				ResourceManager.AddResObjectWithGroup("BATTLE", "res", "Prefabs/battle/result/result_bg_en");
				ResourceManager.AddResObjectWithGroup("BATTLE", "res_l", "Prefabs/battle/result/battleEND_lose_en");
				ResourceManager.AddResObjectWithGroup("BATTLE", "res_w", "Prefabs/battle/result/battleEND_win_en");
				ResourceManager.AddResObjectWithGroup("BATTLE", "shotcount", "Prefabs/battle/shotcount_en");
				ResourceManager.AddResObjectWithGroup("BATTLE", "result_lose", "Prefabs/battle/result/result_lose_en");
				ResourceManager.AddResObjectWithGroup("BATTLE", "result_win", "Prefabs/battle/result/result_win_en");
			}
			else
			{//ja
				ResourceManager.AddResObjectWithGroup("BATTLE", "gage", "Prefabs/battle/gage");
				ResourceManager.AddResObjectWithGroup("BATTLE", "bt1", "Prefabs/battle/battle_title1");
				ResourceManager.AddResObjectWithGroup("BATTLE", "miss", "Prefabs/battle/miss");
				ResourceManager.AddResObjectWithGroup("BATTLE", "tamaST", "Prefabs/battle/Utama_ST");
				ResourceManager.AddResObjectWithGroup("BATTLE", "recovery", "Prefabs/battle/recovery");
				ResourceManager.AddResObjectWithGroup("BATTLE", "res", "Prefabs/battle/result/result");
				ResourceManager.AddResObjectWithGroup("BATTLE", "res_l", "Prefabs/battle/result/battleEND_lose");
				ResourceManager.AddResObjectWithGroup("BATTLE", "res_w", "Prefabs/battle/result/battleEND_win");
				ResourceManager.AddResObjectWithGroup("BATTLE", "shotcount", "Prefabs/battle/shotcount");
				ResourceManager.AddResObjectWithGroup("BATTLE", "result_lose", "Prefabs/battle/result/result_lose");
				ResourceManager.AddResObjectWithGroup("BATTLE", "result_win", "Prefabs/battle/result/result_win");
			}

			/*AudioBattle*/
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "tw52", "sound/tw052" );
			// BATTLESD sounds. Key "tw52" maps to "sound/tw052", one place where key and path
			// differ.
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "shyuin", "sound/shyuin" );
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "status03", "sound/status03" );
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "button40", "sound/button40" );
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "button28", "sound/button28" );
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "button35", "sound/button35" );
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "button24", "sound/button24" );
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "poafa", "sound/poafa" );
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "blow", "sound/blow" );
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "enter8", "sound/enter8" );
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "button60", "sound/button60" );
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "button47", "sound/button47" );
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "st019", "sound/st019" );
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "st026", "sound/st026" );
			ResourceManager.AddResObjectAudioWithGroup("BATTLESD", "enter14", "sound/enter14" );

			/*ALBUM*/
			ResourceManager.AddResObjectWithGroup("ALBUM", "album_bg", "Prefabs/album/album_bg");
			// Most ALBUM entries are shared across languages; only "album_cpbg" below switches.
			ResourceManager.AddResObjectWithGroup("ALBUM", "album_cp001", "Prefabs/album/album_cp001");
			ResourceManager.AddResObjectWithGroup("ALBUM", "album_cp002", "Prefabs/album/album_cp002");

			// The language-dependent entry keeps the key "album_cpbg" in both branches, so only
			// the path changes.
			if( Torrario.Common.TorrarioSystem.CheckCurrentLanguage( Torrario.Common.TorrarioSystem.eLANGUAGE.JA ) == false )
			{//en
				ResourceManager.AddResObjectWithGroup("ALBUM", "album_cpbg", "Prefabs/album/album_cpbg_en");
			}
			else
			{//ja
				ResourceManager.AddResObjectWithGroup("ALBUM", "album_cpbg", "Prefabs/album/album_cpbg");
			}


			ResourceManager.AddResObjectWithGroup("ALBUM", "album_battle_start", "Prefabs/album/album_battle_start");
			ResourceManager.AddResObjectWithGroup("ALBUM", "album_flick", "Prefabs/album/AlbumFlickArea");

			/*RANKING*/
			if( Torrario.Common.TorrarioSystem.CheckCurrentLanguage( Torrario.Common.TorrarioSystem.eLANGUAGE.JA ) == false )
			{//en
				// Every RANKING entry depends on the language: these three and the ten class
				// entries in the loop below.
				ResourceManager.AddResObjectWithGroup("RANKING", "tomokatu_bg", "Prefabs/ranking/tomokatu_bg_en");
				ResourceManager.AddResObjectWithGroup("RANKING", "botton_ranking", "Prefabs/ranking/botton_ranking_en");
				ResourceManager.AddResObjectWithGroup("RANKING", "tomokatu_mitatu", "Prefabs/ranking/tomokatu_mitatu_en");
			}
			else
			{//ja
				ResourceManager.AddResObjectWithGroup("RANKING", "tomokatu_bg", "Prefabs/ranking/tomokatu_bg");
				ResourceManager.AddResObjectWithGroup("RANKING", "botton_ranking", "Prefabs/ranking/botton_ranking");
				ResourceManager.AddResObjectWithGroup("RANKING", "tomokatu_mitatu", "Prefabs/ranking/tomokatu_mitatu");
			}

			// Ten class prefabs, i from 0 to 9, named class01 to class10.
			for( int i = 0; i < 10; i++ )
			{
				// Unlike the area plate loop, the path here is built straight from s in each
				// branch. For example, i = 0 gives key "class01", with path
				// "Prefabs/ranking/class01_en" for a non-Japanese language or
				// "Prefabs/ranking/class01" for Japanese.
				string s = string.Format( "class{0:00}", i+1 );
				if( Torrario.Common.TorrarioSystem.CheckCurrentLanguage( Torrario.Common.TorrarioSystem.eLANGUAGE.JA ) == false )
				{//en
					ResourceManager.AddResObjectWithGroup("RANKING", s, "Prefabs/ranking/" + s + "_en" );
				}
				else
				{//ja
					ResourceManager.AddResObjectWithGroup("RANKING", s, "Prefabs/ranking/" + s );
				}
			}

			/*OPTION*/
			ResourceManager.AddResObjectWithGroup("OPTION", "botton_collabo", "Prefabs/option/botton_collabo");
			// The OPTION buttons are shared across languages while their menus switch, and
			// "menu_CreditTxt" after the branch is shared as well.
			ResourceManager.AddResObjectWithGroup("OPTION", "botton_explan", "Prefabs/option/botton_explan");
			ResourceManager.AddResObjectWithGroup("OPTION", "botton_game", "Prefabs/option/botton_game");
			ResourceManager.AddResObjectWithGroup("OPTION", "botton_review", "Prefabs/option/botton_review");

			if( Torrario.Common.TorrarioSystem.CheckCurrentLanguage( Torrario.Common.TorrarioSystem.eLANGUAGE.JA ) == false )
			{//en
				ResourceManager.AddResObjectWithGroup("OPTION", "menu_collabo", "Prefabs/option/menu_collabo_en");
				ResourceManager.AddResObjectWithGroup("OPTION", "menu_explan", "Prefabs/option/menu_explan_en");
				ResourceManager.AddResObjectWithGroup("OPTION", "menu_game", "Prefabs/option/menu_game_en");
				ResourceManager.AddResObjectWithGroup("OPTION", "menu_review", "Prefabs/option/menu_review_en");
			}
			else
			{//ja
				ResourceManager.AddResObjectWithGroup("OPTION", "menu_collabo", "Prefabs/option/menu_collabo");
				ResourceManager.AddResObjectWithGroup("OPTION", "menu_explan", "Prefabs/option/menu_explan");
				ResourceManager.AddResObjectWithGroup("OPTION", "menu_game", "Prefabs/option/menu_game");
				ResourceManager.AddResObjectWithGroup("OPTION", "menu_review", "Prefabs/option/menu_review");
			}

			ResourceManager.AddResObjectWithGroup("OPTION", "menu_CreditTxt", "Prefabs/option/menu_CreditTxt");

			/*SHOP*/
			if( Torrario.Common.TorrarioSystem.CheckCurrentLanguage( Torrario.Common.TorrarioSystem.eLANGUAGE.JA ) == false )
			{//en
				// Ten SHOP keys switch language. The list, name and soldout prefabs registered
				// after the branch are shared.
				ResourceManager.AddResObjectWithGroup("SHOP", "botton_urashop", "Prefabs/shop/botton_urashop_en");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_buy", "Prefabs/shop/shop_buy_en");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name1", "Prefabs/shop/shop_list_name1_en");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name2", "Prefabs/shop/shop_list_name2_en");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name2_ura", "Prefabs/shop/shop_list_name2_ura_en");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name3", "Prefabs/shop/shop_list_name3_en");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name4", "Prefabs/shop/shop_list_name4_en");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name5", "Prefabs/shop/shop_list_name5_en");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name_ura", "Prefabs/shop/shop_list_name_ura_en");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_ura_name", "Prefabs/shop/shop_ura_name_en");
			}
			else
			{//ja
				ResourceManager.AddResObjectWithGroup("SHOP", "botton_urashop", "Prefabs/shop/botton_urashop");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_buy", "Prefabs/shop/shop_buy");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name1", "Prefabs/shop/shop_list_name1");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name2", "Prefabs/shop/shop_list_name2");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name2_ura", "Prefabs/shop/shop_list_name2_ura");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name3", "Prefabs/shop/shop_list_name3");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name4", "Prefabs/shop/shop_list_name4");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name5", "Prefabs/shop/shop_list_name5");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_list_name_ura", "Prefabs/shop/shop_list_name_ura");
				ResourceManager.AddResObjectWithGroup("SHOP", "shop_ura_name", "Prefabs/shop/shop_ura_name");
			}

			ResourceManager.AddResObjectWithGroup("SHOP", "shop_soldout", "Prefabs/shop/shop_soldout");
			// Here each key matches its prefab's file name under Prefabs/shop, spelling included.
			ResourceManager.AddResObjectWithGroup("SHOP", "shyop_list1", "Prefabs/shop/shyop_list1");
			ResourceManager.AddResObjectWithGroup("SHOP", "shop_list1_ura", "Prefabs/shop/shop_list1_ura");
			ResourceManager.AddResObjectWithGroup("SHOP", "shyop_list2", "Prefabs/shop/shyop_list2");
			ResourceManager.AddResObjectWithGroup("SHOP", "shop_list2_ura", "Prefabs/shop/shop_list2_ura");
			ResourceManager.AddResObjectWithGroup("SHOP", "shop_name", "Prefabs/shop/shop_name");
        }

        /// <summary>
        /// Boot時必要リソース読み込み
        /// </summary>
        public static void BootLoad()
        {
			// BootLoad loads BOOT and then TITLE only. BOOT2, the SD sound groups and the scene
			// groups such as HOME and BATTLE are registered by ResObjectSet but are not loaded
			// here. ResObjectSet is where this class adds the BOOT and TITLE entries, so it runs
			// first for these groups to hold them.
			ResourceManager.LoadGroup( "BOOT" );
			ResourceManager.LoadGroup( "TITLE" );
        }

        /// <summary>
        /// @brief 初期化
        /// </summary>
        /// <param name="con">Con.</param>
        public void Init( Torrario.Common.ITorrarioTaskControl con )
        {
			/*フェード設定*/
			Valrabex.Common.FadeController.Create();
			// The fade controller is created first and then configured. FadeSet receives a Color
			// with all four components 0: black at alpha 0.
			Valrabex.Common.FadeController.FadeSet( Valrabex.Common.FadeController.FADETYPE.DEFAULT, new UnityEngine.Color(0.0f,0.0f,0.0f,0.0f) );
			// 0.04 is the value handed to SetFadeSpeed; how it turns into timing is decided inside
			// FadeController.
			Valrabex.Common.FadeController.SetFadeSpeed( 0.04f );	/*フェード速度変更*/

			/*Data*/
			GameData.Manage.Init();

			/*Social*/
			Valrabex.Common.Ad.Init();
			// Ads and social are initialized here. Main later calls Social.Update on every pass
			// but makes no matching Ad call.
			Valrabex.Common.Social.Init();

			/*Task*/
			m_TiteTask = new Valrabex.Title.Task();
			// Each child task is created and handed to con straight away. The title task is the
			// only one this class watches afterwards.
			con.AddChildTask( m_TiteTask );

			m_EventTask = new Valrabex.Event.Task();
			con.AddChildTask( m_EventTask );

			m_SocialTask = new Valrabex.Social.Task();
			con.AddChildTask( m_SocialTask );

			/*NewBadge*/
			Valrabex.Common.Newbadge.StInit();

            // The state is set last, after every child task has been added. The first Main call
            // therefore starts in TITLE and checks the title task added above.
            m_Seq = eSEQ.TITLE;
        }

        /// <summary>
        /// @brief 動作
        /// </summary>
        /// <param name="con">Con.</param>
        public void Main( Torrario.Common.ITorrarioTaskControl con )
        {
			/*SE反映*/
			Valrabex.Common.Sound.Update ();

			/*フェード更新*/
			Valrabex.Common.FadeController.Update();

			/*Social*/
			Valrabex.Common.Social.Update();

			/*Data*/
			GameData.Manage.Update();

			/*Newbadge*/
			Valrabex.Common.Newbadge.StUpdate();

            // Before this switch, Main updates sound, fade, social, game data and new-badge state
            // on every call whatever the state, so these keep running in both TITLE and HOME. The
            // switch itself handles only the one transition.
            switch( m_Seq )
            {
            // TITLE waits for IsTaskActive to report the title task as no longer active; while it
            // is still active, this case does nothing.
            case eSEQ.TITLE:
				/*ホームシーン生成*/
				if( con.IsTaskActive( m_TiteTask ) == false )
				{
					// Clearing the field stops this class from holding the finished title task;
					// from here on m_TiteTask is null.
					m_TiteTask = null;

					/*ホーム開始*/
					HomeTask t = new HomeTask();
		            // The HomeTask lives only in a local variable and is not stored in a field, so
		            // this class keeps no handle to it after adding it to con.
		            con.AddChildTask( t );
					// Setting HOME in the same call makes this branch run exactly once. Later
					// calls fall into the HOME case, so they never re-check the null title field
					// or create another HomeTask.
					m_Seq = eSEQ.HOME;
				}
                break;

            // HOME is the final state; apart from the shared updates above, this class does
            // nothing further here.
            case eSEQ.HOME:
                break;

            // eSEQ has only TITLE and HOME, so this case is reached only if m_Seq holds a value
            // outside the enum.
            default:
                break;
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        /// <param name="con">Con.</param>
        public void Exit( Torrario.Common.ITorrarioTaskControl con )
        {
        }
    }
}
