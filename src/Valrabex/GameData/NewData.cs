/*
 * Tracks "new" markers as a tree of named tags, each holding a state saved under its own save ID
 * in the system file. Tags are built with CreateTag, parent before child, and are found by a
 * depth-first search by name. SetNew marks a tag with NData.m_n97, and NewEnd moves it on to
 * NData.m_n98. IsNew reports a tag as new when it or any descendant holds NData.m_n97. Manage.Save
 * writes the whole tree through Save.
 */
using System;
using System.Collections.Generic;
using Valrabex;

namespace Valrabex.GameData
{

	//-----------------------------------------------------------------
	// NEW！取得データ
	//-----------------------------------------------------------------
	public static class NewData
	{
		public sealed class Tag
		{
			//-----------------------------------------------------
			private string m_Name;
			private string m_SaveID;
			private List<NewData.Tag>	m_Child = new List<NewData.Tag>();
			private TorrarioEIData			m_isNew = new TorrarioEIData();
			//-----------------------------------------------------

			// コンストラクタ
			public Tag( string name, string saveID )
			{
				m_Name	  = name;
				m_SaveID  = saveID;
			}
			
			// 名前
			public string		GetName()
			{
				return	m_Name;
			}
			
			// 子供の追加。
			public void		AddChild( NewData.Tag childTag )
			{
				m_Child.Add( childTag );
			}
			
			// 名前からタグを検索する。
			public NewData.Tag		GetTag( string name )
			{
				// Searches depth-first: each child's name is checked, then that child's whole
				// subtree, before moving to the next child. With duplicate names, the first match
				// in this order is returned.
				foreach( NewData.Tag tag in m_Child )
				{
					// 同じ名前だったらこのタグを返す。
					if( tag.GetName().Equals( name ) )
					{
						return	tag;
					}
					
					// 帰ってきた値がnull以外だったら返す。
					NewData.Tag ntag = tag.GetTag( name );
					if( ntag != null )
					{
						return	ntag;
					}
				}
				return	null;
			}
			
			//-----------------
			public void			Load( GMSysFile sysFile )
			{
				TorrarioEIData new_data = sysFile.Get( m_SaveID );
				m_isNew.Copy( new_data );

				foreach( NewData.Tag tag in m_Child )
				{
					tag.Load( sysFile );
				}
			}
			public void			Save( GMSysFile sysFile )
			{
				// 存在する時のみセーブ
				if( m_SaveID.Length > 0 )
				{
					// A tag with an empty save ID does not write its own state, but its children
					// are still saved.
					sysFile.Set( m_SaveID, m_isNew );
				}

				foreach( NewData.Tag tag in m_Child )
				{
					tag.Save( sysFile );
				}
			}
			public void			SetNew()
			{
				// NEWカウンタの場合、97と98の場合は変更のしようがない。
				if( m_isNew.Eq( NData.m_n97 ) )
				{
					return;
				}
				if( m_isNew.Eq( NData.m_n98 ) )
				{
					return;
				}

				// Any state other than NData.m_n97 or NData.m_n98 becomes NData.m_n97. Once a tag
				// has reached NData.m_n98 through NewEnd, SetNew cannot mark it again.
				m_isNew.Copy( NData.m_n97 );
			}
			public void			NewEnd()
			{
				// Only a tag in the NData.m_n97 state moves to NData.m_n98; any other state is
				// left unchanged.
				if( !m_isNew.Eq( NData.m_n97 ) )
				{
					return;
				}

				m_isNew.Copy( NData.m_n98 );
			}
			public bool			IsNew()
			{
				// A parent counts as new while any descendant is new, even after its own NewEnd.
				foreach( NewData.Tag tag in m_Child )
				{
					if( tag.IsNew() )
					{
						return	true;
					}
				}
				if( m_isNew.Eq( NData.m_n97 ) )
				{
					return true;
				}
				return false;
			}
		}

