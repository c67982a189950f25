/*
 * Keeps the home map's scroll position across task instances in a static field, treating a z of 0
 * as not yet set.
 */
using UnityEngine;

namespace Valrabex.Home.Map
{
	public static class Status
	{
		static Vector3 m_cityPos = new Vector3( 0.0f, 0.0f, 0.0f ) ;

		public static bool IsMapPosSet()
		{
			if( m_cityPos.z == 0.0f )
			{
				return false ;
			}
			return true ;
		}

		public static Vector3 GetMapPos()
		{
			return m_cityPos ;
		}
		public static void SetMapPos( Vector3 pos )
		{
			m_cityPos.x = pos.x ;
			m_cityPos.y = pos.y ;
			m_cityPos.z = pos.z ;
		}
	}
}
