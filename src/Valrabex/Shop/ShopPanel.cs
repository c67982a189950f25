/*
 * Animates the shop panel from four progress values between 0 and 1. m_t slides it vertically and
 * m_t2 adds a bump; m_ct sets its width and m_ct2 adds a dip. The open and close sequences move
 * these values in a fixed order, and Busy stays true until the current sequence returns to
 * DEFAULT.
 */
using UnityEngine;
using Torrario.Common;

namespace Valrabex.Shop {
	public sealed class ShopPanel : TorrarioGameObject {
		enum eSEQ {
			DEFAULT,
			FIRST_OPEN,
			LAST_CLOSE,
			CHANGE_OPEN,
			CHANGE_CLOSE,
		}
		private GameObject m_PanelObj;

		private eSEQ m_Seq;

		private float m_t;
		private float m_t2;

		private float m_ct;
		private float m_ct2;

		#region Constructor
		public ShopPanel() {
		}
		#endregion

		#region private methods
		void SetTrans() {
			// Worked values: at m_t = 0 the panel is at y = -10, and at m_t = 1 it is at 0; m_t2 =
			// 0.5 adds sin 90° × 0.5 = 0.5. Width with m_ct = 1 and m_ct2 = 0.5 is 1 - 0.1 = 0.9.
			var slide = Mathf.Sin( 90*Mathf.Deg2Rad*m_t );
			var bump = Mathf.Sin( 180*Mathf.Deg2Rad*m_t2 );
			SetPositionY( (-10*( 1.0f-slide )) + bump*0.5f );

			var width = Mathf.Sin( 90*Mathf.Deg2Rad*m_ct );
			var dip = Mathf.Sin( 180*Mathf.Deg2Rad*m_ct2 );
			SetScaleX( width-dip*0.1f );
		}
		#endregion


		#region MonoBehaviourEvents
		public void Init() {
			GameObject obj = ResourceManager.GetObject( "shop_panel" );
			m_PanelObj = GameObject.Instantiate( obj );
			m_PanelObj.transform.SetParent( transform );
			SetPositionXYZ( 0, 0, -5.0f );
			SetScaleXYZ( 1, 1, 1 );
			
			m_t = 0;
			m_t2 = 0;
			
			// Starts full width with no dip, but below the view at y = -10 until FirstOpen slides
			// it in.
			m_ct = 1.0f;
			m_ct2 = 0;
			
			SetTrans();
			
			m_Seq = eSEQ.DEFAULT;
		}
		
		void Update () 
		{
			switch( m_Seq ){
			case eSEQ.FIRST_OPEN:
				// The slide takes about 20 frame units, and the bump starts only after it
				// completes and takes about 12.5 more.
				m_t += TorrarioSystem.FrameT( 1.0f/20 );
				if( m_t >= 1.0f ) {
					m_t = 1.0f;
					
					m_t2 += TorrarioSystem.FrameT( 0.08f );
					if( m_t2 >= 1.0f ) {
						m_t2 = 1.0f;
						m_Seq = eSEQ.DEFAULT;						
					}
				}
				
				SetTrans();
				
				break;
				
			case eSEQ.LAST_CLOSE:
				// Runs in reverse: the bump unwinds first, then the slide takes the panel back to
				// y = -10.
				m_t2 -= TorrarioSystem.FrameT( 0.08f );
				if( m_t2 <= 0.0f ) {
					m_t2 = 0.0f;
					
					m_t -= TorrarioSystem.FrameT( 1.0f/20 );
					if( m_t <= 0.0f ) {
						m_t = 0.0f;
						m_Seq = eSEQ.DEFAULT;						
					}
				}
				
				SetTrans();
				
				break;
				
			case eSEQ.CHANGE_OPEN:
				m_ct += TorrarioSystem.FrameT( 0.08f );
				if( m_ct >= 1.0f ) {
					m_ct = 1.0f;
					
					m_ct2 += TorrarioSystem.FrameT( 1.0f/20 );
					if( m_ct2 >= 1.0f ) {
						m_ct2 = 1.0f;
						m_Seq = eSEQ.DEFAULT;
					}
				}
				
				SetTrans();
				
				break;
				
			case eSEQ.CHANGE_CLOSE:
				m_ct -= TorrarioSystem.FrameT( 0.08f );
				if( m_ct <= 0.0f ) {
					m_ct = 0.0f;
					// m_ct2 is reset here so the next ChangeOpen plays its dip from the start once
					// the width is full again.
					m_ct2 = 0.0f;
					
					m_Seq = eSEQ.DEFAULT;
				}
				
				SetTrans();
				
				break;
			}
		}
		
		#endregion
		
		#region public methods

		public void FirstOpen()
		{
			m_Seq = eSEQ.FIRST_OPEN;
		}
		
		public void LastClose()
		{
			m_Seq = eSEQ.LAST_CLOSE;
		}
		
		public void ChangeOpen()
		{
			m_Seq = eSEQ.CHANGE_OPEN;
		}
		
		public void ChangeClose()
		{
			m_Seq = eSEQ.CHANGE_CLOSE;
		}
		
		
		//忙しいか
		public bool Busy()
		{
			if( m_Seq==eSEQ.DEFAULT ){
				return false;
			}
			return true;
		}
		
		#endregion
		
	}
}
