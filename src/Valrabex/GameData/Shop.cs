/*
 * Builds each shop's goods groups from the goods_group, goods_list and shop tables, and keeps
 * purchase progress per group. Shop.Create builds one ShopData per shop row. Each ShopData sorts
 * its groups by display priority, and each GoodsGroupData gathers its goods in goods_list order. A
 * group's progress is the position m_Po, restored from and saved to the system file under a key
 * built from shop ID and group name. Buy advances the position, and the getters read the goods at
 * or just before it. Shop.Create must run before the static Save, NewCheck or UngroShopAllSoldOut.
 */
using System.Collections.Generic;
using Torrario.Common;

namespace Valrabex.GameData
{
	/// <summary>
	/// 商品グループ
	/// 商品のグループで複数の情報を束ねる
	/// 
	/// 同じ商品を置いたとしても、グループが異なれば買った数も変わる
	/// </summary>
	public sealed class GoodsGroupData
	{
		private string m_sDesc;		// 商品グループ説明
		/// <summary>
		/// Set in Create only for the groups named gnR2 and gnR3, and read by callers through
		/// IsIgnore.
		/// </summary>
		private bool m_bIgnore;
		/// <summary>
		/// The goods_group_id of this group; it is matched against goods_list rows in Create and
		/// looked up by ShopData.GetGoodsGroup(TorrarioEIData).
		/// </summary>
		public TorrarioEIData m_ID = new TorrarioEIData();			// 商品グループID
		private TorrarioESData m_sID = new TorrarioESData();			// 商品グループID string
		/// <summary>
		/// Purchase position within m_GoodsDataArray, restored from the system file in Create,
		/// advanced by Buy and capped at m_PoMax.
		/// </summary>
		private TorrarioEIData m_Po = new TorrarioEIData();			// 何が選択されているか？添え字に準拠
		/// <summary>
		/// Number of goods in the group; a position that reaches it means the group is sold out.
		/// </summary>
		private TorrarioEIData	m_PoMax = new TorrarioEIData();		// 最大の位置
		/// <summary>
		/// Taken from the condition column; ShopData.NewCheck passes it to Area.GetAreaData to
		/// decide whether to mark the group as new.
		/// </summary>
		private TorrarioEIData m_AreaID = new TorrarioEIData();		// 表示対象ID

		private TorrarioEIData m_Status = new TorrarioEIData();		// 売り切れたとか
		private bool m_SoldOut;		// 売り切れ

		/// <summary>
		/// 商品アイテムの集合
		/// </summary>
		private GoodsData[] m_GoodsDataArray;

