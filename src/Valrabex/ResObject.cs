/*
 * Wraps one Resources path under a key and loads it, synchronously or asynchronously, into typed
 * fields. The base class fills a GameObject, or a TextAsset through the async path. Subclasses
 * override Load to fill text, font or audio fields instead. For async use, call LoadAsync, then
 * poll LoadAsyncBusy until it returns false; that call moves the request result into the fields.
 * Unload drops every reference and asks Unity to release assets nothing refers to.
 */
using UnityEngine;using System.Collections;
using TMPro;
using Torrario.Common;
using System.IO;

namespace Valrabex
{
	/*
		めひぇてきにリソース読み込みを管轄するクラス
		TorrarioResourceクラスを参照していただけばなんとなくわかるかな（は？
	*/
	public class ResObject
	{
		public GameObject		mResObj;
		public TextAsset		mResTxt;
		public Font				mResFont;
		public TMP_FontAsset	mResTMPFont;
		public Material			mResFontMaterial;
		public AudioClip		mResAudioClip;
		public ResourceRequest	mResReq;
		public string 	mKey;		//iも
		public string 	mName;		//ファイル名
		//------------------------------------
		//
		//------------------------------------
		public ResObject()
		{
		}
		//------------------------------------
		//
		//------------------------------------
		public ResObject(string key,string name)
		{
			mKey = key;
			mName = name;
		}
		//------------------------------------
		//名前
		//------------------------------------
		public string GetName()
		{
			return mName;
		}
		//------------------------------------
		//解放
		//------------------------------------
		public void Unload()
		{
			// Every field is checked, so subclasses holding text, fonts or audio, or a pending
			// request, are released too.
			if(mResObj == null && mResTxt == null && mResFont == null && mResTMPFont == null && mResFontMaterial == null && mResAudioClip == null && mResReq == null)
			{
				return;
			}
			mResReq = null;
			mResObj = null;
			mResTxt = null;
			mResFont = null;
			mResTMPFont = null;
			mResFontMaterial = null;
			mResAudioClip = null;
			// UnloadUnusedAssets works across the whole project, so assets held only by this entry
			// are freed, while ones still referenced elsewhere stay.
			Resources.UnloadUnusedAssets();
			TorrarioDebug.Log("UnLoad(" + mName+")");
		}
		//------------------------------------
		//読み込み
		//------------------------------------
		public virtual void Load()
		{
			// If already loaded, nothing happens. The cast throws if the asset at the path is not
			// a GameObject; a missing path gives null and logs an error.
			if(mResObj == null)
			{
				TorrarioDebug.Log("ResLoadReq(" + mName+")");
				mResObj = (GameObject)Resources.Load(mName);
				if(mResObj != null)
				{
					TorrarioDebug.Log("ResLoad(" + mName+")");
				}
				else
				{
					TorrarioDebug.Log("[ERR]ResLoadFailue(" + mName+")");
				}
			}
		}
		//------------------------------------
		//非同期読み込み
		//------------------------------------
		public virtual void LoadAsync()
		{
			// A loaded object or a request already in flight both make this a no-op, so repeated
			// calls start only one request.
			if(mResObj != null)
			{
				return;
			}
			if(mResReq == null)
			{
				mResReq = Resources.LoadAsync(mName);
				if(mResReq != null)
				{
					TorrarioDebug.Log("ResLoadAsync(" + mName+")");
				}
				else
				{
					TorrarioDebug.Log("[ERR]ResLoadAsyncFailue(" + mName+")");
				}
			}
		}
		//------------------------------------
		//ロード中かどうかのぉ
		//------------------------------------
		public virtual bool LoadAsyncBusy()
		{
			if(mResReq == null)
			{
				return false;
			}
			if(!mResReq.isDone)
			{
				return true;
			}
			// Result is taken once when done; after this, calls return false since the request is
			// cleared. A text entry keeps the table the request read; other entries that hold no
			// GameObject (fonts, with their material) take their asset through their own Load.
			mResObj = mResReq.asset as GameObject;
			mResTxt = mResReq.asset as TextAsset;
			mResReq = null;
			if(mResObj == null)
			{
				Load();
			}
			return false;
		}
	}

