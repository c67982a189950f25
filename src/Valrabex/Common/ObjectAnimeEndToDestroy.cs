/*
 * Destroys its whole GameObject once the current state on animator layer 0 has played through
 * once, that is, once its normalized time reaches 1.
 */
using UnityEngine;using System.Collections;

//*************************************************************
// //MonoBehaviourを継承しているんやで
//*************************************************************
namespace Valrabex.Common
{
	/*
		アニメーション終わったら削除する
	*/
	public class ObjectAnimeEndToDestroy : MonoBehaviour
	{
		private Animator		m_Anim;
		//----------------------------
		//Start
		//----------------------------
		void Start()
		{
			m_Anim= this.GetComponent<Animator>();
		}
		//----------------------------
		//Update
		//----------------------------
		void Update()
		{
			// A looping state passes 1 at the end of its first loop, so it is destroyed then too.
			var state = m_Anim.GetCurrentAnimatorStateInfo(0);
			if(state.normalizedTime >= 1)
			{
				GameObject.Destroy(this.gameObject);
			}
		}
	}
}