		/// <summary>
		/// コンストラクタ 
		/// </summary>
		public GoodsGroupData(TorrarioEIData id)
		{
			m_ID.Copy(id);
			m_SoldOut = false;
			m_bIgnore = false;
		}
		/// <summary>
		/// データ作成
		/// </summary>
		public void Create(GMSysFile sysFile, TorrarioEIData shopID, GameExtTable extGoodsGroup, uint idx)
		{
			TorrarioESData oData;
			oData = extGoodsGroup.GetESData("group_name", idx);
			m_sID.Copy(oData);
			// Registers a NewData tag under "Shop" for this group name, then loads its state from
			// the system file.
			NewData.CreateTag("Shop", m_sID.Get(), "gdop"+m_sID.Get());
			NewData.Load(sysFile, m_sID.Get());

			if( m_sID.Eq("gnR2") || m_sID.Eq("gnR3") ){
				m_bIgnore = true;
			}

			TorrarioEIData oEI;
			oEI = extGoodsGroup.GetEIData("condition", idx);
			m_AreaID.Copy(oEI);

			// This key must be built exactly as in Save and Shop.Create, or the saved position
			// will not be found again.
			string szVarName = SVTag._SV_SHPLV + shopID.Get() + GetGroupName().Get();
			TorrarioEIData oPo = sysFile.Get(szVarName);
			// When nothing is saved yet, m_Po keeps the value it was given at construction.
			if (oPo != null) {
				m_Po.Copy(oPo);
			}

			// 商品グループの情報
			oData = extGoodsGroup.GetESData("desc", idx);
			// Outside Japanese, the description is read from goods_group_text_en at the same row
			// index, so that table must stay row-aligned with goods_group.
			if( false == TorrarioSystem.CheckCurrentLanguage(TorrarioSystem.eLANGUAGE.JA) ){
				// 海外は別の説明テーブル
				GameExtTable oTable = GameExtData.Instance.Get("goods_group_text_en");
				oData = oTable.GetESData("desc", idx);
			}
			m_sDesc = oData.Get();

			// 商品アイテムは、goods_id で指定してあります。
			//（同じグループに属する goods は goods_group_id が同じもので束ねられてます）
			GameExtTable extGoodsList = GameExtData.Instance.Get("goods_list");
			uint uCount = extGoodsList.GetRowCount();
			uint uHit = 0;
			// The first pass only counts matching rows so the array can be sized. For example, if
			// goods_list rows 2, 5 and 8 carry this group's ID, then m_PoMax becomes 3 and the
			// array holds those goods in that order.
			for (uint i = 0; i < uCount; ++i)
			{
				TorrarioEIData oGGrpID = extGoodsList.GetEIData("goods_group_id", i);
				if (m_ID.Eq(oGGrpID))
				{
					++uHit;
				}
			}
			m_PoMax.Set((int)uHit);
			m_GoodsDataArray = new GoodsData[uHit];

			uHit = 0;
			// The second pass repeats the same match, so both passes must use the same test or the
			// array would be over- or under-filled.
			for (uint i = 0; i < uCount; ++i)
			{
				TorrarioEIData oGGrpID = extGoodsList.GetEIData("goods_group_id", i);
				if (m_ID.Eq(oGGrpID))
				{
					TorrarioEIData oGID = extGoodsList.GetEIData("goods_id", i);
					GoodsData oGD = new GoodsData(oGID);
					m_GoodsDataArray[uHit] = oGD;
					oGD.Create();
					++uHit;
				}
			}
			
		}
		/// <summary>
		/// セーブ
		/// </summary>
		public void Save(GMSysFile sysFile, TorrarioEIData shopID)
		{
			string szVarName;
			szVarName = SVTag._SV_SHPLV + shopID.Get() + GetGroupName().Get();

			// 今回取得している数をセーブ
			sysFile.Set(szVarName, GetPo());
		}


		public TorrarioEIData GetID()
		{
			return m_ID;
		}

		public TorrarioESData GetGroupName()
		{
			return m_sID;
		}
		public TorrarioEIData GetRefAreaID()
		{
			return m_AreaID;
		}
		public string GetDescription()
		{
			return m_sDesc;
		}

		/// <summary>
		/// 商品集合から、現在選択しているものの番号を取得
		/// </summary>
		public TorrarioEIData GetPo()
		{
			return m_Po;
		}

		/// <summary>
		/// 商品集合から、現在選択しているものの Level を取得
		/// </summary>
		public TorrarioEIData GetLevel()
		{
			TorrarioEIData oResult = new TorrarioEIData();

			TorrarioEIData oPo = new TorrarioEIData();
			// A counter steps by NData.m_n1 per goods. The level of the goods whose counter equals
			// m_Po is returned, and an unset value is returned when the group is sold out.
			foreach( GoodsData oGD in m_GoodsDataArray ){
				if (oPo.Eq(m_Po))
				{
					oResult.Copy(oGD.GetLevel());
					break;
				}
				oPo.Add(NData.m_n1);
			}

			return oResult;
		}

		/// <summary>
		/// 商品集合から、次の商品の Level を取得
		/// </summary>
		public TorrarioEIData GetNextLevel()
		{
			// 範囲取得
			TorrarioEIData oPo = new TorrarioEIData(m_Po);
			oPo.Add(NData.m_n1);
			if( oPo.Ge( m_PoMax ) ){
				oPo.Copy( m_PoMax );
			}   

			TorrarioEIData oResult = new TorrarioEIData();
			TorrarioEIData ngPo = new TorrarioEIData();
			// Every goods whose counter is at or below m_Po overwrites the result. The level of
			// the goods at m_Po wins, or the last goods' level once m_Po is past the end, and an
			// empty group gives an unset value.
			foreach( GoodsData oGD in m_GoodsDataArray ){
				if (ngPo.Le(m_Po))
				{
					oResult.Copy(oGD.GetLevel());
				}
				ngPo.Add(NData.m_n1);
			}

			return oResult;
		}


