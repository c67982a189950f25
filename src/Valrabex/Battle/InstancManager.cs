/*
 * Lets code that is not a MonoBehaviour run a coroutine by starting it on this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Valrabex.Battle;
using Valrabex.Battle.Curling;
using Valrabex.GameData;
using Valrabex.Social;
using Torrario.Common;

namespace Valrabex.Battle
{
	public sealed class InstancManager : MonoBehaviour
	{
		public void Set( IEnumerator con )
		{
			StartCoroutine( con );
		}
	}
}
