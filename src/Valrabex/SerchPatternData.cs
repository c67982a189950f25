/*
 * Holds a six-slot weighted table of search outcomes. Set fills one slot, and Get walks the
 * running total of percentages against a random 0–100 value.
 */
using System;  

using UnityEngine;

namespace Valrabex {
	
	public sealed class SerchPatternData {
		public enum ePATTERN                        //演出の種類
		{
			//プリフィックスはeを使用すること
			COIN_10=0,
			COIN_30,
			RECOVER_AP,
			BATTLE,
			PROBABILITY_UP,
			PROBABILITY_DOWN,
		};
		
		#region private member variables
		//パターンの確率
		uint[] m_Percent = new uint[6];

		//パターン種類
		ePATTERN[] m_Pat = new ePATTERN[6];
		#endregion
		
		
		#region Constructor
		public SerchPatternData() {
		}
		#endregion
		
		
		#region public methods
              
              
		public void Set( uint num, ePATTERN pattern, uint percent ) {
			m_Percent[num] = percent;
			m_Pat[num] = pattern;
		}
              
              
		public ePATTERN Get() {
			float value = UnityEngine.Random.value*100;
			uint per = 0;
			for ( int i = 0; i < 6; i++ ) {
				per += m_Percent[i];
				// The value is truncated before comparing. With percents 10, 30, … and a value of
				// 25.7, 25 > 10 but 25 <= 40, so slot 1 is chosen; when the total is below the
				// value, COIN_10 is returned.
				if ( (uint)value <= per) {
					return m_Pat[i];
				}
			}
			return ePATTERN.COIN_10;
		}
		#endregion
		
		
	}
	
}