		/// <summary>
		/// 商品集合から、現在選択しているものの ItemID を取得
		/// </summary>
		public TorrarioEIData GetNextItem1()
		{
			TorrarioEIData oPo = new TorrarioEIData(m_Po);        // 今取得されているものの次
			oPo.Add(NData.m_n1);
			if( oPo.Ge( m_PoMax ) ){
				oPo.Copy( m_PoMax );
			}   

			TorrarioEIData oResult = new TorrarioEIData();
			TorrarioEIData ngPo = new TorrarioEIData();
			// Same walk as GetNextLevel but over GetItem1, so a sold-out group yields the last
			// goods' item.
			foreach( GoodsData oGD in m_GoodsDataArray ){
				if (ngPo.Le(m_Po))
				{
					oResult.Copy(oGD.GetItem1());
				}
				ngPo.Add(NData.m_n1);
			}


			return oResult;
		}

		/// <summary>
		/// 商品集合から、現在選択しているものの商品データを取得
		/// </summary>
		public GoodsData GetCurrentGoodsData()
		{
			TorrarioEIData oPo = new TorrarioEIData();
			// Returns the goods at position m_Po, or null when the position is past the last
			// goods.
			foreach (GoodsData oGD in m_GoodsDataArray)
			{
				if (oPo.Eq(m_Po))
				{
					return oGD;
				}
				oPo.Add(NData.m_n1);
			}

			return null;
		}

		/// <summary>
		/// 商品集合から、現在選択しているもっと１つ上のものの商品データを取得
		/// </summary>
		public GoodsData GetCurrentPurchsedGoodsData()
		{
			// Otherwise the loop returns the goods one step before m_Po. It returns null when m_Po
			// matches the first goods, and the last goods when m_Po is past the end.
			if (m_Po.Tst())
			{
				return null;
			}
			TorrarioEIData oPo = new TorrarioEIData();
			GoodsData oGDResult = null;
			foreach (GoodsData oGD in m_GoodsDataArray)
			{
				if (oPo.Eq(m_Po))
				{
					return oGDResult;
				}
				oGDResult = oGD;
				oPo.Add(NData.m_n1);
			}

			return oGDResult;
		}


		/// <summary>
		/// 現在選択しているものの必要コインを取得
		/// </summary>
		public TorrarioEIData GetCurrency()
		{
			TorrarioEIData oResult = new TorrarioEIData();

			TorrarioEIData oPo = new TorrarioEIData();
			TorrarioEIData hitCurrency = new TorrarioEIData();
			// The coin of each goods passed is kept, so a sold-out group reports the last goods'
			// price, while an empty group gives an unset value.
			foreach (GoodsData oGD in m_GoodsDataArray)
			{
				if (oPo.Eq(m_Po))
				{
					hitCurrency.Copy(oGD.GetNeedCoin());
					break;
				}
				hitCurrency.Copy(oGD.GetNeedCoin());
				oPo.Add(NData.m_n1);
			}
			return hitCurrency;
		}

		/// <summary>
		/// 商品を買った
		/// </summary>
		/// <returns>同じ商品ともう一度買えるか</returns>
		public bool Buy()
		{
			// For example, with m_PoMax 3 and m_Po one step short of it, the step reaches 3, so
			// the group is marked sold out and false is returned.
			m_Po.Add(NData.m_n1);
			if (m_Po.Ge(m_PoMax))
			{
				m_Po.Copy(m_PoMax);
				m_SoldOut = true;
				return false;
			}
			return true;
		}

		/// <summary>
		/// 売り切れチェック
		/// </summary>
		public bool IsSoldOut()
		{
			// Derived from m_Po alone, so a position restored from the save counts too; an empty
			// group is always sold out.
			if (m_Po.Ge(m_PoMax))
			{
				return true;
			}
			return false;
		}
		public bool IsIgnore()
		{
			return m_bIgnore;
		}
	}


