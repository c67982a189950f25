/*
 * Runs the scrollable home map. Init builds the city image, one HomePanel per area, the guide, a
 * flick detector and two arrows, and Main handles taps and scrolling on each call. The map reacts
 * only after Reset, or after mapMoveMode is set to true, puts it in MOVE. Tapping an area switches
 * to BUSY and exposes that area through ToSerchMode and SerchArea. A scroll, started by a flick,
 * an arrow or an AutoMapMove request, runs until the city clamps at one end; there the arrow
 * leading back is shown and the position is saved to Status.
 */
using UnityEngine;
using Valrabex.GameData ;

namespace Valrabex.Home.Map
{
	public sealed class Task : Torrario.Common.ITorrarioTask
	{
		/// <summary>
		/// INIT ignores input, MOVE accepts taps and scrolls, and BUSY is entered after an area tap
		/// and stays until Reset or mapMoveMode changes it.
		/// </summary>
		enum eSEQ
		{
			INIT,
			MOVE,
			BUSY,
		}

		GameObject				m_CityObj ;
		float					m_cityW ;
		float					m_windowW ;
		Vector3					m_cityBasePos ;
		Vector3					m_cityPos ;
		Vector2					m_ScrollVec = new Vector2(0, 0) ;

		/// <summary>
		/// Left and right scroll limits for the city's x position in world units; pixel widths are
		/// scaled by 0.01.
		/// </summary>
		float					m_pos_xl ;
		float					m_pos_xr ;

		float					m_dec ;

		Torrario.TorrarioTouchFlick		m_Flick ;
		GameObject				m_GuideObj ;

		/// <summary>
		/// Index 0 is the right arrow and moves the city toward m_pos_xr; index 1 is the left arrow
		/// and moves it toward m_pos_xl.
		/// </summary>
		HomeMapArrow[]			m_HomeMapArrow = new HomeMapArrow[2] ;

		HomePanel[]				m_HomePanelArray ;
		bool					m_bMapMove ;

		bool					m_bSerchMode ;
		AreaData				m_SerchArea ;

		/// <summary>
		/// Pending auto scroll direction, +1 or -1, consumed on the next MOVE update that is not
		/// already scrolling; 0 means no request.
		/// </summary>
		int						m_AutoMapMove ;

		bool					m_bMapMoveBusy ;

		eSEQ					m_Seq ;

