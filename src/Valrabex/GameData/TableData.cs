/*
 * Decodes binary table resources into named in-memory tables and keeps them in one shared
 * registry. GameExtData.CreateGameExtTable builds a GameExtTable from a byte array and appends it
 * to the registry. MakeTable reads a sequence of packed fields, each an 8-byte header of type,
 * size, key and sum followed by size payload bytes, which TorrarioEIData or TorrarioESData
 * decodes. Values are stored column by column and read back by table name, column name and row
 * index. Unknown tables and columns resolve to objects with zero rows, so lookups return empty
 * values instead of failing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Valrabex.GameData
{
internal sealed class GameExtTableColumn
{
//	========== Variables
	public string			m_Name;						// 名前
	/// <summary>
	/// Only 0 (int) and 1 (string) are read by MakeTable. For any other type m_sData is still
	/// allocated, but MakeTable adds nothing to it.
	/// </summary>
	public int				m_Type;						// 0:int 1:string

	private int				m_RowCount;					// 行数
	/// <summary>
	/// Next free slot for Add. Rows are appended in file order, so row index n is the n-th value
	/// read.
	/// </summary>
	private int				m_Add;						// 追加位置
	
	private TorrarioEIData[]			m_iData = null;				// データ(int)
	private TorrarioESData[]			m_sData = null;				// データ(string)

	// ダミー用
	private TorrarioEIData			m_dmIData = new TorrarioEIData();
	private TorrarioESData			m_dmSData = new TorrarioESData();

//	========== Methods
	// コンストラクタ
	public GameExtTableColumn( int type, int rown )
	{
		m_RowCount = rown;		// 行数

		m_Type = type;
		
		m_Add = 0;
		if( m_RowCount > 0 )
		{
			if( m_Type == 0 )
			{
				// Only the array that matches the type is created. Reading the other kind from
				// this column, such as GetInt on a string column, throws NullReferenceException.
				m_iData = new TorrarioEIData[ m_RowCount ];
			}
			else
			{
				m_sData = new TorrarioESData[ m_RowCount ];
			}
		}
	}

	public void		Add( TorrarioEIData d )
	{
		// A zero-row column has no arrays, so Add is ignored and the getters return the dummy
		// values.
		if( m_RowCount == 0 )
		{
			return;
		}

		// Add may be called at most m_RowCount times; one more call throws
		// IndexOutOfRangeException.
		m_iData[m_Add] = d;
		m_Add++;
	}
	public void		Add( TorrarioESData d )
	{
		if( m_RowCount == 0 )
		{
			return;
		}
		
		m_sData[m_Add] = d;
		m_Add++;
	}
	public int		GetInt( uint n )
	{
		if( m_RowCount == 0 )
		{
			return	0;
		}

		return	m_iData[n].Get();
	}
	public TorrarioEIData	GetEIData( uint n )
	{
		if( m_RowCount == 0 )
		{
			return	m_dmIData;
		}

		return	m_iData[n];
	}
	public string	GetStr( uint n )
	{
		if( m_RowCount == 0 )
		{
			return	string.Empty;
		}

		return	m_sData[n].Get();
	}
	public TorrarioESData	GetESData( uint n )
	{
		if( m_RowCount == 0 )
		{
			return	m_dmSData;
		}
		
		return	m_sData[n];
	}
}	// class GameExtTableColumn

public sealed class GameExtTable
{
//	========== Variables
	private string						m_Name;						// テーブル名称
	private int 						m_ColumnCount;				// カラム数
	private int 						m_RowCount;					// 行数
	private GameExtTableColumn[]		m_Column;					// カラムバッファ

	// ダミー用
	private GameExtTableColumn	m_DmColumn = new GameExtTableColumn( 0, 0 );

	/// <summary>
	/// Scratch header reused for every field. GetPackTag overwrites it, so each field's size, key
	/// and sum must be used before the next header is read.
	/// </summary>
	private GameExtTable.PackTag m_PackTag = new GameExtTable.PackTag();

//	========== Methods
	private sealed class PackTag
	{
		public ushort	m_Type;
		public ushort	m_Size;
		public ushort	m_Key;
		public ushort	m_Sum;
		public PackTag()
		{
			m_Type = m_Size = m_Key = m_Sum = 0;
		}
	}	// class PackTag
	
	// コンストラクタ
	public GameExtTable( string name )
	{
		m_Name = name;
	}

	// テーブル名の取得。
	public string	GetName()
	{
		return	m_Name;
	}

	// カラム数の取得。
	public uint	GetColumnCount()
	{
		return	(uint)m_ColumnCount;
	}
	
	// 行数の取得。
	public uint		GetRowCount()
	{
		return	(uint)m_RowCount;
	}

	// int型データの取得。
	private int	GetInt( byte[] data, int idx )
	{
		int		d0 = data[ idx     ];
		int		d1 = data[ idx + 1 ];
		int		d2 = data[ idx + 2 ];
		int		d3 = data[ idx + 3 ];
		// Little-endian: bytes 10 00 00 00 give 16, and 00 01 00 00 give 256.
		return	d3 << 24 | d2 << 16 | d1 << 8 | d0;
	}

	// unsigned short型データの取得。
	private ushort	GetUShort( byte[] data, int idx )
	{
		int		d0 = data[ idx     ];
		int		d1 = data[ idx + 1 ];
		d0 = d0 & 0xffff;
		d1 = d1 & 0xffff;

		// Little-endian 16-bit value: bytes 01 02 give 0x0201, which is 513.
		return	(ushort)( ( d1 << 8 | d0 ) & 0xffff );
	}

	// パックデータの取得。
	private int	GetPackTag( byte[] data, int idx )
	{
		// type(2バイト) , size(2バイト) , key(2バイト) , sum(2バイト)
		// = 8バイト
		ushort	type = GetUShort( data, idx );
		idx = idx + 2;
		ushort	size = GetUShort( data, idx );
		idx = idx + 2;
		ushort	key  = GetUShort( data, idx );
		idx = idx + 2;
		ushort	sum  = GetUShort( data, idx );
		idx = idx + 2;
		
		m_PackTag.m_Type = type;
		m_PackTag.m_Size = size;
		m_PackTag.m_Key  = key;
		m_PackTag.m_Sum  = sum;
		// Returns the index just past the header. The payload starts there, and the caller moves
		// on by m_PackTag.m_Size.
		return	idx;
	}

	// テーブルの作成。
	public void	MakeTable( byte[] data )
	{
		int			idx 		= 0;
		// The two leading 4-byte values are read and stepped over. The counts come from the packed
		// fields that follow them.
		int			m			= GetInt( data, idx );
		idx += 4;
		int			n			= GetInt( data, idx );
		idx += 4;
		
		TorrarioEIData	fieldEI	= new TorrarioEIData();
		TorrarioESData	fieldES	= new TorrarioESData();

		// カラム数
		idx = GetPackTag( data, idx );
		// The column count and the row count are applied and stepped over only when their fields
		// have type 0.
		if( m_PackTag.m_Type == 0 )
		{	// ei
			fieldEI.Set( data, idx, m_PackTag.m_Size, m_PackTag.m_Key, m_PackTag.m_Sum );
			m_ColumnCount = fieldEI.Get();

			idx = idx + m_PackTag.m_Size;
		}

		// 行数
		idx = GetPackTag( data, idx );
		if( m_PackTag.m_Type == 0 )
		{	// ei
			fieldEI.Set( data, idx, m_PackTag.m_Size, m_PackTag.m_Key, m_PackTag.m_Sum );
			m_RowCount = fieldEI.Get();
			
			idx = idx + m_PackTag.m_Size;
		}

		// カラム情報の作成
		m_Column = new GameExtTableColumn[ m_ColumnCount ];
		for( int i = 0; i < m_ColumnCount; i++ )
		{
			string		cname = string.Empty;
			int			ctype = 0;

			// 名称
			idx = GetPackTag( data, idx );
			if( m_PackTag.m_Type == 1 )
			{	// es
				fieldES.Set( data, idx, m_PackTag.m_Size, m_PackTag.m_Key, m_PackTag.m_Sum );
				cname = fieldES.Get();
			}

			// Unlike the counts, the name and type fields are always stepped over, whatever their
			// header type. A name field not of type 1 leaves the column name empty, and a type
			// field not of type 0 leaves the type at 0.
			idx = idx + m_PackTag.m_Size;
			
			// 型
			idx = GetPackTag( data, idx );
			if( m_PackTag.m_Type == 0 )
			{	// ei
				fieldEI.Set( data, idx, m_PackTag.m_Size, m_PackTag.m_Key, m_PackTag.m_Sum );
				ctype = fieldEI.Get();
			}
			
			idx = idx + m_PackTag.m_Size;
			
			// データ列作成
			GameExtTableColumn		column = new GameExtTableColumn( ctype, m_RowCount );
			m_Column[i] = column;
			column.m_Name = cname;
			
			// 変数列作成
			for( int j = 0; j < m_RowCount; j++ )
			{
				// 変数型
				idx = GetPackTag( data, idx );
				// Rows follow their column header directly, so the data is laid out column by
				// column. With 2 columns and 3 rows it holds name, type and 3 values, then name,
				// type and 3 values again.
				if( column.m_Type == 0 )
				{	// ei
					TorrarioEIData	t = new TorrarioEIData();
					t.Set( data, idx, m_PackTag.m_Size, m_PackTag.m_Key, m_PackTag.m_Sum );
					column.Add( t );
				}
			
				if( column.m_Type == 1 )
				{	// es
					TorrarioESData	t = new TorrarioESData();
					t.Set( data, idx, m_PackTag.m_Size, m_PackTag.m_Key, m_PackTag.m_Sum );
					column.Add( t );
				}

				idx = idx + m_PackTag.m_Size;
			}
		}
	}

	// カラム名から検索。
	private GameExtTableColumn	GetColumn( string name )
	{
		// The unnamed table that GameExtData.Get returns for unknown names answers every lookup
		// with the zero-row dummy column.
		if( m_Name.Equals( string.Empty ) )
		{
			return	m_DmColumn;
		}
		
		for( int i = 0; i < m_ColumnCount; i++ )
		{
			// Linear search by exact name, so if names repeat, the first column wins. An unknown
			// name yields the zero-row dummy column, whose reads give 0, an empty string or the
			// shared dummy objects.
			if( m_Column[i].m_Name.Equals( name ) )
			{
				return	m_Column[i];
			}
		}

		return	m_DmColumn;
	}


	// int１つ。
	public int	GetInt( string name, uint n )
	{
		GameExtTableColumn	col = GetColumn( name );
		return col.GetInt( n );
	}
	public TorrarioEIData	GetEIData( string name, uint n )
	{
		GameExtTableColumn	col = GetColumn( name );
		return col.GetEIData( n );
	}
	public string	GetStr( string name, uint n )
	{
		GameExtTableColumn	col = GetColumn( name );
		return	col.GetStr( n );
	}
	public TorrarioESData	GetESData( string name, uint n )
	{
		GameExtTableColumn	col = GetColumn( name );
		return	col.GetESData( n );
	}
}	// class GameExtTable

public sealed class GameExtData
{
//	========== Variables
	private static GameExtData			mInstance;
	
	private List<GameExtTable>		m_ExtList = new List<GameExtTable>();

	private GameExtTable				m_DammyExt = new GameExtTable( string.Empty );

//	========== Methods
	// コンストラクタ
	public GameExtData()
	{
	}

	public static GameExtData Instance
	{
		get 
		{
			// Created lazily on first access and shared for the rest of the run. This class has no
			// way to remove a table.
			if( mInstance == null )
			{
				mInstance = new GameExtData();
			}
			return mInstance; 
		}
	}

	// 初期化
	public void	Init()
	{
	}

	// テーブルの作成
	public	GameExtTable		CreateGameExtTable( string name, byte[] data )
	{
		GameExtTable		n_table = new GameExtTable( name );
		n_table.MakeTable( data );
		// Tables are appended without a name check. If the same name is created twice, Get keeps
		// returning the first one.
		m_ExtList.Add( n_table );
		return n_table;
	}

	// テーブルの取得。
	public GameExtTable	Get( string name )
	{
		foreach( GameExtTable table in m_ExtList )
		{
			if( table.GetName().Equals( name ) )
			{
				return	table;
			}
		}
		// Unknown names get one shared empty table whose row count is 0, so loops over it, as in
		// GoodsData.Create, do nothing.
		return m_DammyExt;
	}

}	// class GameExtData

}	// namespace Valrabex.GameData
