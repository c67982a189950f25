/*
 * Keeps the player's running game state as static values: AP with its recovery clock, coins,
 * level, tutorial steps and an interstitial counter. Init must run once before anything else. It
 * loads the system file, builds every lookup table from the BOOT raw data, lets Shop, Friend, Area
 * and EventData set themselves up, and then restores saved values over the defaults. The stat
 * getters look up the goods currently purchased in a group of the NData.m_n1 shop on every call,
 * so they follow purchases. Update grants AP as time passes, and Save writes the values back into
 * the same system file.
 */
using System;
using UnityEngine;

namespace Valrabex.GameData
{
	//-----------------------------------------------------------------
	// ゲームデータの管理。
	//-----------------------------------------------------------------
	public static class Manage
	{
		/// <summary>
		/// Three search patterns, filled by Init. GetSerchPattern indexes this array directly, so
		/// only 0 to 2 are valid indexes.
		/// </summary>
		private static SerchPatternData[] m_SerchPattern = new SerchPatternData[3];
		
		private static bool				m_bInitalized = false;				// 初期化済み

		//--------------------------------------------
		// 共通パラメータ
		//--------------------------------------------
		private static TorrarioEIData	m_Ap = new TorrarioEIData();					// AP
		private static TorrarioEIData	m_Coin = new TorrarioEIData();				// コイン。
		private static TorrarioEIData	m_LV = new TorrarioEIData();					// ゲーム内レベル。
		private static TorrarioEIData	m_InterstitialAlbum = new TorrarioEIData();	// アルバム機能実装前検知用
		/// <summary>
		/// Base value of 1000 from which GetBattleStrokeBonus subtracts the total battle strokes.
		/// </summary>
		private static TorrarioEIData	m_d1000 = new TorrarioEIData( 1000 );		// ｄ画無しの条件１

		// AP回復時間
		private static long					m_ApT = 0;

		// システムファイル
		private static GMSysFile			m_SysFile = new GMSysFile();

		// 友達データ
		private static FriendData			m_SelectFriendData;

		//--------------------------------------------
		// チュートリアル
		//--------------------------------------------
		private static TorrarioEIData			m_Tuto1 = new TorrarioEIData();
		private static TorrarioEIData			m_Tuto2 = new TorrarioEIData();

