/*
 * Builds a search window for one area, with the AP cost, the framed area name, a chance gauge and
 * three background images that can be cycled. Opening grows the panel from a start point to its
 * own position by scaling and moving it together, and closing shrinks it back along the same line.
 * ChangePanel slides the next background in from the right over the current one and hides the old
 * one when it arrives. Update drives whichever of these is active, and Busy stays true until it
 * ends.
 */
using Torrario;
using Torrario.Common;
using Valrabex.GameData;

using UnityEngine;

namespace Valrabex.Serch
{
	// 探索パネルタスク
	public sealed class SerchPanel : TorrarioGameObject
	{
		SpriteRenderer	m_Spr;
		eSEQ			m_Seq;
		/// <summary>
		/// This is not opacity: it is the 0..1 factor that SetAlpha uses both as the scale and as
		/// the interpolation weight.
		/// </summary>
		float			m_Alpha;
		float			m_AlphaSpeed;
		float			m_AlphaMax;
		float			m_Wait;

		enum		eSEQ
		{
			DEFAULT,
			OPEN,
			CLOSE,
			CHANGE_PANEL,
		}

		GameObject		m_PanelPrimary;
		GameObject		m_PanelSecond;

		GameObject[]	m_PanelObj = new GameObject[3];

		int				m_PanelNo;

		/// <summary>
		/// parentZ is added to every child's world z and windowOfsY to every y, so the whole window
		/// shifts together.
		/// </summary>
		float			parentZ = 1.1f;


		float			windowOfsY = 1f;

		Vector3			m_PrimaryPos;

		Vector3			m_MoveFrom = new Vector3();
		Vector3			m_MoveTo   = new Vector3();

		// ------------------------------
		// 拡大率と位置セット
		// ------------------------------
		void	SetAlpha()
		{
			float	alpha = m_Alpha;
			SetScale( alpha );

			// At alpha 0 the panel has zero scale at m_MoveFrom, and at 1 it has full scale at
			// m_MoveTo; alpha 0.5 gives half scale halfway between.
			float	x = m_MoveFrom.x * (1f-alpha) + m_MoveTo.x * alpha;
			float	y = m_MoveFrom.y * (1f-alpha) + m_MoveTo.y * alpha;
			SetPositionX( x );
			SetPositionY( y );
		}

		// ------------------------------
		// 初期化
		// ------------------------------
		public void Init( AreaData areaData, Vector3 fromPos )
		{
			string		placeImage = areaData.GetPlaceImage();
			m_MoveFrom.x = fromPos.x;
			m_MoveFrom.y = fromPos.y;
			// The target is the panel's position when Init runs, so the caller places the panel
			// before calling Init.
			m_MoveTo.x = GetPositionX();
			m_MoveTo.y = GetPositionY();

			GameObject	orgObj;
			GameObject	obj;

			orgObj = ResourceManager.GetObject( "maskbg" );
			obj = GameObject.Instantiate( orgObj );
			obj.transform.SetParent( this.gameObject.transform );
			obj.transform.position = new Vector3( 4f, windowOfsY, -0.5f + parentZ );

			// ぼうけんにひつようなAP
			orgObj = ResourceManager.GetObject( "tansaku_useAP" );
			obj = GameObject.Instantiate( orgObj );
			obj.transform.SetParent( this.gameObject.transform );
			obj.transform.position = new Vector3( 2f, -2.8f + windowOfsY, -1.2f + parentZ );
			DrawNum		apNum = DrawNum.Create(
				obj,
				"number_ap",
				DrawNum.eALIGN.CENTER
			);
			apNum.SetPositionXYZ( 0f, -0.08f, -0.1f );
			apNum.SetNum( areaData.NeedAp().Get() );

			// 枠表示
			orgObj = ResourceManager.GetObject( "tansakuWindow" );
			GameObject	wObj = GameObject.Instantiate( orgObj );
			wObj.transform.SetParent( this.gameObject.transform );
			wObj.transform.position = new Vector3( 0f, windowOfsY, -5f + parentZ );

			// エリア名
			string		areaName = areaData.GetName();
			DrawText	nameText = DrawText.CreateTMP( wObj, DrawText.eALIGN.CENTER );
			nameText.SetFontSize( 30 );
			nameText.SetScale( 0.8f );
			nameText.SetText( areaName );
			nameText.SetColorARGB( 1f, 1f, 1f, 1f );
			nameText.SetPositionXYZ( 0f, 1.5f, -0.1f );

			ChanceGage.Create( wObj, areaData );

			for( int i=0; i<3; i++ )
			{
				// 背景
				orgObj = ResourceManager.GetObject( placeImage+i );
				m_PanelObj[i] = GameObject.Instantiate( orgObj );
				m_PanelObj[i].transform.SetParent( this.gameObject.transform );
				m_PanelObj[i].transform.position = new Vector3( 0f, windowOfsY, -4f + parentZ );

				m_PanelObj[i].SetActive( false );
			}

			// m_PanelNo starts at 0, so background 0 is shown first.
			m_PanelSecond = m_PanelObj[m_PanelNo];
			m_PanelSecond.SetActive( true );

			m_Alpha = 0f;
			m_AlphaSpeed = 0.1f;

			m_AlphaMax = 1f;
			SetAlpha();

			m_Seq = eSEQ.DEFAULT;
		}

