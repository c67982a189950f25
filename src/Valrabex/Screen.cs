/*
 * Reads the main camera's viewport rect, whose width and height are fractions of the screen. The
 * getters scale them by 100, so a full-screen camera gives 100.
 */
using Torrario.Common;
using UnityEngine;


namespace Valrabex
{
	public sealed class Screen
	{

		public Screen()
		{
		}



		public static void Init()
		{
		}

		public static Rect GetDisplayScreenRect()
		{
			return Camera.main.rect;
		}

		public static float GetDisplayScreenWidth()
		{
			return Camera.main.rect.width * 100;
		}

		public static float GetDisplayScreenHeight()
		{
			return Camera.main.rect.height * 100;
		}
	}
};
