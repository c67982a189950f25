/*
 * A child task that shows the named message panel, then the END_panel image panel, then removes
 * itself. Each Main call advances at most one step and uses IsTaskActive to wait until the current
 * child ends.
 */
using UnityEngine;
using Torrario.System;
using Torrario.Common;

namespace Valrabex.Event
{
	//フレンドマックスタスク！
	sealed class FriendMaxTask : ITorrarioTask
	{
		public FriendMaxTask(string name)
		{
			m_Name = name;
		}

		enum eSEQ
		{
			INIT,
			MESSAGE,
			IMAGE,
			EXIT,
		}

		ITorrarioTask m_Task;
		ImagePanelTask m_ImgTask;
		string m_Name;

		eSEQ m_Seq;
		public void Init(ITorrarioTaskControl con)
		{
			m_Seq = eSEQ.INIT;

		}

		public void Main(ITorrarioTaskControl con)
		{
			switch (m_Seq)
			{
			case eSEQ.INIT:
				m_Task = new PanelTask(m_Name, -1);
				con.AddChildTask(m_Task);
				m_Seq = eSEQ.MESSAGE;
				break;
			case eSEQ.MESSAGE:
				if (!con.IsTaskActive(m_Task))
				{
					m_ImgTask = new ImagePanelTask("END_panel",false);
					con.AddChildTask(m_ImgTask);
					m_Seq = eSEQ.IMAGE;
				}
				break;
			case eSEQ.IMAGE:
				if (!con.IsTaskActive(m_ImgTask))
				{
					m_Seq = eSEQ.EXIT;
				}
				break;
			case eSEQ.EXIT:
				// Destroy is reached one Main call after the image panel ends.
				con.Destroy();
				break;
			}

		}

		public void Exit(ITorrarioTaskControl con)
		{

		}
	}
}
