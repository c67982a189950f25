// Stand-in of the Unity engine: Time, Input (fed by the host), Screen, Camera, Application, Debug and settings.
using System;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// Fixed at one sixtieth of a second in this stub, while Unity reports the measured length
		/// of the last frame.
		/// </summary>
		public static float deltaTime => 1f / 60f;
		public static float fixedDeltaTime => 1f / 60f;
		public static float time { get; internal set; }
	}

	public enum KeyCode { Escape = 27 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	/// <summary>The mouse (one pointer) and the Android back key (Escape), fed by the host.</summary>
	public static class Input
	{
		static bool s_Held, s_Was, s_Key;
		public static Vector3 mousePosition { get; private set; }
		/// <summary>The host sets where the pointer is and whether it is pressed before a frame.</summary>
		public static void SetMouse(float x, float y, bool held) { mousePosition = new Vector3(x, y, 0); s_Held = held; }
		public static void SetKey(KeyCode key, bool held) { if (key == KeyCode.Escape) s_Key = held; }
		static bool s_Down, s_Up;
		internal static void BeginFrame() { s_Down = s_Held && !s_Was; s_Up = !s_Held && s_Was; }
		internal static void EndFrame() { s_Was = s_Held; }
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
		public static bool GetMouseButton(int button) => button == 0 && s_Held;
		public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
		public static bool GetKey(KeyCode key) => key == KeyCode.Escape && s_Key;
		public static int touchCount => 0;
		public static Touch[] touches => new Touch[0];
	}

	public static class Screen
	{
		public static int width = Setting("GAME_SCREEN_WIDTH", 576);
		public static int height = Setting("GAME_SCREEN_HEIGHT", 1024);
		static int Setting(string name, int def) => int.TryParse(Environment.GetEnvironmentVariable(name), out var v) ? v : def;
	}

	public enum RuntimePlatform { Android = 11 }
	public enum SystemLanguage { English = 10, Japanese = 22 }

	public static class Application
	{
		public static RuntimePlatform platform => RuntimePlatform.Android;
		/// <summary>From the setting GAME_LANGUAGE (default English).</summary>
		public static SystemLanguage systemLanguage =>
			Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;
		public static int targetFrameRate;
		public static string dataPath => AppContext.BaseDirectory;
		public static bool isQuitting { get; private set; }
		public static void OpenURL(string url) => Engine.Report("Application.OpenURL " + url);
		/// <summary>
		/// In this stub Quit only sets isQuitting and reports the call; Unity's Quit ends the
		/// player.
		/// </summary>
		public static void Quit() { isQuitting = true; Engine.Report("Application.Quit"); }
	}

	public static class QualitySettings { public static int vSyncCount; }

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message);
		public static void LogFormat(string format, params object[] args) => Console.Error.WriteLine(format, args);
		public static void LogException(Exception ex) => Console.Error.WriteLine(ex);
	}

	public enum CameraClearFlags { Depth = 3 }
	public enum RenderingPath { VertexLit = 0 }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float d) => origin + direction * d;
	}

	public sealed class Camera : Behaviour
	{
		public CameraClearFlags clearFlags;
		public int cullingMask = -1;
		public bool orthographic;
		public float orthographicSize = 5;
		public float depth;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderingPath renderingPath;
		public bool useOcclusionCulling;

		public static Camera main
		{
			get
			{
				foreach (var g in Engine.Objects)
					if (!g.m_Dead && g.tag == "MainCamera" && g.activeInHierarchy && g.GetComponentNoAdd(typeof(Camera)) is Camera c) return c;
				return null;
			}
		}

		float UnitsPerPixel => orthographicSize * 2 / Screen.height;
		/// <summary>
		/// Always maps as an orthographic camera looking along the z axis, ignoring the camera's
		/// rotation and its orthographic flag, unlike Unity.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var c = transform.position;
			return new Vector3((w.x - c.x) / UnitsPerPixel + Screen.width / 2f, (w.y - c.y) / UnitsPerPixel + Screen.height / 2f, w.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(p), transform.rotation * Vector3.forward);
	}
}

namespace UnityEngine
{
	public static class WWW
	{
		/// <summary>
		/// This stub ignores the encoding argument, while Unity's EscapeURL encodes with the one
		/// given.
		/// </summary>
		public static string EscapeURL(string s, System.Text.Encoding e) => System.Net.WebUtility.UrlEncode(s);
	}
}
