using System;
using UnityEngine;
using Torrario.Common;
using Torrario.System;


namespace Valrabex.Event
{
	/// <summary>
	/// Fixed ring buffer of MAX_QUE slots. The queue is empty when read equals write, so at most 4
	/// requests can be pending.
	/// </summary>
	static class Controller
	{
		static public void Init()
		{
			// Init must run before Request, because the slots are null until then.
			for (int i = 0; i < MAX_QUE; i++)
			{
				m_Que[i] = new ReqQue();
			}
			m_QR = 0; m_QW = 0;
	
		}


		
		static int MAX_QUE = 5;
		public class ReqQue
		{
			public string m_Type;
			public QueParam m_QueParam;
			public System.Action<bool> m_Result;
		};

		static ReqQue[] m_Que = new ReqQue[MAX_QUE];
		static int m_QR; static int m_QW;

		//要求する
		//各システム内でのイベント
		static public bool Request(string type, QueParam param , System.Action<bool> result)
		{
			// A fifth pending request would make write equal to read, so that all pending requests
			// would look gone; it is refused instead, and the pending ones are kept.
			if ((m_QW + 1) % MAX_QUE == m_QR)
			{
				return false;
			}
			m_Que[m_QW].m_Type = type;
			m_Que[m_QW].m_Result = result;
			m_Que[m_QW].m_QueParam = param;

			m_QW++;
			if (m_QW >= MAX_QUE)
			{
				m_QW = 0;
			}
			return true;
		}

		/// <summary>
		/// Dequeues the oldest request, or returns null if none is pending. It returns the slot
		/// object itself, which the next Request to that slot overwrites.
		/// </summary>
		static public ReqQue PopRequest()
		{
			if (m_QR == m_QW)
			{
				return null;
			}
			ReqQue q = m_Que[m_QR];
			m_QR++;
			if (m_QR >= MAX_QUE)
			{
				m_QR = 0;
			}
			return q;
		}

		public class QueParam
		{
			public string sParam1;
			public int iParam1;
		};
	}
}