		// 初期化
		public static void Init()
		{
			// システムファイルの読み込み
			m_SysFile.Init();
			// The file must be loaded before any m_SysFile.Get below and before Shop, Friend, Area
			// and EventData receive it.
			m_SysFile.Load();

			//----------------------------
			// サーチパターン
			//----------------------------
			m_SerchPattern[0] = new SerchPatternData();
			// Each pattern fills six slots with a kind and a third argument. In all three patterns
			// those third arguments add up to 100; for pattern 0 this is 57 + 0 + 5 + 35 + 0 + 3.
			// Pattern 1 puts PROBABILITY_DOWN in slot 3 and PROBABILITY_UP in slot 4, the reverse
			// of the other two patterns.
			m_SerchPattern[0].Set( 0, SerchPatternData.ePATTERN.COIN_10, 57 );
			m_SerchPattern[0].Set( 1, SerchPatternData.ePATTERN.COIN_30, 0 );
			m_SerchPattern[0].Set( 2, SerchPatternData.ePATTERN.RECOVER_AP, 5 );
			m_SerchPattern[0].Set( 3, SerchPatternData.ePATTERN.PROBABILITY_UP, 35 );
			m_SerchPattern[0].Set( 4, SerchPatternData.ePATTERN.PROBABILITY_DOWN, 0 );
			m_SerchPattern[0].Set( 5, SerchPatternData.ePATTERN.BATTLE, 3 );
			m_SerchPattern[1] = new SerchPatternData();
			m_SerchPattern[1].Set( 0, SerchPatternData.ePATTERN.COIN_10, 35 );
			m_SerchPattern[1].Set( 1, SerchPatternData.ePATTERN.COIN_30, 25 );
			m_SerchPattern[1].Set( 2, SerchPatternData.ePATTERN.RECOVER_AP, 10 );
			m_SerchPattern[1].Set( 3, SerchPatternData.ePATTERN.PROBABILITY_DOWN, 15 );
			m_SerchPattern[1].Set( 4, SerchPatternData.ePATTERN.PROBABILITY_UP, 10 );
			m_SerchPattern[1].Set( 5, SerchPatternData.ePATTERN.BATTLE, 5 );
			m_SerchPattern[2] = new SerchPatternData();
			m_SerchPattern[2].Set( 0, SerchPatternData.ePATTERN.COIN_10, 10 );
			m_SerchPattern[2].Set( 1, SerchPatternData.ePATTERN.COIN_30, 45 );
			m_SerchPattern[2].Set( 2, SerchPatternData.ePATTERN.RECOVER_AP, 5 );
			m_SerchPattern[2].Set( 3, SerchPatternData.ePATTERN.PROBABILITY_UP, 0 );
			m_SerchPattern[2].Set( 4, SerchPatternData.ePATTERN.PROBABILITY_DOWN, 0 );
			m_SerchPattern[2].Set( 5, SerchPatternData.ePATTERN.BATTLE, 40 );

			//----------------------------
			//----------------------------
			m_ApT = 0;
			{
				// データベースの作成。
				byte[]	data = ResourceManager.GetRawData( "BOOT", "areabin" );
				// Each table is registered under the name later passed to
				// GameExtData.Instance.Get, which differs from the resource name: the resource
				// name adds "bin", and a few are shortened, as with event_heartman_condbin for
				// event_heartman_condition. A misspelled name does not fail here, but later
				// lookups then receive the unnamed empty table.
				GameExtData.Instance.CreateGameExtTable( "area", data );
				data = ResourceManager.GetRawData( "BOOT", "area_conditionbin" );
				GameExtData.Instance.CreateGameExtTable( "area_condition", data );
				data = ResourceManager.GetRawData( "BOOT", "shopbin" );
				GameExtData.Instance.CreateGameExtTable( "shop", data );
				data = ResourceManager.GetRawData( "BOOT", "goodsbin" );
				GameExtData.Instance.CreateGameExtTable( "goods", data );
				data = ResourceManager.GetRawData( "BOOT", "goods_groupbin" );
				GameExtData.Instance.CreateGameExtTable( "goods_group", data );
				data = ResourceManager.GetRawData( "BOOT", "goods_listbin" );
				GameExtData.Instance.CreateGameExtTable( "goods_list", data );
				data = ResourceManager.GetRawData( "BOOT", "friendbin" );
				GameExtData.Instance.CreateGameExtTable( "friend", data );
				data = ResourceManager.GetRawData( "BOOT", "pareabin" );
				GameExtData.Instance.CreateGameExtTable( "parea", data );
				data = ResourceManager.GetRawData( "BOOT", "event_heartmanbin" );
				GameExtData.Instance.CreateGameExtTable( "event_heartman", data );
				data = ResourceManager.GetRawData( "BOOT", "event_heartman_condbin" );
				GameExtData.Instance.CreateGameExtTable( "event_heartman_condition", data );
				data = ResourceManager.GetRawData( "BOOT", "event_heartman_tutobin" );
				GameExtData.Instance.CreateGameExtTable( "event_heartman_tutorial", data );
				data = ResourceManager.GetRawData( "BOOT", "event_heartman_classbin" );
				GameExtData.Instance.CreateGameExtTable( "event_heartman_class", data );
				data = ResourceManager.GetRawData( "BOOT", "block_statusbin" );
				GameExtData.Instance.CreateGameExtTable( "block_status", data );
				data = ResourceManager.GetRawData( "BOOT", "block_arrival_countbin" );
				GameExtData.Instance.CreateGameExtTable( "block_arrival_count", data );
				data = ResourceManager.GetRawData( "BOOT", "block_positionbin" );
				GameExtData.Instance.CreateGameExtTable( "block_position", data );

				// The _text_en tables are registered the same way and are reached only by these
				// names.
				data = ResourceManager.GetRawData( "BOOT", "area_text_enbin" );
				GameExtData.Instance.CreateGameExtTable( "area_text_en", data );
				data = ResourceManager.GetRawData( "BOOT", "event_heartman_class_text_enbin" );
				GameExtData.Instance.CreateGameExtTable( "event_heartman_class_text_en", data );
				data = ResourceManager.GetRawData( "BOOT", "event_heartman_condition_text_enbin" );
				GameExtData.Instance.CreateGameExtTable( "event_heartman_condition_text_en", data );
				data = ResourceManager.GetRawData( "BOOT", "event_heartman_tutorial_text_enbin" );
				GameExtData.Instance.CreateGameExtTable( "event_heartman_tutorial_text_en", data );
				data = ResourceManager.GetRawData( "BOOT", "friend_text_enbin" );
				GameExtData.Instance.CreateGameExtTable( "friend_text_en", data );
				data = ResourceManager.GetRawData( "BOOT", "goods_group_text_enbin" );
				GameExtData.Instance.CreateGameExtTable( "goods_group_text_en", data );
				
			}

			// GetMaxAP and SetCurretLV below read purchased goods through Shop, so Shop.Create has
			// to come before them.
			Shop.Create( m_SysFile );
			Friend.Create( m_SysFile );
			Area.Create( m_SysFile );
			EventData.Create( m_SysFile );

			// AP
			m_Ap.Copy( GetMaxAP() );
			// AP starts full at the current maximum and is replaced by the saved value when the
			// file has one. The saved value is not clamped to the maximum here.
			TorrarioEIData		n_ap = m_SysFile.Get( SVTag._SV_AP );
			if( n_ap != null )
			{
				m_Ap.Copy( n_ap );
			}
			// Restores the recovery clock saved by Save, or starts it now if none is saved. With a
			// restored clock, the first Update also counts the time that passed while the game was
			// closed.
			SetAPTime();

			SetCurretLV();

			// コインの取得
			TorrarioEIData		n_cp = m_SysFile.Get( SVTag._SV_CP );
			// Coins, tutorial steps and the interstitial counter each keep their initial value
			// when the file has no entry for them.
			if( n_cp != null )
			{
				m_Coin.Copy( n_cp );
			}
			// チュートリアル
			TorrarioEIData		n_tuto1 = m_SysFile.Get( SVTag._SV_TUTO1 );
			if( n_tuto1 != null )
			{
				m_Tuto1.Copy( n_tuto1 );
			}
			TorrarioEIData		n_tuto2 = m_SysFile.Get( SVTag._SV_TUTO2 );
			if( n_tuto2 != null )
			{
				m_Tuto2.Copy( n_tuto2 );
			}

			TorrarioEIData		n_inter = m_SysFile.Get( SVTag._SV_INTER );
			if( n_inter != null )
			{
				m_InterstitialAlbum.Copy( n_inter );
			}

			NewData.NewCheck();

			// Save does nothing until this flag is set.
			m_bInitalized = true;
		}