		// ------------------------------
		// メインループ
		// ------------------------------
		void	Update()
		{
			switch( m_Seq )
			{
			case eSEQ.OPEN:
				m_Alpha += TorrarioSystem.FrameT( m_AlphaSpeed );
				if( m_AlphaMax<=m_Alpha )
				{
					m_Alpha = m_AlphaMax;
					m_Seq = eSEQ.DEFAULT;
				}
				SetAlpha();
				break;

			case eSEQ.CLOSE:
				m_Alpha -= TorrarioSystem.FrameT( m_AlphaSpeed );
				if( m_Alpha<=0f )
				{
					m_Alpha = 0f;
					m_Seq = eSEQ.DEFAULT;
				}
				SetAlpha();
				break;

			case eSEQ.CHANGE_PANEL:
				// The incoming panel moves left by FrameT(0.20f) per update from x=5; when it
				// reaches 0, the outgoing panel is hidden.
				m_PrimaryPos.x -= TorrarioSystem.FrameT( 0.20f );
				if( m_PrimaryPos.x<=0f )
				{
					m_PrimaryPos.x = 0f;
					m_PanelSecond.SetActive( false );
					m_Seq = eSEQ.DEFAULT;
				}
				m_PanelPrimary.transform.position = m_PrimaryPos;
				break;

			default:
				break;
			}
		}

		// ------------------------------
		// ウィンドウのYオフセット取得
		// ------------------------------
		public float	GetWindowOfsY()
		{
			return	windowOfsY;
		}

		// ------------------------------
		// ふたをあける
		// ------------------------------
		public void		Open()
		{
			m_Seq = eSEQ.OPEN;
		}

		// ------------------------------
		// ふたをしめる
		// ------------------------------
		public void		Close()
		{
			m_Seq = eSEQ.CLOSE;
		}

		public void		ChangePanel()
		{
			// The panel now on screen becomes the outgoing one and is reset to its rest position.
			m_PanelSecond = m_PanelObj[m_PanelNo];
			m_PanelSecond.transform.position = new Vector3( 0f, windowOfsY, -4f + parentZ );
			m_PanelSecond.SetActive( true );

			// The index wraps after 2 (2 becomes 0), so the incoming panel is the next one in the
			// cycle.
			if( (++m_PanelNo)>=3 )
			{
				m_PanelNo = 0;
			}

			m_PanelPrimary = m_PanelObj[m_PanelNo];
			m_PanelPrimary.SetActive( true );

			// The incoming panel starts 5 units to the right and 0.5 lower in z than the outgoing
			// panel at -4+parentZ.
			m_PrimaryPos = new Vector3( 5f, windowOfsY, -4.5f + parentZ );
			m_PanelPrimary.transform.position = m_PrimaryPos;

			m_Seq = eSEQ.CHANGE_PANEL;
		}

		// ------------------------------
		// ビジーか？
		// ------------------------------
		public bool Busy()
		{
			// This is true during OPEN, CLOSE and CHANGE_PANEL. Calling Open, Close or ChangePanel
			// replaces whatever sequence is running.
			return (m_Seq!=eSEQ.DEFAULT);
		}
	}
}
