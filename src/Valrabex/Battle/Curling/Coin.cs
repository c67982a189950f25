using UnityEngine;
using Torrario.Common;
using Valrabex.Common;

namespace Valrabex.Battle.Curling
{
	/// <summary>
	/// Pickup coin; touching a "tama" object counts it once and then floats it upward until hidden.
	/// </summary>
	public sealed class Coin : Obstacle
	{
		private enum eSEQ
		{
			INIT,GET,
		}
		private eSEQ m_Seq;
		private float m_RiseT;
		private float m_Yofs;
		private float m_Y;
		private Task m_BattleCurring;
		public void SetBattleCurring(Valrabex.Battle.Curling.Task bc)
		{
			m_BattleCurring = bc;
		}

		// Start is called before the first frame update
		void Start()
		{
			base.Start();
			m_Seq = eSEQ.INIT;
			m_RiseT = 0;
			m_Yofs = 0;
			m_Y = GetPositionY();
			SetPositionZ(-0.2f);
		}
		void Awake()
		{
		}

		// Update is called once per frame
		void Update()
		{
			switch(m_Seq) {
				default:
					break;
				case eSEQ.GET:
					m_RiseT += TorrarioSystem.FrameT(0.01f);
					// Rise speed eases from full at m_RiseT 0 to zero at m_RiseT 1, e.g. half way
					// gives sin(45°) ≈ 0.71 of the step.
					float s = Mathf.Sin((Mathf.PI/2) * (1-m_RiseT));
					m_Yofs += s * 0.01f;
					SetPositionY(m_Y + m_Yofs);
					// The coin is only deactivated, not destroyed; with no state change it keeps
					// rising a frame later only if still updating.
					if(m_RiseT >= 1) {
						SetActive(false);
					}
					break;
			}
		}

		// NOTE : 物理的な更新に対して、必ず FIXED が呼ばれるけど、
		// Updateはもっと頻度が多かったり少なかったりします。
		void FixedUpdate()
		{
		}

		void OnCollisionEnter2D(Collision2D coll)
		{
		}
		void OnCollisionStay2D(Collision2D coll)
		{
		}
		void OnCollisionExit2D(Collision2D coll)
		{
		}
		void OnTriggerEnter2D(Collider2D coll)
		{
			if(coll.gameObject.tag.Equals("tama")) {
				// Only the first trigger counts, so a stone passing through or touching twice adds
				// a single coin.
				if(m_Seq == eSEQ.INIT) {
					BattleStatus.Instance.AddCoinCount();
					Valrabex.Common.Sound.SE_BATTLE_COIN();
					m_Seq = eSEQ.GET;
				}
			}
		}
		void OnTriggerStay2D(Collider2D coll)
		{
		}
		void OnTriggerExit2D(Collider2D coll)
		{
		}

		public long AddPoint(uint wait)
		{
			return 0;
		}
		public bool IsPointAdd()
		{
			return false;
		}
	}
}
