/*
 * A black backdrop that fades by alpha. Init builds it at alpha 0, Open fades it up to
 * Common.Set.BG_FADE_MAX, and Close waits 30 frame units before fading back to 0. Busy is true
 * until the current fade ends.
 */
using UnityEngine;
using Torrario.Common;

namespace Valrabex.Shop {
	//Bg
	public sealed class Bg : TorrarioGameObject {
		enum eSEQ {
			DEFAULT,
			OPEN,
			CLOSE,
		};

		private GameObject m_BgObj;

		SpriteRenderer m_Spr;

		//状態
		eSEQ m_Seq;

		//描画状態
		float m_Alpha;

		//消える前に少し時間を置くらしい
		float m_Wait;

		#region Constructor
		public Bg() {
		}

		#endregion


		#region Main Function
		
		//透明度データを実際の色へ反映
		void SetAlpha() {
			// Only the alpha changes; the colour is always black.
			Color col = new Color( 0, 0, 0, m_Alpha );
			m_Spr.color = col;
		}


		//初期化
		public void Init( GameObject parent = null ) {

			//背景を作る
			//プレハブにある奴を読み込んで作る
			GameObject obj = ResourceManager.GetObject( "shopbg" );
			m_BgObj = GameObject.Instantiate( obj );
			// Parented to this object, so destroying this object also removes the backdrop.
			m_BgObj.transform.SetParent( transform );
			var tPos = new Vector3( 0, 0, 0 );
			m_BgObj.transform.localPosition = tPos;
			m_Spr = m_BgObj.GetComponent<SpriteRenderer>();
			SetPositionXYZ( 0, 0, -4.9f );
			
			//フェード
			m_Alpha = 0;
			SetAlpha();

			m_Seq = eSEQ.DEFAULT;
		}

		//毎フレームの更新処理
		void Update() {
			switch( m_Seq ){
			case eSEQ.OPEN: //開く演出中
				//明るくなる
				m_Alpha += TorrarioSystem.FrameT( 0.05f );//色が明るくなる処理
				// Clamped to the maximum so an overshoot in the last step is not shown.
				if( m_Alpha >= Common.Set.BG_FADE_MAX ){
					m_Alpha = Common.Set.BG_FADE_MAX;
					m_Seq = eSEQ.DEFAULT;
				}
				SetAlpha();
				break;
			case eSEQ.CLOSE: //閉じる演出中
				// During the wait the alpha is left untouched; the fade starts only once m_Wait
				// reaches 0.
				if( m_Wait > 0 )
				{
					
					m_Wait -= TorrarioSystem.FrameT(1);
					if( m_Wait <= 0 )
					{
						m_Wait = 0;
					}
				}
				else
				{
					//標準に戻る
					m_Alpha -= TorrarioSystem.FrameT(0.05f);
					if( m_Alpha <= 0 )
					{
						m_Alpha = 0;
						m_Seq = eSEQ.DEFAULT;
					}
					SetAlpha();
				}
				break;
			}
		}

		#endregion


		#region public function
		public void Open() {
			m_Seq = eSEQ.OPEN;
		}
		public void Close() {
			m_Wait = 30;
			m_Seq = eSEQ.CLOSE;
		}
		//忙しいか
		public bool Busy() {
			if( m_Seq==eSEQ.DEFAULT ){
				return false;
			}
			return true;
		}
		#endregion

	}

}
