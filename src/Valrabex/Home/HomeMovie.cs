/*
 * Runs the modal panel that offers a rewarded movie ad for AP. Init builds the panel, its two
 * buttons, a fading background and an error panel, and Update drives a state machine from opening,
 * through the ad, to closing. While the panel is up, touches below MOVIE_MENU priority are
 * disabled under the key "movieMenu", and that restriction is lifted only when the sequence
 * reaches EXIT. A finished movie with SHOW_MOVIE status adds the max-AP value. A failed start
 * hides the panel, shows the error panel, then reopens the panel and returns to the button choice.
 * Callers poll IsBusy, which stays true from Init until EXIT completes.
 */
using UnityEngine;


namespace Valrabex.Home
{
	public sealed class HomeMovie : Torrario.Common.TorrarioGameObject
	{
		/// <summary>
		/// Update steps through these in order. MOVIE_ERROR_OPEN and MOVIE_ERROR loop back to OPEN,
		/// and END has no case, so Update does nothing once it is reached.
		/// </summary>
		enum eSEQ
		{
			INIT,
			OPEN,
			MAIN,
			MOVIE,
			MOVIE_CHECK,
			MOVIE_ERROR_OPEN,
			MOVIE_ERROR,
			CLOSE,
			EXIT,
			END,
		};

		GameObject				m_PanelObj ;
		Torrario.TorrarioTouchButton		m_BtMovie ;
		Torrario.TorrarioTouchButton		m_BtClose ;

		eSEQ					m_Seq ;
		/// <summary>
		/// Set by Init; when true, INIT waits for the NO_AP status message to stop being busy
		/// before opening the panel.
		/// </summary>
		bool					m_bDispMessage ;
		/// <summary>
		/// True from Init until EXIT has seen both the panel and the background finish closing;
		/// read through IsBusy.
		/// </summary>
		bool					m_bBusy ;
		
		Valrabex.Common.WholeBg		m_Bg ;
		Valrabex.Common.Effect.WEffBoyon	m_PanelOpen ;
		
		MovieErrorPanel		m_MovieErrorPanel ;