		// パターン取得
		public static SerchPatternData.ePATTERN	GetSerchPattern( uint po )
		{
			// po indexes m_SerchPattern directly. Values above 2 throw IndexOutOfRangeException,
			// and a call before Init meets a null entry.
			return	m_SerchPattern[ po ].Get();
		}

		// n/10回取得
		public static bool CheckInterStitialAlbum()
		{
			// Counts calls in m_InterstitialAlbum and returns true on every tenth call. From a
			// stored 9 the count becomes 10, is reset to 0, and true is returned. From 3 it
			// becomes 4 and false is returned. Save writes the count, so it carries across
			// sessions.
			bool		ret = false;
			int			v = m_InterstitialAlbum.Get();
			
			v += 1;
			if( v >= 10 )
			{
				v = 0;
				ret = true;
			}
			m_InterstitialAlbum.Set( v );
			return ret;
		}

		// 最大のAPを取得
		public static TorrarioEIData		GetAP()
		{
			return m_Ap;
		}
		/// <summary>
		/// The AP cap is item1 of the goods currently purchased in the "gnLv" group of the
		/// NData.m_n1 shop. The object returned is that goods entry's own field, so callers copy
		/// it, as AddAP and Init do, instead of changing it.
		/// </summary>
		public static TorrarioEIData		GetMaxAP()
		{
			ShopData		sd = Shop.GetShopData( NData.m_n1 );
			GoodsGroupData		gg = sd.GetGoodsGroup("gnLv");
			GoodsData 			gd = gg.GetCurrentPurchsedGoodsData();
			return	gd.GetItem1();
		}

