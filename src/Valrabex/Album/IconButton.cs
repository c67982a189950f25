/*
 * One cell of the album grid, for the friend at a given array index. Init picks the friend and a
 * per-cell load group named from the index, and IconLoadSet registers the friend's portrait
 * prefabs in that group. CreateIcon builds the frame and number, then either a locked placeholder
 * or the rank badge, portrait and new badge. DestroyIcon removes what was built and unloads the
 * group, and FriendInfo later reads GetFriendData and GetLoadGroup from this cell to build its
 * card.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Torrario;
using Torrario.Common;
using Valrabex.GameData;
using Valrabex.Common;

namespace Valrabex.Album
{
	public sealed class IconButton : TorrarioTouchButton
	{
		/// <summary>
		/// True only when the friend is already the player's friend; it decides between locked and
		/// revealed artwork.
		/// </summary>
		public bool					m_bOpen;
		GameObject					m_Img;
		GameObject					m_IconImg;
		FriendData					m_friendData;

		uint						m_Idx;

		string						m_stLoadGroup;

		bool IsMyFriend()
		{
			return m_friendData.IsMyFriend();
		}

		IEnumerator ImageCreate()
		{
			GameObject prefab = ResourceManager.GetObject( "ALBUM", "album_cp001" );
			m_Img             = Instantiate( prefab );
			m_Img.transform.SetParent( transform );
			Vector3 pos = new Vector3( 0f, 0f, 0f );
			m_Img.transform.localPosition = pos;
			m_Img.SetActive( true );

			yield return null;

			DrawNum drawNum = DrawNum.Create( m_Img, "number_ap", DrawNum.eALIGN.CENTER );
			drawNum.SetScale( .8f );
			drawNum.SetPositionXYZ( -0.55f, 0.4f,  -0.1f );
			// Shows m_Idx + 1, so index 0 is displayed as number 1, with 3 digits requested.
			drawNum.SetNumMaxDigitFillZero( m_Idx + 1, 3 );

			yield return null;

			m_IconImg = null;
			if( !m_bOpen )
			{
				prefab = ResourceManager.GetObject( "ALBUM", "album_cp002" );
				GameObject   gObj = Instantiate( prefab );
				gObj.transform.SetParent( m_Img.transform );
				pos = new Vector3( .2f, 0f, -0.1f );
				gObj.transform.localPosition = pos;
			}
			else
			{
				// Same rank mapping as FriendInfo: 0 is A, 1 is B, 2 is C, and anything else is D.
				string	stName = "result_ratD";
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

				prefab = ResourceManager.GetObject( stName );
				GameObject   gObj = Instantiate( prefab );
				gObj.transform.SetParent( m_Img.transform );
				pos = new Vector3( -0.55f, -0.28f, -0.1f );
				gObj.transform.localPosition = pos;
				Vector3 sc = new Vector3( .5f, .5f, 1f );
				gObj.transform.localScale = sc;
			}
		}

		public void Init( uint idx )
		{
			m_Idx        = idx;
			// Index 7 gives the group ALBUMICON7. Each cell has its own group, so each can be
			// unloaded on its own.
			m_stLoadGroup = "ALBUMICON" + m_Idx;
			m_IconImg    = null;
		
			m_friendData = Friend.GetFriendDataWithArrayIdx( idx );

			m_bOpen      = false;

			if( IsMyFriend() )
			{
				m_bOpen = true;
			}
		}

		new void Start()
		{
			base.Start();
		}

		public FriendData GetFriendData()
		{
			return m_friendData;
		}

		public void TouchEnable( bool bEnable )
		{
			touchEnable = bEnable;
		}

		public void IconLoadSet()
		{
			string	stImage   = m_friendData.GetImage();
			// Registers the prefab under its image name, so later lookups use the bare name as the
			// key. The second image follows the same language rule as FriendInfo.
			ResourceManager.AddResObjectWithGroup( m_stLoadGroup, stImage, "Prefabs/friend/" + stImage );
			string	stImage2 = m_friendData.GetImage2();
			if( stImage2.Length > 0 )
			{
				if( !TorrarioSystem.CheckCurrentLanguage( TorrarioSystem.eLANGUAGE.JA ) )
				{
					ResourceManager.AddResObjectWithGroup( m_stLoadGroup, stImage2 +"_en", "Prefabs/friend/" + stImage2 +"_en" );
				}
				else
				{
					ResourceManager.AddResObjectWithGroup( m_stLoadGroup, stImage2, "Prefabs/friend/" + stImage2 );
				}
			}
		}

		IEnumerator CreateIconCoroutine()
		{
			if( m_bOpen )
			{
				// Waits frame by frame for the group's async load before instancing the portrait;
				// locked cells load nothing here.
				ResourceManager.LoadAsyncGroup( m_stLoadGroup );
				while( ResourceManager.LoadBusyGroup( m_stLoadGroup ) )
				{
					yield return null;
				}

				string	stImage   = m_friendData.GetImage();
				GameObject  prefab  = ResourceManager.GetObject( m_stLoadGroup, stImage );
				GameObject  gObj   = Instantiate( prefab );
				m_IconImg = gObj;
				// m_Img is set by ImageCreate before its first yield, and that coroutine is
				// started first, so m_Img already exists when this line runs.
				gObj.transform.SetParent( m_Img.transform );
				Vector3 pos = new Vector3( .2f, 0f, -0.1f );
				gObj.transform.localPosition = pos;
				Vector3 sc = new Vector3( .4f, .4f, 1f );
				gObj.transform.localScale = sc;

				// new badge
				GameObject gNObj = new GameObject("Common.Newbadge");
				Newbadge  nb    = gNObj.AddComponent<Newbadge>();
				nb.SetParent( m_IconImg );
				nb.Init( m_friendData.GetNewID() );
				nb.SetPositionXYZ( -2.5f, 1.8f, -.01f );
				nb.SetScale( 2.5f );

			}
		}

		public void CreateIcon()
		{
			// Both coroutines are started by name, so renaming either coroutine method breaks
			// these calls.
			StartCoroutine( "ImageCreate" );
			StartCoroutine( "CreateIconCoroutine" );
		}

		public void DestroyIcon()
		{
			if( m_IconImg != null )
			{
				Destroy( m_IconImg );
				m_IconImg = null;
			}
			if( m_Img != null )
			{
				Destroy( m_Img );
				m_Img = null;
			}
			// The group is unloaded only after the instances that use it have been destroyed.
			ResourceManager.UnLoadGroup( m_stLoadGroup );
		}

		public string GetLoadGroup()
		{
			return m_stLoadGroup;
		}

		public void NewEnd()
		{
			NewData.NewEnd( m_friendData.GetNewID() );
		}
	}
}
