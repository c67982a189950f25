/*サウンド管理*/

namespace Torrario.Audio
{
	/// <summary>
	/// Public entry point for sound. Each play call looks up the clip by group and name in
	/// ResourceManager and passes it to the AudioMan channel pool, with the loop flag fixed by the
	/// method chosen.
	/// </summary>
	public static class TorrarioAudio
	{
		/* ループ再生 */
		public static void PlayLoop(uint chn, string group, string name, float vol)
		{
			Valrabex.ResObjectAudio audioObj = Valrabex.ResourceManager.GetAudioObject(group, name);
			AudioMan.Play(chn, audioObj, vol, true);
        }

		/// <summary>
		/// Does the same lookup as PlayLoop but hands the clip to AudioMan.CanPlay instead of Play,
		/// still with looping on; CancelPlay below is the one-shot counterpart.
		/// </summary>
		public static void CancelPlayLoop(uint chn, string group, string name, float vol)
		{
			Valrabex.ResObjectAudio audioObj = Valrabex.ResourceManager.GetAudioObject(group, name);
			AudioMan.CanPlay(chn, audioObj, vol, true);
        }

		/* 単発再生 */
		public static void Play(uint chn, string group, string name, float vol)
		{
			Valrabex.ResObjectAudio audioObj = Valrabex.ResourceManager.GetAudioObject(group, name);
			AudioMan.Play(chn, audioObj, vol, false);
		}

		public static void CancelPlay(uint chn, string group, string name, float vol)
		{
			Valrabex.ResObjectAudio audioObj = Valrabex.ResourceManager.GetAudioObject(group, name);
			AudioMan.CanPlay(chn, audioObj, vol, false);
        }

		public static void Stop(uint chn)
		{
			AudioMan.Stop(chn);
		}

		public static void Pause(uint chn)
		{
			AudioMan.Pause(chn);
		}

		public static void Continue(uint chn)
		{
			AudioMan.Continue(chn);
		}
	};

} // Torrario.Audio