		public void Init( Torrario.Common.ITorrarioTaskControl con )
		{
			GameObject prefab = ResourceManager.GetObject( "home_city" ) ;
			m_CityObj = Object.Instantiate( prefab ) ;

			var renderer = m_CityObj.GetComponent<SpriteRenderer>() ;
			var baseRect = renderer.sprite.textureRect ;
			m_cityW = baseRect.width ;
			m_cityBasePos = m_CityObj.transform.position ;
			m_dec = 0.0f ;

			AreaData[] areaData = Area.GetAreaDataArray() ;
			uint areacnt = Area.GetAreaCount() ;
			m_HomePanelArray = new HomePanel[areacnt] ;
			for( uint i = 0; i<areacnt; i++ )
			{
				float posX = areaData[i].GetPanelPosX() ;
				float posY = areaData[i].GetPanelPosY() ;

				var work = new GameObject( "HomePanel" ) ;
				m_HomePanelArray[i] = work.AddComponent<HomePanel>() ;
				m_HomePanelArray[i].Init( areaData[i] ) ;
				m_HomePanelArray[i].SetParent( m_CityObj ) ;
				m_HomePanelArray[i].SetPositionXYZ( posX*0.01f, posY*0.01f, -0.05f ) ;
				// Panels stay hidden until Reset activates them.
				m_HomePanelArray[i].SetActive( false ) ;
			}

			prefab = ResourceManager.GetObject( "areaguid" ) ;
			m_GuideObj = Object.Instantiate( prefab ) ;
			m_GuideObj.transform.position = new Vector3( 0.0f, 3.3f, -2.5f ) ;
			m_GuideObj.SetActive( false ) ;

			m_windowW = Screen.GetDisplayScreenWidth() ;

			// Example: a 2000-pixel city on a 1000-pixel screen gives m_pos_xl = (1000 - 500) *
			// 0.01 = 5.0 and m_pos_xr = 5.0 - 10.0 = -5.0. These are the two x positions where one
			// edge of the city meets the same edge of the screen.
			m_pos_xl = ( (m_cityW*0.5f) - (m_windowW*0.5f) )*0.01f ;
			m_pos_xr = m_pos_xl - ( (m_cityW-m_windowW)*0.01f ) ;
			m_cityPos = new Vector3( m_pos_xl, 0.5f, -1.0f ) ;
			// A position saved by an earlier instance takes precedence; otherwise the starting
			// left end is saved so later instances reuse it.
			if( Status.IsMapPosSet() == true )
			{
				m_cityPos = Status.GetMapPos() ;
			}
			else
			{
				Status.SetMapPos( m_cityPos ) ;
			}

			prefab = ResourceManager.GetObject( "flickobj" ) ;
			GameObject flickObj = Object.Instantiate( prefab ) ;
			m_Flick = flickObj.GetComponent<Torrario.TorrarioTouchFlick>() ;
			m_Flick.SetName( "flick" ) ;

			{
				var work = new GameObject( "HomeMapArrow" ) ;
				m_HomeMapArrow[0] = work.AddComponent<HomeMapArrow>() ;
				m_HomeMapArrow[0].Init( false ) ;
				m_HomeMapArrow[0].SetPositionXYZ( 2.3f, -2.0f, -1.2f ) ;
			}
			{
				var work = new GameObject( "HomeMapArrow" ) ;
				m_HomeMapArrow[1] = work.AddComponent<HomeMapArrow>() ;
				m_HomeMapArrow[1].Init( true ) ;
				m_HomeMapArrow[1].SetPositionXYZ( -2.3f, -2.0f, -1.2f ) ;
			}


			Valrabex.Event.Tutorial1.Check() ;
		}
		public void Main( Torrario.Common.ITorrarioTaskControl con )
		{
			switch( m_Seq )
			{
			case eSEQ.INIT :
				break ;

			case eSEQ.MOVE :
				{
					if( m_bMapMoveBusy == false )
					{
						for( int i=0; i<m_HomePanelArray.Length; i++ )
						{
							// The inner break only leaves the panel loop; the rest of this branch
							// still runs in the same frame.
							if( m_HomePanelArray[i].IsButtonUp() == true )
							{
								// All panels lose touch, so no second area can be picked while
								// BUSY.
								for( int j=0; j<m_HomePanelArray.Length; j++ )
								{
									m_HomePanelArray[j].TouchEnable( false ) ;
								}
								m_bSerchMode = true ;
								m_SerchArea = m_HomePanelArray[i].GetAreaData() ;
								m_GuideObj.SetActive( false ) ;
								m_HomeMapArrow[0].Close() ;
								m_HomeMapArrow[1].Close() ;

								Valrabex.Common.Sound.SE_OK() ;

								Valrabex.Event.Tutorial1.Tuto1_First_Panel_Push() ;

								m_Seq = eSEQ.BUSY ;
								break ;
							}
						}

						// An auto scroll request takes the place of flick and arrow input for this
						// frame.
						if( m_AutoMapMove != 0 )
						{
							m_ScrollVec.x = m_AutoMapMove ;
							m_AutoMapMove = 0 ;
							m_bMapMoveBusy = true ;
						}


						if( m_bMapMoveBusy == false )
						{
							Vector2 mdelta ;

							mdelta = m_Flick.GetFlickVector() ;

							// A flick with more than 1 unit of horizontal movement starts a scroll
							// opposite to its sign; a positive x flick moves the city toward
							// m_pos_xr.
							if( Mathf.Abs( mdelta.x ) > 1.0f )
							{
								if( mdelta.x > 0.0f )
								{
									m_ScrollVec.x = -1.0f ;
								}
								else
								{
									m_ScrollVec.x = 1.0f ;
								}
								m_ScrollVec.y = 0;
								m_bMapMoveBusy = true ;
							}
							// An arrow press can overwrite the flick's direction in the same
							// frame.
							if( m_HomeMapArrow[0].IsButtonUp() == true )
							{
								m_bMapMoveBusy = true ;
								m_ScrollVec.x = -1.0f ;
							}
							else
							if( m_HomeMapArrow[1].IsButtonUp() == true )
							{
								m_bMapMoveBusy = true ;
								m_ScrollVec.x = 1.0f ;
							}
						}

						// Both arrows hide for the whole scroll; the clamp below reopens the one
						// for the end that is reached.
						if( m_bMapMoveBusy == true )
						{
							Valrabex.Common.Sound.SE_OK() ;
							m_HomeMapArrow[0].Close() ;
							m_HomeMapArrow[1].Close() ;
						}
					}
					else
					{
						// City x moves by 0.2 times the direction per step through FrameT; going
						// from 5.0 to -5.0 takes about 50 steps if FrameT returns its argument.
						m_cityPos[0] += Torrario.Common.TorrarioSystem.FrameT( m_ScrollVec.x *0.2f ) ;
						// A scroll ends only by clamping at a limit, which sets x exactly to that
						// limit.
						if( m_cityPos.x <= m_pos_xr )
						{
							m_cityPos.x = m_pos_xr ;
							m_bMapMoveBusy = false ;

							m_HomeMapArrow[1].Open() ;
							Status.SetMapPos( m_cityPos ) ;
						}
						if( m_cityPos.x >= m_pos_xl )
						{
							m_cityPos.x = m_pos_xl ;
							m_bMapMoveBusy = false ;

							m_HomeMapArrow[0].Open() ;
							Status.SetMapPos( m_cityPos ) ;
						}
						if( m_ScrollVec.x > 0.0f )
						{
							if( m_ScrollVec.x <= 0.0f )
							{
								m_ScrollVec.x = 0.0f ;
							}
						}
						else
						{
							if( m_ScrollVec.x >= 0.0f )
							{
								m_ScrollVec.x = 0.0f ;
							}
						}
					}
				}
				break ;
			}
			// The city position is written on every call, including in INIT and BUSY.
			m_CityObj.transform.localPosition = m_cityPos ;
		}
		public void Exit( Torrario.Common.ITorrarioTaskControl con )
		{
			Object.Destroy( m_CityObj ) ;
			Object.Destroy( m_GuideObj ) ;
			Object.Destroy( m_Flick.gameObject ) ;
			Object.Destroy( m_HomeMapArrow[0].gameObject ) ;
			Object.Destroy( m_HomeMapArrow[1].gameObject ) ;
		}
		/// <summary>
		/// Reset shows the panels and guide and enables input; it also clears search mode, so a new
		/// area can be picked.
		/// </summary>
		public void Reset()
		{
			m_bSerchMode = false ;
			for( int i=0; i<m_HomePanelArray.Length; i++ )
			{
				m_HomePanelArray[i].TouchEnable( true ) ;
				m_HomePanelArray[i].SetActive( true ) ;
			}
			m_bMapMove = true ;
			m_GuideObj.SetActive( true ) ;

			m_Seq = eSEQ.MOVE ;
		}
		public bool mapMoveMode
		{
			get
			{
				return m_bMapMove ;
			}
			// Turning move mode on re-enables panel touch and refreshes each panel's count, but
			// does not reactivate the panels. Turning it off disables panel and arrow touch and
			// parks the sequence in INIT.
			set
			{
				if( value == true )
				{
					for( int i=0; i<m_HomePanelArray.Length; i++ )
					{
						m_HomePanelArray[i].TouchEnable( true ) ;
						m_HomePanelArray[i].Reset() ;
					}
					m_bMapMove = true ;
					m_GuideObj.SetActive( true ) ;
					m_Seq = eSEQ.MOVE ;
				}
				else
				{
					for( int i=0; i<m_HomePanelArray.Length; i++ )
					{
						m_HomePanelArray[i].TouchEnable( false ) ;
					}
					m_bMapMove = false ;
					m_HomeMapArrow[1].TouchEnable( false ) ;
					m_HomeMapArrow[0].TouchEnable( false ) ;
					m_Seq = eSEQ.INIT ;
				}
			}
		}
		public bool ToSerchMode()
		{
			return m_bSerchMode ;
		}
		public AreaData SerchArea()
		{
			return m_SerchArea ;
		}
		public bool IsRight()
		{
			if( m_cityPos.x <= m_pos_xr )
			{
				return true ;
			}
			return false ;
		}
		public bool IsLeft()
		{
			if( m_cityPos.x >= m_pos_xl )
			{
				return true ;
			}
			return false ;
		}
		public bool IsMapMoveBusy()
		{
			return m_bMapMoveBusy ;
		}
		/// <summary>
		/// Left moves the city toward m_pos_xl and right moves it toward m_pos_xr, as arrows 1 and
		/// 0 do.
		/// </summary>
		public void AutoMapMoveLeft()
		{
			m_AutoMapMove = 1 ;
		}
		public void AutoMapMoveRight()
		{
			m_AutoMapMove = -1 ;
		}
		/// <summary>
		/// Shows the arrow that leads away from the end the city sits at; any x other than exactly
		/// m_pos_xr shows arrow 0.
		/// </summary>
		public void ArrowOpen()
		{
			if( m_cityPos.x == m_pos_xr )
			{
				m_HomeMapArrow[1].Open() ;
			}
			else
			{
				m_HomeMapArrow[0].Open() ;
			}
		}
		/// <summary>
		/// Relies on panel i having been built from area i in Init; returns the zero vector when
		/// the area is not in the array.
		/// </summary>
		public Vector3 GetPlatePosition( AreaData areaData )
		{
			Vector3 platePos = new Vector3() ;
			AreaData[] allAreas = Valrabex.GameData.Area.GetAreaDataArray() ;
			uint cnt = Valrabex.GameData.Area.GetAreaCount() ;
			for( uint i=0; i<cnt; i++ )
			{
				if( allAreas[i] == areaData )
				{
					Vector3 p = m_HomePanelArray[i].GetWorldPosition() ;
					platePos.x = p.x ;
					platePos.y = p.y ;
					platePos.z = p.z ;
					break ;
				}
			}
			return platePos ;
		}
	}
}
