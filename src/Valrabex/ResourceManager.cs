/*
 * Keeps named groups of resource entries so a scene can register, load, unload and look up its
 * assets by group and key. The Add methods register an entry of the matching kind. Load, LoadAsync
 * and UnLoad act on every entry of a group, and the getters search a group's list in order for the
 * first matching key. ReleaseGroup both unloads and forgets a group, while UnLoadGroup keeps its
 * entries for a later load.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Torrario.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Valrabex
{
	public static class ResourceManager
	{
		public static void Init()
		{
		}

		public static void Reset()
		{
		}
		/// <summary>
		/// Maps each group name to its list of ResObject entries, including the text, font and
		/// audio kinds. A group is created on its first add.
		/// </summary>
		static Dictionary<string, ArrayList> m_ResGroupDic = new Dictionary<string, ArrayList>();

		public static bool AddResObjectWithGroup(string groupName,  string resID, string resPath)
		{
			// Re-adding a key already in the group only replaces its path. The entry keeps its
			// class, so adding a text entry under the key of a plain object keeps the plain
			// object. Every path returns true.
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					if (r.mKey.Equals(resID))
					{
						r.mName = resPath;
						return true;
					}
				}
				al.Add(new ResObject(resID,resPath ));
			}
			else
			{
				ArrayList al = new ArrayList();
				al.Add(new ResObject(resID,resPath ));
				m_ResGroupDic.Add(groupName,al );
			}

			return true;
		}

		//text版
		public static bool AddResObjectTextWithGroup(string groupName, string resID, string resPath)
		{
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					if (r.mKey.Equals(resID))
					{
						r.mName = resPath;
						return true;
					}
				}
				// Same as AddResObjectWithGroup, but a new key gets a ResObjectText.
				al.Add(new ResObjectText(resID, resPath));
			}
			else
			{
				ArrayList al = new ArrayList();
				al.Add(new ResObjectText(resID, resPath));
				m_ResGroupDic.Add(groupName, al);
			}

			return true;
		}
		//font版
		public static bool AddResObjectFontWithGroup(string groupName, string resID, string resPath)
		{
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					if (r.mKey.Equals(resID))
					{
						r.mName = resPath;
						return true;
					}
				}
				al.Add(new ResObjectFont(resID, resPath));
			}
			else
			{
				ArrayList al = new ArrayList();
				al.Add(new ResObjectFont(resID, resPath));
				m_ResGroupDic.Add(groupName, al);
			}

			return true;
		}

		//audio版
		public static bool AddResObjectAudioWithGroup(string groupName, string resID, string resPath)
		{
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					if (r.mKey.Equals(resID))
					{
						r.mName = resPath;
						return true;
					}
				}
				al.Add(new ResObjectAudio(resID, resPath));
			}
			else
			{
				ArrayList al = new ArrayList();
				al.Add(new ResObjectAudio(resID, resPath));
				m_ResGroupDic.Add(groupName, al);
			}

			return true;
		}

		//すべてのロード
		public static void LoadGroup(string groupName)
		{
			// An unknown group name is ignored without a log.
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				TorrarioDebug.Log("<< LoadGroup(" + groupName + ")----------------------------------");
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					r.Load();
				}
			}
		}
		//非同期
		public static void LoadAsyncGroup(string groupName)
		{
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				TorrarioDebug.Log("<< LoadGroup(" + groupName + ")----------------------------------");
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					r.LoadAsync();
				}
			}
		}

		public static bool LoadBusyGroup(string groupName)
		{
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				TorrarioDebug.Log("<< LoadGroup(" + groupName + ")----------------------------------");
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					// Returns true as soon as any entry still reports an asynchronous load in
					// progress. It returns false when all are done or the group is unknown, so
					// callers can poll until false.
					if (r.LoadAsyncBusy())
					{
						return true;

					}
				}
			}
			return false;

		}

		//ロードしたリソースをアンロードする
		public static void UnLoadGroup(string groupName)
		{
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				TorrarioDebug.Log("<< UnLoadGroup(" + groupName + ")----------------------------------");
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					r.Unload();
				}
			}
		}

		public static void ReleaseGroup(string groupName)
		{
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				TorrarioDebug.Log("<< ReleaseGroup(" + groupName + ")----------------------------------");
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					// Entries are unloaded before the group is removed, so the group's assets are
					// released and not just forgotten.
					r.Unload();
				}
				m_ResGroupDic.Remove(groupName);
			}
			return;
		}

		public static GameObject GetObject(string groupName, string resID)
		{
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					// Returns the first entry with the key even if its object is not loaded yet;
					// in that case the result is null.
					if (r.mKey == resID)
					{
						return r.mResObj;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the bytes of the entry's text asset (a data table), and returns null if the
		/// group or key is not found.
		/// </summary>
		public static byte[] GetRawData(string groupName, string resID)
		{
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					if (r.mKey == resID)
					{
						return r.mResTxt.bytes;
					}
				}
			}
			return null;

		}

		public static ResObjectFont GetFontObject(string groupName, string resID)
		{
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					if (r.mKey == resID)
					{
						// The cast throws InvalidCastException when the key belongs to an entry of
						// another kind.
						return (ResObjectFont)r;
					}
				}
			}
			return null;
		}

		public static Material GetMaterialObject(string groupName, string resID)
		{
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					if (r.mKey == resID)
					{
						return r.mResFontMaterial;
					}
				}
			}
			return null;
		}

		public static ResObjectAudio GetAudioObject(string groupName, string resID)
		{
			if (m_ResGroupDic.ContainsKey(groupName))
			{
				ArrayList al = m_ResGroupDic[groupName];
				foreach (ResObject r in al)
				{
					if (r.mKey == resID)
					{
						// Follows the same cast rule as GetFontObject, for audio entries.
						return (ResObjectAudio)r;
					}
				}
			}
			return null;

		}

		//サブ関数
		static GameObject GetObjectSub(string key, ArrayList mAl)
		{
			// The same first-match search as GetObject, over a list that is passed in.
			foreach (ResObject r in mAl)
			{
				if (r.mKey == key)
				{
					return r.mResObj;
				}
			}
			return null;
		}

		public static GameObject GetObject(string resID)
		{
			// Searches every group in the dictionary's enumeration order and returns the first
			// entry with the key, so a key registered in two groups resolves to only one of them.
			// A found but unloaded entry is logged and returns null, and so does a missing key.
			foreach (KeyValuePair<string, ArrayList> pair in m_ResGroupDic)
			{
				foreach (ResObject r in pair.Value)
				{
					if (r.mKey == resID)
					{
						if (r.mResObj == null)
						{
							TorrarioDebug.Log("<< GetObject Not found(" + pair.Key + ")(" + resID + ")----------------------------------");
						}
						return r.mResObj;
					}
				}
			}
			TorrarioDebug.Log("<< GetObject Not found(" + resID + ")----------------------------------");
			return null;
		}
	}
}
