/*
 * Holds a fixed pool of eight AudioPlayer components, one per channel, and forwards each channel
 * call to the player at that index. Init must run before any other call, because until then every
 * slot in the pool is null.
 */
using UnityEngine;
using Valrabex;

namespace Torrario.Audio
{
	/* BGM・SE管理クラス（内部用） */
	internal static class AudioMan
	{
		static AudioPlayer[] m_AudioPlayers = new AudioPlayer[_MAX_CHN];
		/* 最大チャンネル数 */
		const int _MAX_CHN = 8;
		public static void Init()
		{
			for(int i = 0; i < _MAX_CHN; i++)
			{
				GameObject gameObject = new GameObject("AudioPlayer(" + i + ")");
				AudioPlayer audioPlayer = gameObject.AddComponent<AudioPlayer>();
				m_AudioPlayers[i] = audioPlayer;
				m_AudioPlayers[i].Init(i);
			}
		}

		/// <summary>
		/// Indexes the pool directly, so a channel of 8 or above throws IndexOutOfRangeException
		/// instead of being clamped.
		/// </summary>
		private static AudioPlayer GetPlayer(uint chn)
		{
			return m_AudioPlayers[chn];
		}

		public static void Play(uint chn, ResObjectAudio audioObj, float vol, bool loop)
		{
			GetPlayer(chn).Play(audioObj, vol, loop);
		}

		public static void CanPlay(uint chn, ResObjectAudio audioObj, float vol, bool loop)
		{
			GetPlayer(chn).CanPlay(audioObj, vol, loop);
		}

		public static bool IsPlay(uint chn)
		{
			return GetPlayer(chn).IsPlay();
		}

		public static void Stop(uint chn)
		{
			GetPlayer(chn).Stop();
		}

		public static void Pause(uint chn)
		{
			GetPlayer(chn).Pause();
		}

		public static void Continue(uint chn)
		{
			GetPlayer(chn).Continue();
		}
	}
}
