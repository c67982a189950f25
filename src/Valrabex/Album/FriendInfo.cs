/*
 * Shows a friend's profile card that grows out of the tapped album icon and lets the player start
 * a battle against that friend. Init builds every sprite and text of the card under one root
 * object, using the icon's FriendData and load group, then sets the card to its opening sequence.
 * Update steps that sequence each frame: opening, then waiting for input, then either a no-AP
 * notice, closing, or an idle state once a battle has been paid for. Callers poll IsBusy and
 * IsBattle to learn whether the card has closed or a battle was chosen, and read GetFriendData for
 * the opponent.
 */
using UnityEngine;

using Torrario;
using Torrario.Common;
using Valrabex.GameData;
using Valrabex.Common.Effect;
using Valrabex.Common;
using Valrabex.Home;

namespace Valrabex.Album
{
	public sealed class FriendInfo : TorrarioGameObject
	{
		/// <summary>
		/// Root card object. Every sprite, button and text made in Init is parented to it, so
		/// hiding or destroying it removes the whole card.
		/// </summary>
		GameObject				m_InfoImg   = null;
		TorrarioTouchButton			m_CloseButton;
		TorrarioTouchButton			m_BattleButton;

		FriendData				m_friendData;

		HomeMovie				m_HomeMovie;

		enum eSEQ
		{
			DEFAULT,
			OPEN,
			MAIN,
			NO_AP,
			CLOSE,
		}

		bool					m_bBusy   = false;
		/// <summary>
		/// Set only after the AP cost has been taken; callers read it through IsBattle.
		/// </summary>
		bool					m_bBattle = false;

		/// <summary>
		/// Dimming background sprite whose alpha follows m_Alpha.
		/// </summary>
		SpriteRenderer			m_Spr = null;
		/// <summary>
		/// Shared progress of the open and close animations, from 0 (hidden on the icon) to 1
		/// (fully open at the centre). It drives both SetAlpha and ComputeTransition.
		/// </summary>
		float					m_Alpha;
		eSEQ					m_Seq;

		Vector3				m_FromPos;
		Vector3				m_ToPos;
		Color					m_Col;
		DrawNum				m_apNum  = null;
		/// <summary>
		/// Last AP value shown. It is compared every frame so the number is redrawn only when AP
		/// changes.
		/// </summary>
		int					m_Ap;

		void SetAlpha()
		{
			// The backdrop never goes above 75% opacity: at m_Alpha 1 the alpha is 0.75, and at
			// 0.5 it is 0.375.
			m_Col.a      = m_Alpha * .75f;
			m_Spr.color = m_Col;
		}

		void ComputeTransition()
		{
			// t eases the card from the icon position to the centre, while s peaks half way to
			// give a pop in scale. At m_Alpha 0, t and s are 0, so the card sits on the icon at
			// scale 0. At 0.5, t is about 0.707 and s is 1, so the scale is about 1.21. At 1, t is
			// 1 and s is about 0, giving scale 1 at the origin.
			float t = Mathf.Sin( Mathf.PI * 0.5f * m_Alpha );
			float s = Mathf.Sin( Mathf.PI * m_Alpha );
			float x = m_ToPos.x * t + m_FromPos.x * ( 1f - t );
			float y = m_ToPos.y * t + m_FromPos.y * ( 1f - t );
			SetPositionX( x );
			SetPositionY( y );
			float sc = t + s * .5f;
			SetScaleX( sc );
			SetScaleY( sc );
		}