		// AP消費処理
		public static void DecAP( TorrarioEIData dec )
		{
			// apをヘらす。
			m_Ap.Sub( dec );
			// AP is floored at NData.m_n0, so any overshoot is dropped instead of being kept as a
			// lower value.
			if( m_Ap.Le( NData.m_n0 ) )
			{
				m_Ap.Copy( NData.m_n0 );
			}
		}

		// AP追加処理
		public static void AddAP( TorrarioEIData add )
		{
			// apを増やす。
			m_Ap.Add( add );
			// Caps AP at the current maximum. With a maximum of 20 and 18 AP, adding 5 gives 23,
			// which is cut back to 20.
			if( m_Ap.Ge( GetMaxAP() ) )
			{
				m_Ap.Copy( GetMaxAP() );
			}
		}

		// ゲーム内レベルを取得。
		public static TorrarioEIData		GetLV()
		{
			return	m_LV;
		}
		// ゲーム内レベルを決定。
		public static void SetCurretLV()
		{
			// Level comes from the same "gnLv" purchased goods as the AP cap. m_LV changes only
			// when this method runs, so after a new "gnLv" purchase it keeps the old level until
			// SetCurretLV is called again.
			ShopData		sd = Shop.GetShopData( NData.m_n1 );
			GoodsGroupData		gg = sd.GetGoodsGroup("gnLv");
			GoodsData 			gd = gg.GetCurrentPurchsedGoodsData();
			m_LV.Copy( gd.GetLevel() );
		}

		// 採取する際の基礎コイン値を取得。
		public static uint	GetCoinBaseForSerch()
		{
			ShopData		sd = Shop.GetShopData( NData.m_n1 );
			GoodsGroupData		gg = sd.GetGoodsGroup("gnLv");
			GoodsData 			gd = gg.GetCurrentPurchsedGoodsData();
			// Here item2 of the "gnLv" goods is used, not item1, which GetMaxAP uses.
			uint ret = (uint)gd.GetItem2().Get();	// 現在の基礎採取コイン値
			return	ret;
		}
		
		// 石の強さを取得
		public static uint	GetStonePower()
		{
			ShopData		sd = Shop.GetShopData( NData.m_n1 );
			// Stone power, stone count and maximum HP all come from item1 of the "gnPow", "gnNum"
			// and "gnHp" groups. The EI variants return the stored object itself instead of a
			// uint.
			GoodsGroupData		gg = sd.GetGoodsGroup("gnPow");
			GoodsData 			gd = gg.GetCurrentPurchsedGoodsData();
			uint ret = (uint)gd.GetItem1().Get();	// 現在の石の強さ
			return	ret;
		}
		// 石の保持数を取得
		public static TorrarioEIData	GetStoneRetentionNum()
		{
			ShopData		sd = Shop.GetShopData( NData.m_n1 );
			GoodsGroupData		gg = sd.GetGoodsGroup("gnNum");
			GoodsData 			gd = gg.GetCurrentPurchsedGoodsData();
			TorrarioEIData ret = gd.GetItem1();	// 現在の石の保持数
			return	ret;
		}
		// 石の強さを取得
		public static TorrarioEIData	GetStonePowerEI()
		{
			ShopData		sd = Shop.GetShopData( NData.m_n1 );
			GoodsGroupData		gg = sd.GetGoodsGroup("gnPow");
			GoodsData 			gd = gg.GetCurrentPurchsedGoodsData();
			TorrarioEIData ret = gd.GetItem1();	// 現在の石の強さ
			return	ret;
		}

		// そのラウンドで埋められる石の最大数
		public static uint	GetStoneMax( uint round )
		{
			return	2;
		}

		// コインの値を返す
		public static uint	GetCoin()
		{
			return	(uint)m_Coin.Get();
		}
		// コインを減らす
		public static void DecCoin( uint dec )
		{
			// dec is converted to int before the subtraction, and the result is floored at
			// NData.m_n0 in the same way as AP.
			TorrarioEIData	ei_dec = new TorrarioEIData( (int)dec );
			m_Coin.Sub( ei_dec );
			if( m_Coin.Le( NData.m_n0 ) )
			{
				m_Coin.Copy( NData.m_n0 );
			}
		}
		// コインを増やす
		public static void AddCoin( uint add )
		{
			TorrarioEIData	ei_add = new TorrarioEIData( (int)add );
			m_Coin.Add( ei_add );
			// Coins are capped at 99999999, so 99999990 plus 20 becomes 99999999.
			if( m_Coin.Ge( new TorrarioEIData( 99999999 ) ) )
			{
				m_Coin.Copy( new TorrarioEIData( 99999999 ) );
			}
		}