		public HomeMovie()
		{
		}
		/// <summary>
		/// Must be called once before the first Update, because Update uses the panel effect,
		/// background, buttons and error panel built here.
		/// </summary>
		public void Init( bool bDispMessage )
		{
			m_bDispMessage = bDispMessage ;
			m_bBusy = true ;
			SetPositionZ( -9.2f ) ;

			GameObject prefab ;
			GameObject childObj ;

			prefab = ResourceManager.GetObject( "mov_panel" ) ; 
			m_PanelObj = GameObject.Instantiate( prefab ) ;

			m_PanelObj.transform.SetParent( this.transform ) ;
			{
				Vector3 pos = new Vector3( 0.0f, 0.0f, -0.01f ) ;
				m_PanelObj.transform.localPosition = pos;
			}
			
			// The panel gets its own TorrarioGameObject at scale 0 so that WEffBoyon can grow it
			// in when Open is called.
			var classObj = m_PanelObj.AddComponent<Torrario.Common.TorrarioGameObject>() ;
			m_PanelObj.transform.SetParent( this.transform ) ;
			classObj.SetScale( 0.0f ) ;
			m_PanelOpen = Valrabex.Common.Effect.WEffBoyon.Add( classObj ) ;

			{
				var renderer = m_PanelObj.GetComponent<Renderer>() ;
				renderer.sortingLayerName = "Default+1" ;
			}

			prefab = ResourceManager.GetObject( "mov_panel_text" ) ; 
			childObj = GameObject.Instantiate( prefab ) ;
			{
				var renderer = childObj.GetComponent<Renderer>() ;
				renderer.sortingLayerName = "Default+1" ;
			}
			childObj.transform.SetParent( m_PanelObj.transform ) ;
			{
				Vector3 pos = new Vector3( 0.0f, 1.5f, -0.1f ) ;
				childObj.transform.localPosition = pos ;
			}
			prefab = ResourceManager.GetObject( "botton_close" ) ; 
			childObj = GameObject.Instantiate( prefab ) ;
			{
				var renderer = childObj.GetComponent<Renderer>() ;
				renderer.sortingLayerName = "Default+1" ;
			}
			
			m_BtClose = childObj.GetComponent<Torrario.TorrarioTouchButton>() ;
			m_BtClose.SetParent( m_PanelObj ) ;
			m_BtClose.backKeyEnable = true ;
			m_BtClose.SetPositionXYZ( 0.0f, -2.5f, -0.1f ) ;
			m_BtClose.touchPriority = Valrabex.Common.TouchPriority.MOVIE_MENU ;

			Valrabex.Common.Effect.BTEffBoyon.Add( m_BtClose ) ;

			prefab = ResourceManager.GetObject( "botton_mov2" ) ;
			childObj = GameObject.Instantiate( prefab ) ;
			{
				var renderer = childObj.GetComponent<Renderer>() ;
				renderer.sortingLayerName = "Default+1" ;
			}
			
			m_BtMovie = childObj.GetComponent<Torrario.TorrarioTouchButton>() ;
			m_BtMovie.SetParent( m_PanelObj ) ;
			m_BtMovie.SetPositionXYZ( 0.0f, -0.2f, -0.1f ) ;
			m_BtMovie.touchPriority = Valrabex.Common.TouchPriority.MOVIE_MENU ;
		
			Valrabex.Common.Effect.BTEffBoyon.Add( m_BtMovie ) ;
		
			// Both buttons use MOVIE_MENU priority, so after this call only this panel responds to
			// touch; TouchDisablePriorityClear with the same key undoes it in EXIT.
			Torrario.TorrarioTouchControll.TouchDisableLessPriority( "movieMenu", Valrabex.Common.TouchPriority.MOVIE_MENU ) ;

			if( m_bDispMessage == true )
			{
				StatusMessage.Req( StatusMessage.eTYPE.NO_AP ) ;
			}
			{
				var work = new GameObject( "Valrabex.Common.WholeBg" ) ;
				m_Bg = work.AddComponent<Valrabex.Common.WholeBg>() ;
				m_Bg.SetParent( this.gameObject ) ;
				m_Bg.Init( "Default+1" );
				m_Bg.SetAlphaSpeed( 0.08f );
				m_Bg.SetMaxAlpha( Valrabex.Common.Set.BG_FADE_MAX );
				m_Bg.SetPositionXYZ( 0.0f, 0.0f, 0.0f ) ;
			}
			{
				var work = new GameObject( "MovieErrorPanel" ) ;
				m_MovieErrorPanel = work.AddComponent<MovieErrorPanel>() ;
				m_MovieErrorPanel.SetParent( this.gameObject ) ;
				m_MovieErrorPanel.Init() ;
			}
		}
		void Update()
		{
			switch( m_Seq )
			{
			case eSEQ.INIT :
				{
					if( m_bDispMessage == true )
					{
						if( StatusMessage.IsBusy() == true )
						{
							return ;
						}
					}
					// The panel and background open together, and OPEN waits until neither is
					// busy.
					m_PanelOpen.Open() ;
					m_Bg.Open() ;
					m_Seq = eSEQ.OPEN ;
				}
				break ;
			case eSEQ.OPEN :
				if( m_PanelOpen.Busy() == true )
				{
					break ;
				}
				if( m_Bg.Busy() == true )
				{
					break ;
				}
				m_Seq = eSEQ.MAIN ;
				break ;
			case eSEQ.MAIN :
				// Close is checked first, so if both buttons report up in the same frame the panel
				// closes.
				if( m_BtClose.IsButtonUp() == true )
				{
					Valrabex.Common.Sound.SE_CANCEL() ;
					m_Seq = eSEQ.CLOSE ;
				}
				else
				if( m_BtMovie.IsButtonUp() == true )
				{
					Valrabex.Common.Sound.SE_OK() ;
					// When Show returns false no movie starts, and the panel closes without
					// granting AP.
					if( Valrabex.Common.Ad.Movie.Show() == true )
					{
						// Banner and music are suspended only while an ad is attempted; both
						// exits, the failure branch of MOVIE_CHECK and the end of MOVIE, restore
						// them.
						Valrabex.Common.Ad.DismissBanner() ;
						Valrabex.Common.Sound.MusicPause() ;
						m_Seq = eSEQ.MOVIE_CHECK ;
					}
					else
					{
						m_Seq = eSEQ.CLOSE ;
					}
				}
				break ;
			case eSEQ.MOVIE_CHECK :
				{
					// Playing() returns 0 while waiting, a positive value once playing, and a
					// negative value on failure. On failure the banner and music come back and the
					// panel closes before the error panel is shown.
					int ret = Valrabex.Common.Ad.Movie.Playing() ;
					if( ret == 0 )
					{
						//wait
					}
					else
					if( ret >= 1 )
					{
						m_Seq = eSEQ.MOVIE ;
					}
					else
					{
						Valrabex.Common.Ad.ShowBanner() ;
						Valrabex.Common.Sound.MusicContinue() ;
						m_PanelOpen.Close() ;
						m_Seq = eSEQ.MOVIE_ERROR_OPEN ;
					}
				}
				break ;
			case eSEQ.MOVIE_ERROR_OPEN :
				// The error panel opens only after the main panel has finished shrinking; the
				// background stays open through the whole error loop.
				if( m_PanelOpen.Busy() == true )
				{
					break ;
				}
				m_MovieErrorPanel.Open() ;
				m_Seq = eSEQ.MOVIE_ERROR ;
				break ;
			case eSEQ.MOVIE_ERROR :
				if( m_MovieErrorPanel.IsBusy() == true )
				{
					break ;
				}
				// Reopens the panel and goes back through OPEN to MAIN, so the player can try
				// again or close.
				m_PanelOpen.Open() ;
				m_Seq = eSEQ.OPEN ;
				break ;
			case eSEQ.MOVIE :
				{
					if( Valrabex.Common.Ad.Movie.Busy() == true )
					{
						break ;
					}
					Valrabex.Common.Ad.ShowBanner() ;
					Valrabex.Common.Sound.MusicContinue() ;
					// AP is granted only when the ad reports SHOW_MOVIE after finishing; any other
					// status closes the panel with nothing added.
					if( Valrabex.Common.Ad.Movie.GetStatus() == Valrabex.Common.Ad.Movie.eSTATUS.SHOW_MOVIE )
					{
						Valrabex.GameData.Manage.AddAP( Valrabex.GameData.Manage.GetMaxAP() ) ;
					}
					m_Seq = eSEQ.CLOSE ;
				}
				break ;
			case eSEQ.CLOSE :
				m_PanelOpen.Close() ;
				m_Bg.Close( 0 ) ;
				m_Seq = eSEQ.EXIT ;
				break ;
			case eSEQ.EXIT :
				if( m_PanelOpen.Busy() == true )
				{
					break ;
				}
				if( m_Bg.Busy() == true )
				{
					break ;
				}
				Torrario.TorrarioTouchControll.TouchDisablePriorityClear( "movieMenu" ) ;
				// Busy is cleared last, so a caller polling IsBusy sees false only after the touch
				// restriction is lifted and both fades have ended.
				m_bBusy = false ;
				m_Seq = eSEQ.END ;
				break ;
			}
		}
		void OnDestroy()
		{
			Object.Destroy( m_PanelObj ) ;
		}
		public bool IsBusy()
		{
			return m_bBusy ;
		}
	}
}
