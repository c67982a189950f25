/*
 * Shows a "new" mark over an object and animates it with a squash and tilt shared by every badge.
 * The static StInit and StUpdate drive one angle and one pause for all instances. Each instance's
 * Update re-checks visibility and applies the animation to its anchor. Visibility comes from the
 * new-data flag for its ID and from callbacks added with SetNewDispCondition.
 */
using UnityEngine;
using System.Collections.Generic;
using Torrario.Common;

namespace Valrabex.Common
{
	sealed class Newbadge : TorrarioGameObject
	{
		GameObject m_New;			//ニューObject
		GameObject m_Anchor;		//アンカー
		string m_NewID;				//ニューデータのIDだよ
		/// <summary>
		/// Static, so all badges swing in step; StUpdate has to be called each frame for any of
		/// them to move.
		/// </summary>
		static float m_Angle;
		static float m_Wait;
		List<System.Func<bool, bool>> m_ConditionList = new List<System.Func<bool, bool>>();//表示条件
		//---------------------------------------------------------------------
		//初期化 - static
		//---------------------------------------------------------------------
		public static void StInit()
		{
			m_Angle = 0f;
			m_Wait = 1f;
		}

		//---------------------------------------------------------------------
		//更新 - static
		//---------------------------------------------------------------------
		public static void StUpdate()
		{
			if(m_Wait > 0f)
			{
				m_Wait -= TorrarioSystem.FrameT(0.1f);
				if(m_Wait <= 0f)
				{
					m_Wait = 0f;
				}
				return;
			}
			m_Angle	+= TorrarioSystem.FrameT(4f);
			// After a half turn the angle resets, and a pause of 1 counts down by FrameT(0.1)
			// before the next swing.
			if(m_Angle >= 180f)
			{
				m_Angle = 0f;
				m_Wait = 1f;
			}
		}

		//---------------------------------------------------------------------
		//初期化
		//---------------------------------------------------------------------
		public void Init(string newID)
		{
			m_NewID = newID;
			// Newバッジ用アンカー作成
			m_Anchor = new GameObject("NewbadgeAnchor");
			m_Anchor.transform.SetParent(this.transform);
			var pos = new Vector3(0f, 0f, 0f);
			m_Anchor.transform.localPosition = pos;

			// バッジ作成
			var resObj = ResourceManager.GetObject("ex_mark");
			var gObj = GameObject.Instantiate(resObj);
			gObj.transform.SetParent(m_Anchor.transform);
			pos = new Vector3(0f, 0.08f, 0f);
			gObj.transform.localPosition = pos;
			m_New = gObj;
			m_New.SetActive(false);

			NewCheck();
		}
		//
		//判定
		//
		void NewCheck()
		{
			//判定引数がないなら問答無用で消だよ
			if(m_NewID.Equals(string.Empty))
			{
				// With an empty ID the mark stays as it is, so only Open and Close control it.
				return;
			}
			//自分がNewだよ
			if(Valrabex.GameData.NewData.IsNew(m_NewID))
			{
				//1つでもfalseを返せば非表示
				bool bResult = true;
				//外部判定条件が追加されていない場合は問答無用で表示だよ
				foreach(var cond in m_ConditionList)
				{
					if(!cond(true))
					{
						bResult = false;
						break;
					}
				}
				// New item: with no conditions the mark shows, and any condition that returns
				// false when passed true hides it.
				m_New.SetActive(bResult);
				return;
			}
			//
			//以下自分がNewじゃないよ
			//
			//外部スクリプト判定 false=> nonNew引数とか(
			//引数はチェックされてる時にフラグを立てるために必要なのれす
			//あとこのメソッドはnewの時とnonNewの時でを呼ばれちゃう
            bool bResult2 = false;
			foreach(var cond in m_ConditionList)
			{
				if(cond(false))
				{
					//nonNew状態かつ 引数がfalse の時 しか true を返すことはないよ(
					bResult2 = true;
					break;
				}
			}
			// Not new: the mark shows only if some condition returns true when passed false; with
			// no conditions it stays hidden.
			m_New.SetActive(bResult2);
		}
		//---------------------------------------------------------------------
		//更新
		//---------------------------------------------------------------------
		void Update()
		{
			// Checked every frame, so with a non-empty ID this overrides Open and Close on the
			// next update.
			NewCheck();
			float t		= Mathf.Sin(Mathf.Deg2Rad * m_Angle);
			float t2	= Mathf.Sin(Mathf.Deg2Rad * m_Angle * 2);
			// At angle 45 the tilt is 30 degrees and the height is 1 + 0.707*0.8 ≈ 1.57. At 90 the
			// tilt is 0 and the height peaks at 1.8; at 135 the tilt is -30.
			var rot = Quaternion.Euler(0f, 0f, 30f * t2);
			var scl	= new Vector3(1f, 1f + t * 0.8f, 1f);
			m_Anchor.transform.localRotation = rot;
			m_Anchor.transform.localScale = scl;
		}
		//
		//追加判定ぇ
		//
		public void SetNewDispCondition(System.Func<bool, bool> condFunc)
		{
			m_ConditionList.Add(condFunc);
		}
		//
		//New表示
		//
		public void Open()
		{
			m_New.SetActive(true);
		}
		//
		//Newを閉じるデす(
		//
		public void Close()
		{
			m_New.SetActive(false);
		}
		//
		//newを開いているか
		//
		public bool IsOpen()
		{
			return m_New.activeSelf;
		}
	}
}
