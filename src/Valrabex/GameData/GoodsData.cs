/*
 * Holds one entry of the "goods" table, keyed by the ID given to the constructor. Create scans
 * that table for the first row whose goods_id equals the ID and copies its level, need_coin, item1
 * and item2 values into the fields. The getters hand back those stored objects. Create can only
 * find a row after Manage.Init has built the goods table.
 */
using Valrabex;

namespace Valrabex.GameData 
{
	public sealed class GoodsData
	{
		public TorrarioEIData		m_ID = new TorrarioEIData();		// 識別ID
		private TorrarioEIData		m_LV = new TorrarioEIData();		// レベル
		private TorrarioEIData		m_NeedCoin = new TorrarioEIData();		// 必要コイン			
		private TorrarioEIData		m_Item1 = new TorrarioEIData();  		// アイテムギミック1
		private TorrarioEIData		m_Item2 = new TorrarioEIData();  		// アイテムギミック2

		// データの作成(パラメータ直でもいいかと思ったが
		// 企画書変更で作成する可能性が出てきたので作成しておきます。)
		public GoodsData( TorrarioEIData id )
		{
			m_ID.Copy( id );
		}

		// データベースから自身の持っているIDのデータを見つける。
		public void	Create()
		{
			GameExtTable t = GameExtData.Instance.Get( "goods" );

			uint max = t.GetRowCount();
			// If no row matches, the fields keep their initial values. If the table was never
			// created, GameExtData.Get returns the unnamed empty table, which reports zero rows,
			// so the loop does not run.
			for( uint i = 0; i < max; i++ )
			{
				TorrarioEIData gid = t.GetEIData( "goods_id", i );
				if( m_ID.Eq( gid ) )
				{	// 見つけた場合。
					// 情報の取得

					TorrarioEIData gdata;
					// レベル
					gdata = t.GetEIData( "level", i );
					m_LV.Copy( gdata );

					// コイン
					gdata = t.GetEIData( "need_coin", i );
					m_NeedCoin.Copy( gdata );

					// アイテム1
					gdata = t.GetEIData( "item1", i );
					m_Item1.Copy( gdata );

					// アイテム2
					gdata = t.GetEIData( "item2", i );
					m_Item2.Copy( gdata );

					break;
				}
			}
		}

		// レベル
		public TorrarioEIData		GetLevel()
		{
			return	m_LV;
		}
		
		// 必要コインを取得
		public TorrarioEIData	GetNeedCoin()
		{
			return	m_NeedCoin;
		}

		// アイテム
		public TorrarioEIData		GetItem1()
		{
			return	m_Item1;
		}

		// アイテム2
		public TorrarioEIData		GetItem2()
		{
			return	m_Item2;
		}
	}

}
