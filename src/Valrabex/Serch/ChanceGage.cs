/*
 * Draws a gauge of up to twenty segments and a chance marker that reflect an area's current CP
 * value. A single instance is kept in a static field: Create rebuilds it under a parent object,
 * and the static SetCp redraws that instance after the CP value changes. When the area's
 * GetNoFriendCount is zero, no gauge is built and SetCp does nothing.
 */
using UnityEngine;
using Torrario;
using Torrario.Common;
using Valrabex;
using Valrabex.GameData;
using Valrabex.Common.Effect;

namespace Valrabex.Serch
{
	// チャンスゲージ
	public class ChanceGage : Torrario.Common.TorrarioGameObject
	{
		/// <summary>
		/// Holds only the most recent Create result and is cleared at the start of each Create.
		/// </summary>
		static ChanceGage	m_cg;
		AreaData			m_areaData;

		static readonly int	_MAX_GAGE = 20;	// ゲージ最大数

		uint				m_Wait;

		GameObject			m_GagePlateObj;
		GameObject			m_ChanceObj;
		GameObject[]		m_GageObj = new GameObject[_MAX_GAGE];

		// ------------------------------
		// 初期化
		// ------------------------------
		void Init( AreaData areaData )
		{
			m_areaData = areaData;

			GameObject orgObj = ResourceManager.GetObject( "gage_chance1" );
			GameObject obj = GameObject.Instantiate( orgObj );
			obj.transform.SetParent( this.transform );
			obj.transform.localPosition = new Vector3( 0f, 0f, 0f );
			m_GagePlateObj = obj;

			float		posx = -1.525f;
			// Segments start at x=-1.525 and step 0.16, so the twentieth sits at
			// -1.525+19*0.16=1.515; all of them start hidden.
			for( int i=0; i<_MAX_GAGE; i++ )
			{
				orgObj = ResourceManager.GetObject( "gage_chance2" );
				obj = GameObject.Instantiate( orgObj );
				obj.transform.SetParent( m_GagePlateObj.transform );
				obj.transform.localPosition = new Vector3( posx, 0f, -0.1f );
				m_GageObj[i] = obj;
				m_GageObj[i].SetActive( false );

				posx += 0.16f;
			}
			orgObj = ResourceManager.GetObject( "gage_chance3" );
			obj = GameObject.Instantiate( orgObj );
			obj.transform.SetParent( m_GagePlateObj.transform );
			obj.transform.localPosition = new Vector3( 0f, 0f, -0.2f );
			m_ChanceObj = obj;
			m_ChanceObj.SetActive( false );

			m_Wait = 60;
			SetGage();
		}

		void SetGage()
		{
			int		nowcp = m_areaData.GetCurrentCp().Get();
			int		i;

			// Every segment is hidden first, so a lower CP than before switches off the extra
			// ones; for example, CP 5 shows segments 0 to 4.
			for( i=0; i<_MAX_GAGE; i++ )
			{
				m_GageObj[i].SetActive( false );
			}
			for( i=0; i<nowcp; i++ )
			{
				m_GageObj[i].SetActive( true );
			}
			m_ChanceObj.SetActive( m_areaData.IsCpChance() );
		}

		void Start ()
		{
		}

		void Awake ()
		{
		}
		
		void Update ()
		{
		}

		// ------------------------------
		static public void Create( GameObject parent, AreaData areaData )
		{
			m_cg = null;
			if( areaData.GetNoFriendCount()==0 )
			{
				return;
			}
			GameObject		go = new GameObject( "ChanceGage" );
			m_cg = go.AddComponent<ChanceGage>();
			m_cg.SetParent( parent );
			m_cg.transform.localPosition = new Vector3( 0f, -1.5f, -0.1f );
			m_cg.Init( areaData );
		}

		// ------------------------------
		static public void SetCp()
		{
			if( m_cg==null )
			{
				return;
			}
			m_cg.SetGage();
		}
	}
}