		//-----------------------------------------------------
		// タグリスト
		private static List<NewData.Tag>	m_BaseTag = new List<NewData.Tag>();
		//-----------------------------------------------------

		//-------------------
		// Tagの名前から検索して返す。
		//-------------------
		private static NewData.Tag		GetTag( string name )
		{
			// 先頭のタグを検索する。
			foreach( NewData.Tag tag in m_BaseTag )
			{
				// 同じ名前だったらこのタグを返す。
				if( tag.GetName().Equals( name ) )
				{
					return	tag;
				}
				
				// 帰ってきた値がnull以外だったら返す。
				NewData.Tag ntag = tag.GetTag( name );
				if( ntag != null )
				{
					return	ntag;
				}
			}

			return	null;
		}

		//-------------------
		// 親から子供の生成を行います。
		//-------------------
		public static	void		CreateTag( string parentName, string name, string saveID )
		{
			// 指定がなかった場合先頭のタグになります。
			if( parentName.Equals( string.Empty ) )
			{
				NewData.Tag newTag = new Tag( name, saveID );
				m_BaseTag.Add( newTag );
				return;
			}

			// parentNameから該当するタグを検索し存在した場合はそのタグにnameのタグを追加します。
			NewData.Tag parentTag = GetTag( parentName );
			// An unknown parent name silently drops the new tag, so a parent must be created
			// before its children.
			if( parentTag == null )
			{	// 存在しないタグが指定された場合はそのまま帰ります。
				return;
			}

			NewData.Tag childTag = new Tag( name, saveID );
			parentTag.AddChild( childTag );
		}

		//-------------------
		// ロード
		//-------------------
		public static	void	Load( GMSysFile sysFile )
		{
			// 先頭のタグを読み込む。
			foreach( NewData.Tag tag in m_BaseTag )
			{
				// Each root tag loads its children too, as Save saves them.
				tag.Load( sysFile );
			}
		}

		//-------------------
		// 個別ロード
		//-------------------
		public static	void	Load( GMSysFile sysFile, string name )
		{
			NewData.Tag tag = GetTag( name );
			if( tag == null )
			{
				return;
			}

			tag.Load( sysFile );
		}

		//-------------------
		// セーブ
		//-------------------
		public static	void	Save( GMSysFile sysFile )
		{
			// 先頭のタグから保存する。
			foreach( NewData.Tag tag in m_BaseTag )
			{
				tag.Save( sysFile );
			}
		}

		//-------------------
		// New状態をセットする。
		//-------------------
		public static	void	SetNew( string name )
		{
			// nameから該当するタグを検索する。
			NewData.Tag tag = GetTag( name );
			if( tag == null )
			{	// 存在しないタグが指定された場合はそのまま帰ります。
				return;
			}
			
			// New設定
			tag.SetNew();	
		}
		
		//-------------------
		// New終了
		//-------------------
		public static void	NewEnd( string name )
		{
			// nameから該当するタグを検索する。
			NewData.Tag tag = GetTag( name );
			if( tag == null )
			{	// 存在しないタグが指定された場合はそのまま帰ります。
				return;
			}
			
			// New終了
			tag.NewEnd();
		}

		//-------------------
		// New状態を取得
		//-------------------
		public static bool	IsNew( string name )
		{
			// 各タグの名前と比較し同じだったら取得。
			foreach( NewData.Tag tag in m_BaseTag )
			{
				// Roots are checked by name before any subtree is searched. A root with this name
				// therefore wins over an equally named tag deeper under an earlier root, which
				// GetTag alone would find first.
				if( tag.GetName().Equals( name ) )
				{
					return	tag.IsNew();
				}
			}

			NewData.Tag ntag = GetTag( name );
			if( ntag == null )
			{
				return	false;
			}
			
			return	ntag.IsNew();
		}

		//-------------------
		// 初期化時New状態チェック
		//-------------------
		public static	void	NewCheck()
		{
			// 店情報
			Shop.NewCheck();
		}
	}

}	// namespace Valrabex.GameData