		// AP自然回復の時間
		private static void SetAPTime()
		{
			ResetAPTime();
			TorrarioEIData		ap_oldth = m_SysFile.Get( SVTag._SV_APTH );
			if( ap_oldth != null )
			{
				TorrarioEIData		ap_oldtl = m_SysFile.Get( SVTag._SV_APTL );
				// The recovery time is saved as two 32-bit halves. Get returns an int, so a half
				// saved as a negative number sign-extends when cast to ulong. Masking with
				// 0xffffffff restores the original 32 bits before the halves are joined as high <<
				// 32 | low.
				ulong			h = (ulong)ap_oldth.Get();
				ulong			l = (ulong)ap_oldtl.Get();
				
				h &= 0xffffffff;
				l &= 0xffffffff;
				
				m_ApT = (long)h << 32;
				m_ApT |= (long)l;
			}
		}
		private static void ResetAPTime()
		{
			// Uses local DateTime.Now, as Update does, so both sides of the elapsed-time
			// subtraction come from the same clock.
			m_ApT = DateTime.Now.ToFileTime();
		}

		// HPの最高値を取得
		public static TorrarioEIData	GetMaxHPEI()
		{
			ShopData		sd = Shop.GetShopData( NData.m_n1 );
			GoodsGroupData		gg = sd.GetGoodsGroup("gnHp");
			GoodsData 			gd = gg.GetCurrentPurchsedGoodsData();
			TorrarioEIData ret = gd.GetItem1();	// 現在のHPの最高値
			return	ret;
		}

		// 更新
		public static void Update()
		{
			// AP自然回復
			DateTime		now = DateTime.Now;
			long			n_t = now.ToFileTime();
			// m_ApT moves forward only when AP is granted, so time short of a full interval keeps
			// accumulating across calls.
			long			elapsed = ( n_t - m_ApT );
			// FileTime counts 100 ns ticks, so 6000000000 ticks is 10 minutes.
			long			interval = ( 6000000000 );
			// 前回からの差分が10分経過してたら回復する。
			if( elapsed >= interval )
			{
				// Each whole interval gives one AP, so 25 minutes elapsed gives 2. The clock is
				// then reset to now, so the leftover 5 minutes are not carried into the next
				// recovery.
				TorrarioEIData	aph = new TorrarioEIData( (int)(elapsed/interval) );
				AddAP( aph );
				ResetAPTime();
			}
        }

		// 止める。
		public static void Suspend()
		{
		}

		// 再開
		public static void Resume()
		{
		}

		//-------------------------
		// チュートリアル
		//-------------------------
		// 1
		public static int	GetTuto1Step()
		{
			return	m_Tuto1.Get();
		}
		public static void	SetTuto1Step( int step )
		{
			m_Tuto1.Set( step );
		}
		// 2
		public static int	GetTuto2Step()
		{
			return	m_Tuto2.Get();
		}
		public static void	SetTuto2Step( int step )
		{
			m_Tuto2.Set( step );
		}