		// Use this for initialization
		public void Init( IconButton iconButton )
		{
			Vector3	pos;
			Vector3	sc;

			// The icon must already hold its friend data and load group. The portrait chosen below
			// is fetched from that group, so IconLoadSet and the group's async load must have
			// finished first.
			m_friendData = iconButton.GetFriendData();

			string	stGroup   = iconButton.GetLoadGroup();

			m_FromPos = iconButton.GetPosition();
			m_ToPos   = new Vector3( 0f, 0f, 0f );
			m_Col     = new Color( 0, 0, 0, 0 );
			m_Alpha   = 0f;

			GameObject		objPrefab;
			objPrefab = ResourceManager.GetObject( "ALBUM", "album_cpbg" );
			m_InfoImg = Instantiate( objPrefab );
			m_InfoImg.transform.SetParent( transform );
			pos = new Vector3( 0, 0, -2f );
			m_InfoImg.transform.localPosition = pos;
			m_InfoImg.SetActive( true );

			objPrefab      = ResourceManager.GetObject( "botton_close" );
			GameObject gObj = Instantiate( objPrefab );
			m_CloseButton   = gObj.GetComponent<TorrarioTouchButton>();
			m_CloseButton.backKeyEnable = true;
			m_CloseButton.SetParent( m_InfoImg );
			m_CloseButton.SetPositionY( -3.4f );
			m_CloseButton.SetPositionZ( -0.1f );
			BTEffBoyon.Add( m_CloseButton );

			objPrefab    = ResourceManager.GetObject("ALBUM", "album_battle_start" );
			gObj         = Instantiate( objPrefab );
			m_BattleButton = gObj.GetComponent<TorrarioTouchButton>();
			m_BattleButton.SetParent( m_InfoImg );
			m_BattleButton.SetPositionXYZ( 1.7f, -2.71f, -0.1f );
			BTEffBoyon.Add( m_BattleButton );

			DrawText	draw_text;

			draw_text = DrawText.CreateTMP( m_InfoImg, DrawText.eALIGN.CENTER );
			draw_text.SetFontSize( 32 );
			draw_text.SetLineSpacing( .75f );
			draw_text.SetText( m_friendData.GetNickName() );
			draw_text.SetColorARGB( 1f, 0, 0, 0 );
			draw_text.SetPositionXYZ( 0, 3.1f, -.1f );

			// Shared left edge for the left-aligned profile fields below.
			float x = .57f;

			// name
			draw_text = DrawText.CreateTMP( m_InfoImg, DrawText.eALIGN.LEFT );
			draw_text.SetFontSize( 20 );
			draw_text.SetText( m_friendData.GetName() );
			draw_text.SetColorARGB( 1f, 0, 0, 0 );
			draw_text.SetPositionXYZ( x, 1.94f, -.1f );

			// name(phonetick)
			if( TorrarioSystem.CheckCurrentLanguage( TorrarioSystem.eLANGUAGE.JA ) )
			{
				draw_text = DrawText.CreateTMP( m_InfoImg, DrawText.eALIGN.LEFT );
				draw_text.SetFontSize( 14 );
				draw_text.SetText( m_friendData.GetPhonetick() );
				draw_text.SetColorARGB( 1f, 0, 0, 0 );
				draw_text.SetPositionXYZ( x, 2.15f, -.1f );
			}

			draw_text = DrawText.CreateTMP( m_InfoImg, DrawText.eALIGN.LEFT );
			draw_text.SetFontSize( 18 );
			if( TorrarioSystem.CheckCurrentLanguage( TorrarioSystem.eLANGUAGE.JA ) )
			{
				draw_text.SetText( m_friendData.GetAge().Get() +"才" );
			}
			else
			{
				draw_text.SetText( m_friendData.GetAge().Get().ToString() );
			}

			draw_text.SetColorARGB( 1f, 0, 0, 0 );
			draw_text.SetPositionXYZ( x, 1.47f, -.1f );

			// gender
			draw_text = DrawText.CreateTMP( m_InfoImg, DrawText.eALIGN.LEFT );
			draw_text.SetFontSize( 18 );
			if( TorrarioSystem.CheckCurrentLanguage( TorrarioSystem.eLANGUAGE.JA ) )
			{
				// A sex value of 1 picks the male label; any other value picks the female one.
				if( m_friendData.GetSex().Get() == 1 )
				{
					draw_text.SetText( "男" );
				}
				else
				{
					draw_text.SetText( "女" );
				}
			}
			else
			{
				if( m_friendData.GetSex().Get() == 1 )
				{
					draw_text.SetText( "Male" );
				}
				else
				{
					draw_text.SetText( "Female" );
				}
			}
			draw_text.SetColorARGB( 1f, 0f, 0f, 0f );
			draw_text.SetPositionXYZ( x, 1.22f, -0.1f );

			// favorite
			draw_text = DrawText.CreateTMP( m_InfoImg, DrawText.eALIGN.LEFT );
			draw_text.SetFontSize( 18 );
			draw_text.SetText( m_friendData.GetFavorite() );
			draw_text.SetColorARGB( 1f, 0f, 0f, 0f );
			draw_text.SetPositionXYZ( x, .72f, -0.1f );

			// dislike
			draw_text = DrawText.CreateTMP( m_InfoImg, DrawText.eALIGN.LEFT );
			draw_text.SetFontSize( 18 );
			draw_text.SetText( m_friendData.GetDislike() );
			draw_text.SetColorARGB( 1f, 0f, 0f, 0f );
			draw_text.SetPositionXYZ( x, .217f, -0.1f );

			// area
			draw_text = DrawText.CreateTMP( m_InfoImg, DrawText.eALIGN.LEFT );
			draw_text.SetFontSize( 18 );
			draw_text.SetText( m_friendData.GetAreaData().GetName() );
			draw_text.SetColorARGB( 1f, 0f, 0f, 0f );
			draw_text.SetPositionXYZ( x, -.5f, -0.1f );

			// profile
			draw_text = DrawText.CreateTMP( m_InfoImg, DrawText.eALIGN.TOP_LEFT );
			draw_text.SetFontSize( 22 );
			draw_text.SetLineSpacing( .75f );
			draw_text.SetText( m_friendData.GetProfile() );
			draw_text.SetColorARGB( 1f, 0f, 0f, 0f );
			draw_text.SetPositionXYZ( -2.2f, -1.02f, -0.1f );

			string stImage = m_friendData.GetImage();
			string stImage2 = m_friendData.GetImage2();
			// When a second image name is set, it replaces the first, with an _en suffix outside
			// Japanese. IconButton.IconLoadSet registers the same names in the same group, so the
			// two choices must stay in step.
			if( stImage2.Length > 0 )
			{
				if( !TorrarioSystem.CheckCurrentLanguage( TorrarioSystem.eLANGUAGE.JA ) )
				{
					stImage = stImage2 +"_en";
				}
				else
				{
					stImage = stImage2;
				}
			}
			objPrefab  = ResourceManager.GetObject( stGroup, stImage );
			gObj       = Instantiate( objPrefab );
			gObj.transform.SetParent( m_InfoImg.transform );
			pos = new Vector3( -1.32f, .9f, -.1f );
			gObj.transform.localPosition = pos;

			string	stName = "result_ratD";
			// Rank 0 maps to A, 1 to B and 2 to C; any other value, for example 3, falls through
			// to D.
			uint	batt = m_friendData.GetBattleRank();
			if( batt == 2 )
			{
				stName = "result_ratC";
			}
			if( batt == 1 )
			{
				stName = "result_ratB";
			}
			if( batt == 0 )
			{
				stName = "result_ratA";
			}
			objPrefab = ResourceManager.GetObject( stName );
			gObj      = Instantiate( objPrefab );
			gObj.transform.SetParent( m_InfoImg.transform );
			pos = new Vector3( -1.7f, -2.77f, -0.1f );
			gObj.transform.localPosition = pos;
			sc = new Vector3( .55f, .55f, 1f );
			gObj.transform.localScale = sc;

			DrawNum drawNum = DrawNum.Create( m_InfoImg, "number_ap", DrawNum.eALIGN.CENTER );
			drawNum.SetPositionXYZ( -0.725f, -2.77f, -0.1f );
			drawNum.SetScale( 1.3f );
			drawNum.SetNum( m_friendData.GetBatteStroke().Get() );

			m_apNum = DrawNum.Create( m_InfoImg, "number_ap", DrawNum.eALIGN.LEFT );
			m_apNum.SetPositionXYZ( .82f, -2.88f, -.1f );
			m_apNum.SetScale( .8f );
			// Current AP shown beside the battle button; Update keeps it current.
			m_Ap = Manage.GetAP().Get();
			m_apNum.SetNum( m_Ap );

			// shop bg
			objPrefab  = ResourceManager.GetObject( "shopbg" );
			gObj       = Instantiate( objPrefab );
			gObj.transform.SetParent( m_InfoImg.transform );
			pos = new Vector3( 0, 0, .1f );
			gObj.transform.localPosition = pos;
			m_Spr      = gObj.GetComponent<SpriteRenderer>();

			// Applied once here so the first frame shows the card hidden and collapsed on the
			// icon, not at full size.
			SetAlpha();
			ComputeTransition();

			m_Seq = eSEQ.OPEN;
			// Busy from the start, so the caller waits until the card has closed.
			m_bBusy = true;
			m_bBattle = false;
		}