	/*
		テキスト書いてる子
	*/
	public class ResObjectText : ResObject
	{
		//------------------------------------
		//
		//------------------------------------
		public ResObjectText(string key,string name)
		{
			mKey = key;
			mName = name;
		}
		//------------------------------------
		//読み込み
		//------------------------------------
		public override void Load()
		{
			// Loads only once; the cast throws if the path holds something other than a TextAsset.
			if(mResTxt == null)
			{
				mResTxt = (TextAsset)Resources.Load(mName);
			}
		}
	}
	/*
		フォントの子
	*/
	public class ResObjectFont : ResObject
	{
		public enum eTYPE
		{
			FONT	= 0,
			TMP_FONT
		}
		private eTYPE		mType;
		//------------------------------------
		//
		//------------------------------------
		public ResObjectFont(string key, string name)
		{
			mKey = key;
			mName = name;
			// A name like "Fonts/Main.asset" has the extension ".asset", so the stored path
			// becomes "Fonts/Main" and a TextMesh Pro font is loaded. Any other name loads a plain
			// Font by its full name.
			var ext	= Path.GetExtension(name);
			mType	= eTYPE.FONT;
			if(ext.Equals(".asset"))
			{
				mName = name.Remove(name.Length - ext.Length);
				mType	= eTYPE.TMP_FONT;
			}
		}
		//------------------------------------
		//読み込み
		//------------------------------------
		public override void Load()
		{
			if(mType == eTYPE.TMP_FONT)
			{
				if(mResTMPFont == null)
				{
					mResTMPFont	= Resources.Load<TMP_FontAsset>(mName);
					// The material is looked up at the same path as the font, and stays null if
					// none is there.
					mResFontMaterial= Resources.Load <Material>(mName);
					if(mResTMPFont != null)
					{
						TorrarioDebug.Log("ResLoadTMPFont(" + mName + ")");
					}
				}
			}
			else
			{
				if(mResFont == null)
				{
					mResFont = Resources.Load <Font>(mName);
					mResFontMaterial= Resources.Load <Material>(mName);
					if(mResFont != null)
					{
						TorrarioDebug.Log("ResLoadFont(" + mName + ")");
					}
				}
			}
		}
	}

	/*
		サウンド(効果と曲兼用)
	*/
	public class ResObjectAudio : ResObject
	{
		//------------------------------------
		//
		//------------------------------------
		public ResObjectAudio(string key, string name)
		{
			mKey = key;
			mName = name;
		}
		//------------------------------------
		//読み込み
		//------------------------------------
		public override void Load()
		{
			if(mResAudioClip == null)
			{
				mResAudioClip = Resources.Load<AudioClip>(mName);
				if(mResAudioClip != null)
				{
					TorrarioDebug.Log("ResLoadAudio(" + mName + ")");
				}
			}
		}
		//------------------------------------
		//非同期読み込み
		//------------------------------------
		public override void LoadAsync()
		{
			if(mResAudioClip != null)
			{
				return;
			}
			if(mResReq == null)
			{
				// The request is typed, so a finished result is already an AudioClip.
				mResReq = Resources.LoadAsync<AudioClip>(mName);
			}
		}
		//------------------------------------
		//ロード中かどうかのぉ
		//------------------------------------
		public override bool LoadAsyncBusy()
		{
			if(mResReq == null)
			{
				return false;
			}
			if(!mResReq.isDone)
			{
				return true;
			}
			// The cast gives null when no clip was found; the request is cleared so later calls
			// return false.
			mResAudioClip = (AudioClip)mResReq.asset;
			mResReq = null;
			return false;
		}
	}

}
