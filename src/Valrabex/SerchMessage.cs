/*
 * Shows one floating message for each search result. MessageReq picks a prefab by message type,
 * places it at the requested height and, for COIN, adds a centred coin number. The spawned
 * SerchMessagePanel drifts upward, counts down, destroys itself and calls MessageClear.
 * MessageBusy stays true until that happens.
 */
using UnityEngine;
using Torrario;
using Torrario.Common;
using Valrabex.Common;

namespace Valrabex {
	public sealed class SerchMessage :ITorrarioTask {
		
		#region public Variables
		public enum eMESTYPE                        //演出の種類
		{
			//プリフィックスはeを使用すること
			COIN=0,
			AP,
			AP2,
			MES1,
			MES2,
			MES3,
			MES4,
		};
		#endregion
		
		#region private member variables
		SerchMessagePanel m_MesPanel;

		DrawNum m_CoinNum;

		#endregion
		
		
		#region Constructor
		public SerchMessage() {
		}
		#endregion
		
		
	
		#region ITorrarioTask
		public void Init( ITorrarioTaskControl con ) {
		}
              
              
		public void Main( ITorrarioTaskControl con ) {
			
		}
              
		public void Exit( ITorrarioTaskControl con ) 
		{
			if( m_MesPanel != null ){
				GameObject.Destroy( m_MesPanel.gameObject );
			}
		}

		#endregion
              
              
		#region MessageDraw
		public void MessageReq( eMESTYPE mes, uint coin, float yOfs )
		{
			// "tmes000" is the fallback, used for COIN; at most one of the following checks
			// matches.
			string prefabName = "tmes000";
			if( mes == eMESTYPE.AP ) prefabName = "tmes001";
			if( mes == eMESTYPE.AP2 ) prefabName = "tansaku_ap20";
			if( mes == eMESTYPE.MES1 ) prefabName = "tmes010";
			if( mes == eMESTYPE.MES2 ) prefabName = "tmes011";
			if( mes == eMESTYPE.MES3 ) prefabName = "tmes012";
			if( mes == eMESTYPE.MES4 ) prefabName = "tmes013";
			
			GameObject prefab = ResourceManager.GetObject( prefabName );
			GameObject newObj = GameObject.Instantiate( prefab );
			// The panel clears m_MesPanel through MessageClear when its timer ends, which is what
			// ends MessageBusy; an earlier panel's timer leaves a newer panel in place.
			m_MesPanel = newObj.GetComponent<SerchMessagePanel>();
			// This back-reference lets the panel report its own end through MessageClear.
			m_MesPanel.m_SerchMessage = this;
			m_MesPanel.SetPositionXYZ( 0, yOfs, -4.6f );
			
			if( mes == eMESTYPE.COIN ) {
				// The number is created on newObj, so it goes away when the panel destroys its
				// game object.
				m_CoinNum = DrawNum.Create( newObj, "number_coin", DrawNum.eALIGN.CENTER );
				m_CoinNum.SetPositionXYZ( 0, -0.85f, -0.1f );
				m_CoinNum.SetScale( 1.5f );
				m_CoinNum.SetNum( coin );
			}

		}

		public bool MessageBusy()
		{
			if( m_MesPanel != null ) return true;
			
			return false;
		}
		public void MessageClear( SerchMessagePanel panel )
		{
			// Compares by identity, so only the most recent panel can end MessageBusy.
			if( m_MesPanel == panel ) m_MesPanel = null;
		}
		#endregion


	}

	//バブルの上に乗るオブジェクト
	public class SerchMessagePanel : TorrarioGameObject {
		private float m_Wait;
		public SerchMessage m_SerchMessage;
		
		void Start() {
			// Lifetime is 60 units of TorrarioSystem.FrameT(1f), counted down in Update.
			m_Wait = 60;
		}
		//自分
		void Awake () 
		{
		}
		
		void Update () 
		{
			//上に移動
			Vector3 lpos = transform.position;
			lpos.y += TorrarioSystem.FrameT( 0.005f );
			transform.position = lpos;
			
			m_Wait -= TorrarioSystem.FrameT( 1f );
			if( m_Wait <= 0 ){
				// Unity defers Destroy to the end of the frame, so the calls after it still run on
				// a live component.
				GameObject.Destroy( this.gameObject );
				m_SerchMessage.MessageClear( this );
				m_SerchMessage = null;
			}
			
		}
	}

}