		void Update()
		{
			switch( m_Seq )
			{
				case eSEQ.OPEN:
				{
					// m_Alpha grows by FrameT(0.05f) each frame and is clamped at 1, where input
					// handling begins.
					m_Alpha += TorrarioSystem.FrameT( 0.05f );
					if( m_Alpha >= 1f )
					{
						m_Alpha = 1f;
						m_Seq = eSEQ.MAIN;
					}
					SetAlpha();
					ComputeTransition();
					break;
				}

				case eSEQ.MAIN:
				{
					if( m_CloseButton.IsButtonUp() )
					{
						Sound.SE_CANCEL();
						m_Seq = eSEQ.CLOSE;
					}
					else if( m_BattleButton.IsButtonUp() )
					{
						// The battle button is disabled and greyed at once, so a single tap cannot
						// be acted on twice while the result plays out.
						m_BattleButton.touchEnable = false;
						m_BattleButton.SetColorARGB( 1, .5f, .5f, .5f );
						uint ap = (uint)Manage.GetAP().Get();
						// Below 20 AP a HomeMovie is shown instead of a battle, and the button
						// stays disabled until the movie ends.
						if( ap < 20 )
						{
							Sound.SE_ERROR();

							GameObject   gObj = new GameObject( "HomeMovie" );
							m_HomeMovie       = gObj.AddComponent<HomeMovie>();
							m_HomeMovie.Init( true );
							m_Seq = eSEQ.NO_AP;
						}
						else
						{
							Sound.SE_OK();
							m_bBattle = true;

							// Once AP is deducted the sequence goes idle. m_bBusy stays true and
							// IsBattle reports true, so the card stays open for the caller to act
							// on.
							Manage.DecAP( NData.m_n20 );

							m_Seq = eSEQ.DEFAULT;
						}
					}
					break;
				}

				case eSEQ.NO_AP:
				{
					   // When the movie finishes, it is destroyed and the battle button is
					   // re-enabled at full colour, returning to input handling.
					   if( m_HomeMovie.IsBusy() == false )
					   {
						   Destroy( m_HomeMovie.gameObject );
						   m_HomeMovie = null;

						   m_BattleButton.touchEnable = true;
						   m_BattleButton.SetColorARGB( 1, 1, 1, 1 );
						   m_Seq = eSEQ.MAIN;
					   }
					   break;
				}

				case eSEQ.CLOSE:
				{
					// Reverses the opening: the card shrinks back toward the icon. Only at 0 is
					// the card hidden and the busy flag cleared.
					m_Alpha -= TorrarioSystem.FrameT( 0.05f );
					if( m_Alpha <= 0 )
					{
						m_Alpha = 0;
						m_Seq = eSEQ.DEFAULT;
						m_bBusy = false;
						m_InfoImg.SetActive( false );
					}
					SetAlpha();
					ComputeTransition();
					break;
				}

				default:
				{
					break;
				}
			}

			// Runs in every state, so AP changes made elsewhere, including the deduction above,
			// show on the card.
			if( m_Ap != Manage.GetAP().Get() )
			{
				m_Ap = Manage.GetAP().Get();
				m_apNum.SetNum( m_Ap );
			}
		}

		void OnDestroy()
		{
			// The card is parented to this object but is also destroyed explicitly here.
			Destroy( m_InfoImg );
		}

		public bool IsBusy()
		{
			return m_bBusy;
		}

		public bool IsBattle()
		{
			return m_bBattle;
		}

		public FriendData GetFriendData()
		{
			return m_friendData;
		}
	}
}
