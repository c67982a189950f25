/*
 * A modal yes/no confirmation task. Init puts a fading Bg under the given parent, puts a panel
 * under the Bg and attaches two buttons to the panel. Main waits for the fade, ends on either
 * button and records a yes in m_IsBuy. Exit destroys the Bg, and IsBuy reports the choice
 * afterwards.
 */
using UnityEngine;
using Torrario;
using Torrario.Common;

namespace Valrabex.Shop {
	//注意喚起
	public sealed class BuyConfirm : ITorrarioTask {
		enum eSEQ {
			INIT,
			MAIN,
			EXIT,
		};
		
		private GameObject m_Parent;
		private Bg m_BG;

		private GameObject m_PanelObj;

		Torrario.TorrarioTouchButton m_BtYes;
		Torrario.TorrarioTouchButton m_BtNo;
		//購入したか
		bool m_IsBuy;



		/// <summary>
		/// Starts at INIT, the enum's default, because it is never assigned first.
		/// </summary>
		private eSEQ m_Seq;

		#region Constructor
		public BuyConfirm( GameObject parentObject ) {
			m_Parent = parentObject;
		}
		#endregion


		#region ITorrarioTask implements
		public void Init( ITorrarioTaskControl con ) {
			GameObject obj, newObj;
			newObj = new GameObject( "BuyConfirm-BG" );
			m_BG = newObj.AddComponent<Bg>();
			m_BG.transform.SetParent( m_Parent.transform );
			m_BG.Init();

			{
				//パネル張る
				//パネル追加
				//プレハブにある奴を読み込んで作る
				obj = ResourceManager.GetObject( "mov_panel" );
				newObj = GameObject.Instantiate( obj );
				// The panel is a child of the Bg, so destroying the Bg in Exit also removes the
				// panel.
				newObj.transform.SetParent( m_BG.transform );
				Vector3 pos = new Vector3( 0, 0, -0.1f );
				newObj.transform.localPosition = pos;
				m_PanelObj = newObj;
			}
			
			{
				//はい
				obj = ResourceManager.GetObject( "bt_shop" );
				newObj = GameObject.Instantiate( obj );
				m_BtYes = newObj.GetComponent<TorrarioTouchButton>();
				m_BtYes.SetParent( m_PanelObj );
				m_BtYes.SetPositionXYZ( 1.0f, -1.2f, -0.1f );
			}
		
			{
				//いいえ
				obj = ResourceManager.GetObject( "bt_tansaku" );
				newObj = GameObject.Instantiate( obj );
				m_BtNo = newObj.GetComponent<TorrarioTouchButton>();
				m_BtNo.SetParent( m_PanelObj );
				m_BtNo.SetPositionXYZ( -1.0f, -1.2f, -0.1f );
			}
			
			m_IsBuy = false;
		
			// INIT in Main waits for this fade-in, so the buttons are not read while it plays.
			m_BG.Open();
		}

		
		public void Main( ITorrarioTaskControl con ) {

			switch( m_Seq ){
			case eSEQ.INIT:
				if( m_BG.Busy() ) break;
				m_Seq = eSEQ.MAIN;
				break;
			case eSEQ.MAIN:
				// Yes is checked first; if both buttons are released on the same frame, it counts
				// as a purchase.
				if( m_BtYes.IsButtonUp() ) {
					m_IsBuy = true;
					m_Seq = eSEQ.EXIT;
				} else if( m_BtNo.IsButtonUp()){
					m_Seq = eSEQ.EXIT;
				} else {
					break;
				}
				break;
			case eSEQ.EXIT:
				// The press leads to destruction on the next Main call; no Close fade is started.
				con.Destroy();
				break;
			}
		}

		public void Exit( ITorrarioTaskControl con ) {
			GameObject.Destroy( m_BG.gameObject );
		}

		#endregion


		#region Public methods
		//購入したか
		public bool IsBuy() {
			return m_IsBuy;
		}
		#endregion


	}
}