	/// <summary>
	/// ショップデータ
	/// 商品グループのまとめかた
	/// </summary>
	public sealed class ShopData
	{
		/// <summary>
		/// 商品グループの集合
		/// </summary>
		private GoodsGroupData[] m_GoodsGroupDataArray;
		public TorrarioEIData m_ID = new TorrarioEIData();		// 種別ID



		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ShopData()
		{
		}
		/// <summary>
		/// データ作成
		/// </summary>
		public void Create(GMSysFile sysFile)
		{
			GameExtTable extGoodsGroup = GameExtData.Instance.Get("goods_group");
			uint uCount = extGoodsGroup.GetRowCount();

			// 商品グループが表示順番で並んでいないので、表示順に並べ直す。
			SortedDictionary<int, List<int>> oDispPriDict = new SortedDictionary<int, List<int>>();
			uint uCountNum=0;
			for (uint i = 0; i < uCount; ++i)
			{
				TorrarioEIData oGGrpShopID = extGoodsGroup.GetEIData("shop_id", i);
				if (m_ID.Eq(oGGrpShopID))
				{
					TorrarioEIData oDispPri = extGoodsGroup.GetEIData("disp_pri", i);
					int key = oDispPri.Get();
					if (oDispPriDict.ContainsKey(key))
					{
						oDispPriDict[key].Add((int)i);
					}
					else
					{
						List<int> oList = new List<int> { (int)i };
						oDispPriDict.Add(key, oList);
					}
					++uCountNum;
				}
			}

			// Sized by the count of matching rows, which equals the total of all list entries
			// filled below.
			this.m_GoodsGroupDataArray = new GoodsGroupData[uCountNum];
			uCountNum = 0;
			foreach (List<int> oList in oDispPriDict.Values)
			{
				foreach (int uValue in oList)
				{
					TorrarioEIData oShopID = extGoodsGroup.GetEIData("shop_id", (uint)uValue);
					TorrarioEIData oGGrpID = extGoodsGroup.GetEIData("goods_group_id", (uint)uValue);
					GoodsGroupData oGGD = new GoodsGroupData(oGGrpID);
					this.m_GoodsGroupDataArray[uCountNum] = oGGD;
					// The row's own shop_id is passed, which equals m_ID because only matching
					// rows were collected.
					oGGD.Create(sysFile, oShopID, extGoodsGroup, (uint)uValue);
					++uCountNum;
				}
			}
		}

		/// <summary>
		/// 商品グループの集合のサイズを取得する
		/// </summary>
		public uint GetGoodsGroupCount()
		{
			return (uint)this.m_GoodsGroupDataArray.Length;
		}
		/// <summary>
		/// 商品グループの集合を得る
		/// </summary>
		public GoodsGroupData[] GetGoodsGroupArray()
		{
			return this.m_GoodsGroupDataArray;
		}

		/// <summary>
		/// 商品グループを得る
		/// </summary>
		public GoodsGroupData GetGoodsGroup(string groupName)
		{
			TorrarioESData sGGName = new TorrarioESData(groupName);
			foreach (GoodsGroupData oGDG in m_GoodsGroupDataArray)
			{
				// The first group with this name is returned, and null when none matches.
				if (oGDG.GetGroupName().Eq(sGGName))
				{
					return oGDG;
				}
			}
			return null;
		}

		public GoodsGroupData GetGoodsGroup(TorrarioEIData ggID)
		{
			foreach (GoodsGroupData oGGD in m_GoodsGroupDataArray)
			{
				if (oGGD.GetID().Eq(ggID))
				{
					return oGGD;
				}
			}
			return null;
		}

		/// <summary>
		/// セーブ
		/// </summary>
		public void Save( GMSysFile sysFile)
		{
			// Each group saves under this shop's ID, matching the key each group used when loading
			// in Create.
			foreach( GoodsGroupData oGGD in m_GoodsGroupDataArray ){
				oGGD.Save( sysFile, m_ID );
			}
		}
		public void NewCheck()
		{
			foreach (GoodsGroupData oGGD in m_GoodsGroupDataArray)
			{
				// A group whose condition has no area data is skipped, and one whose area passes
				// IsAreaCrear is flagged new by its group name.
				AreaData ad = Area.GetAreaData(oGGD.GetRefAreaID());
				if (ad != null)
				{
					if (ad.IsAreaCrear())
					{
						NewData.SetNew(oGGD.GetGroupName().Get());
					}
				}
				
			}
		}
	}



	/// <summary>
	/// ショップ管理
	/// 
	/// 商品のグループを管理する。
	/// GoodsData にデータを持たないようにするため
	/// 
	/// [@ goods_group]
	/// T id shop_id goods_group_id group_name desc condition disp_pri
	/// 
	/// [@ goods_list]
	/// T id goods_group_id goods_id
	/// 
	/// [@ shop]
	/// T shop_id
	/// </summary>
	sealed public class Shop
	{
		/// <summary>
		/// ショップの集合
		/// </summary>
		public static ShopData[] m_ShopDataArray;
		static private GMSysFile m_SysFile;

