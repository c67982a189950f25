/*
 * A touch button that runs the base start-up and has an empty per-frame update.
 */
using UnityEngine;using System.Collections;

namespace Valrabex.Common
{
	/*
		ボタン
	*/
	public sealed class GmButton : Torrario.TorrarioTouchButton
	{
		//--------------------------------
		//Start
		//--------------------------------
		void Start()
		{
			base.Start();
		}
		//----------------
		//Update
		//----------------
		void Update()
		{

		}
	}
}