		//-----------------------
		// 友達データ
		//-----------------------
		// 友達の数
		public static uint	GetFriendCount()
		{
			return	Friend.GetNowFriendCount();
		}
		// 友達の数のポイント
		public static uint	GetFriendPoint()
		{
			// Friend points equal the current friend count, one point per friend.
			return	Friend.GetNowFriendCount();
		}
		// A
		public static uint	GetBattleEvaluationACount()
		{
			return	(uint)Friend.GetTotalBattleEvaluation( 0 ).Get();
		}
		/// <summary>
		/// A evaluations are worth NData.m_n3 points each and B evaluations NData.m_n2 each. C
		/// evaluations count as their plain total.
		/// </summary>
		public static uint	GetBattleEvaluationAPoint()
		{
			TorrarioEIData	ret = new TorrarioEIData( Friend.GetTotalBattleEvaluation( 0 ) );
			ret.Mul( NData.m_n3 );
			return	(uint)ret.Get();
		}
		// B
		public static uint	GetBattleEvaluationBCount()
		{
			return	(uint)Friend.GetTotalBattleEvaluation( 1 ).Get();
		}
		public static uint	GetBattleEvaluationBPoint()
		{
			TorrarioEIData	ret = new TorrarioEIData( Friend.GetTotalBattleEvaluation( 1 ) );
			ret.Mul( NData.m_n2 );
			return	(uint)ret.Get();
		}
		// C
		public static uint	GetBattleEvaluationCCount()
		{
			return	(uint)Friend.GetTotalBattleEvaluation( 2 ).Get();
		}
		public static uint	GetBattleEvaluationCPoint()
		{
			TorrarioEIData	ret = new TorrarioEIData( Friend.GetTotalBattleEvaluation( 2 ) );
			return	(uint)ret.Get();
		}
		// 手数
		public static uint	GetTotalBattleStroke()
		{
			return	(uint)Friend.GetTotalBattleStroke().Get();
		}
		public static uint	GetBattleStrokeBonus()
		{
			TorrarioEIData	fcount = new TorrarioEIData( (int)GetFriendCount() );
			
			// 友達が100人未満の時はボーナス無し
			if( fcount.Lt( NData.m_n100 ) )
			{
				return 0;
			}

			// 1000から手数を引く
			TorrarioEIData	ret = new TorrarioEIData( m_d1000 );
			ret.Sub( Friend.GetTotalBattleStroke() );
			// With 850 total strokes the bonus is 150. With 1200 strokes the result would be -200,
			// which is returned as 0.
			int			data = ret.Get();

			if( data < 0 )
			{
				data = 0;
			}

			return	(uint)data;
		}
		// 友活
		public static	uint	GetTomoKatuPoint()
		{
			// The friend-activity total adds friend points, the three evaluation points and the
			// stroke bonus, all as uint.
			uint	ret = GetFriendPoint();
				ret += GetBattleEvaluationAPoint();
				ret += GetBattleEvaluationBPoint();
				ret += GetBattleEvaluationCPoint();
				ret += GetBattleStrokeBonus();

			return	ret;
		}

		// Dataの保存。
		public static	void	Save()
		{
			// Before Init, the statics hold only their initial values and m_SysFile has not been
			// loaded, so saving at that point would overwrite stored progress with those defaults.
			if( !m_bInitalized )
			{
				return;
			}

			// shopのデータ保存
			Shop.Save( m_SysFile );
			Friend.Save( m_SysFile );
			Area.Save( m_SysFile );
			EventData.Save( m_SysFile );
			NewData.Save( m_SysFile );

			// APの取得
			TorrarioEIData		ap_s = m_SysFile.Get( SVTag._SV_AP );
			// 無い時は
			if( ap_s == null )
			{
				// 代入
				m_SysFile.Set( SVTag._SV_AP, m_Ap );
			}
			else
			{
				// 違うときは
				if( !ap_s.Eq( m_Ap ) )
				{
					// 代入
					m_SysFile.Set( SVTag._SV_AP, m_Ap );
				}
			}
			// APの計算
			ulong			hth = ( unchecked( (ulong)m_ApT & 0xffffffff00000000 ) ) >> 32;
			// Splits the 64-bit recovery time into high and low 32-bit halves stored under
			// _SV_APTH and _SV_APTL. A half above int.MaxValue turns negative in the int cast,
			// which SetAPTime undoes with its mask.
			ulong			th = (ulong)m_ApT & 0x00000000ffffffff;
			TorrarioEIData		hgxp = new TorrarioEIData( (int)hth );
			TorrarioEIData		torrario = new TorrarioEIData( (int)th );
			m_SysFile.Set( SVTag._SV_APTH, hgxp );
			m_SysFile.Set( SVTag._SV_APTL, torrario );
			// コインの保存
			m_SysFile.Set( SVTag._SV_CP, m_Coin );
			// チュートリアルの保存
			m_SysFile.Set( SVTag._SV_TUTO1, m_Tuto1 );
			m_SysFile.Set( SVTag._SV_TUTO2, m_Tuto2 );
			// 動画回数記録
			m_SysFile.Set( SVTag._SV_INTER, m_InterstitialAlbum );

			m_SysFile.Save( true );
		}

	}	// class Manage

}	// namespace Valrabex.GameData