		private static GoodsGroupData[] m_UngroGoodsGroupArray;


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public Shop()
		{
		}
		/// <summary>
		/// データ生成
		/// 
		/// コンストラクタでは、順不同生成を行うので、
		/// 生成で初期化できるように配列を作成する形をとっている。
		/// </summary>
		public static void Create(GMSysFile sysFile)
		{
			// Kept for the initial purchase below, which reads the saved position before anything
			// has been saved in this run.
			Shop.m_SysFile = sysFile;
			// Registered before the shop loop, where each group calls NewData.CreateTag with
			// "Shop" as its first argument.
			NewData.CreateTag(string.Empty, "Shop", string.Empty );

			GameExtTable extShop = GameExtData.Instance.Get("shop");
			uint shopCount = extShop.GetRowCount();
			// One ShopData per shop row, built in table order; m_ID is set before ShopData.Create
			// because that method filters groups by it.
			m_ShopDataArray = new ShopData[shopCount];
			for (uint i = 0; i < shopCount; ++i)
			{
				ShopData oSPD = new ShopData();
				m_ShopDataArray[i] = oSPD;

				oSPD.m_ID.Copy(extShop.GetEIData("shop_id", i));
				oSPD.Create(m_SysFile);

			}

            #region システムで最初に購入しておく商品（強化）
            // 強化はアプリ起動時に買っておかないといけないので（先制を使うため）、これでしか購入できない。
            ShopData oShopG0 = GetShopData(NData.m_n1);

			// 強化を一つ先に購入させておく（毎回チュートリアルだと大変なので、初期強化置いておく）
			GoodsGroupData oGGD = oShopG0.GetGoodsGroup("gnLv");
			string szVarName = SVTag._SV_SHPLV + oShopG0.m_ID.Get() + oGGD.GetGroupName().Get();
			TorrarioEIData oPo = m_SysFile.Get(szVarName);
			// Only when no saved position exists for gnLv are the four groups bought once. After a
			// Save writes that key, later starts restore positions instead of buying again.
			if (oPo == null)
			{
				oGGD.Buy();

				// 以下はプレイヤーが購入したものとして扱う。
				oGGD = oShopG0.GetGoodsGroup("gnPow");
				oGGD.Buy();
				oGGD = oShopG0.GetGoodsGroup("gnNum");
				oGGD.Buy();
				oGGD = oShopG0.GetGoodsGroup("gnHp");
				oGGD.Buy();

			}
			#endregion

            #region 少し特殊な商品もっている
            // 少し特殊な商品もっている
            ShopData oShopG1 = GetShopData(NData.m_n2);
            // This holds the same array the ShopData keeps, so purchases made through that shop
            // are seen by UngroShopAllSoldOut.
            Shop.m_UngroGoodsGroupArray = oShopG1.GetGoodsGroupArray();
            #endregion
		}

		/// <summary>
		/// ショップデータを得る
		/// </summary>
		public static ShopData GetShopData(TorrarioEIData shopID)
		{
			foreach (ShopData oShpD in m_ShopDataArray)
			{
				if (oShpD.m_ID.Eq(shopID))
				{
					return oShpD;
				}
			}
			return null;
		}


		/// <summary>
		/// セーブ
		/// </summary>
		public static void Save( GMSysFile sysFile)
		{
			// A Save before Create has built the shops does nothing.
			if( m_ShopDataArray == null ){
				return;
			}
			foreach( ShopData oSPD in m_ShopDataArray ){
				oSPD.Save( sysFile );
			}
		}
		/// <summary>
		/// NewCheck
		/// まとめて行う
		/// TagCheckを呼んでからチェック
		/// </summary>
		public static void NewCheck()
		{
			foreach (ShopData oSPD in m_ShopDataArray)
			{
				oSPD.NewCheck();
			}				
		}

		/// <summary>
		///少し特殊な商品がすべて売り切れか
		/// </summary>
		public static bool UngroShopAllSoldOut()
		{
			bool isAllSoldOut = true;
			// The loop stops at the first group not sold out, so the result is true only if all
			// are sold out, or if the shop has no groups.
			foreach (GoodsGroupData oGGD in m_UngroGoodsGroupArray)
			{
				if (false == oGGD.IsSoldOut())
				{
					isAllSoldOut = false;
					break;
				}
			}
			return isAllSoldOut ;
		}



	}
}
