/*
 * Wraps each game sound as one call to the audio library with a fixed first argument, bank name,
 * clip name and volume. The first argument is 0 for every music method and 1 to 7 for effects.
 * Volumes are built from two base levels, one for music and one for effects, plus a per-sound
 * offset. Update must run once per frame, because it clears the flag that limits the attack sound
 * to one play between calls.
 */
using UnityEngine;
using Torrario.Audio;


namespace Valrabex.Common
{
	public static class Sound
	{
		//戦闘前にリセットします
		static int m_Battle_AttackCheck;
		public static void Update()
		{
			// Clearing the flag here is what lets SE_BATTLE_ATTACK play again; without a per-frame
			// call it would play only once.
			m_Battle_AttackCheck = 0;
		}



		/// <summary>
		/// Base level for music: MU_HOME plays at 0.5 + 0.3 = 0.8, and the win and lose jingles at
		/// 0.6.
		/// </summary>
		static float m_BaseVolMU = 0.5f;
		/// <summary>
		/// Base level for effects: most menu and search sounds use 0.5 + 0.3 = 0.8, and several
		/// battle hits use 0.5 as is.
		/// </summary>
		static float m_BaseVolSE = 0.5f;

		/// <summary>
		/// Pause, continue and stop pass 0, the same first argument that every MU_ method uses,
		/// including MU_RANK_UP and the win and lose jingles.
		/// </summary>
		public static void MusicPause()
		{
			TorrarioAudio.Pause(0);
		}

		public static void MusicContinue()
		{
			TorrarioAudio.Continue(0);
		}

		public static void MU_HOME()
		{
			Torrario.Audio.TorrarioAudio.PlayLoop(0, "BOOTSD", "tw078", m_BaseVolMU + 0.3f);
		}

		public static void MU_BATTLE()
		{
			Torrario.Audio.TorrarioAudio.CancelPlayLoop(0, "BATTLESD", "tw52", m_BaseVolMU + 0.1f);
		}

		public static void STOP_MU()
		{
			Torrario.Audio.TorrarioAudio.Stop(0);
		}

		public static void SE_START()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(7, "TITLE", "button26", m_BaseVolSE + 0.2f);
		}

		public static void SE_OK()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(7, "BOOTSD", "button55", m_BaseVolSE + 0.3f);
		}

		public static void SE_CANCEL()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(7, "BOOTSD", "button12", m_BaseVolSE + 0.3f);
		}

		public static void SE_ERROR()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(7, "BOOTSD", "button56", m_BaseVolSE + 0.3f);
		}

		public static void MU_RANK_UP()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(0, "BOOTSD", "soundlogo37", m_BaseVolMU);
		}


		public static void SE_SERCH()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(7, "BOOTSD", "esc01", m_BaseVolSE + 0.3f);
		}
		public static void SE_SERCH_COIN()
		{
			// Uses the same clip as SE_BATTLE_COIN, but with first argument 6 and volume 0.8
			// instead of 3 and 0.5.
			Torrario.Audio.TorrarioAudio.CancelPlay(6, "BOOTSD", "button82", m_BaseVolSE + 0.3f);        //聞き取りにくいよ。ボリュームあげて
		}

		public static void SE_SERCH_AP()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(6, "SERCH", "one01", m_BaseVolSE + 0.3f);
		}

		public static void SE_SERCH_OYA()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(6, "SERCH", "butotn6", m_BaseVolSE + 0.3f);
		}

		public static void SE_SERCH_DARE()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(6, "SERCH", "mystery4", m_BaseVolSE + 0.3f);
		}

		public static void SE_SERCH_DAREMOINAI()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(6, "SERCH", "one15", m_BaseVolSE + 0.3f);
		}

		public static void SE_SERCH_FIND()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(6, "SERCH", "syutudai", m_BaseVolSE + 0.3f);
		}

		public static void SE_BUY()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(7, "BOOTSD", "button83", m_BaseVolSE + 0.3f);
		}

		public static void SE_BATTLE_COIN()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(3, "BOOTSD", "button82", m_BaseVolSE);
		}

		public static void SE_BATTLE_ROUND()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(1, "BATTLESD", "shyuin", m_BaseVolSE + 0.3f);
		}

		public static void SE_BATTLE_STONE_POINT()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(2, "BATTLESD", "button28", m_BaseVolSE);
		}

		public static void SE_BATTLE_STONE_HIT()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(2, "BATTLESD", "button40", m_BaseVolSE);
		}

		public static void SE_BATTLE_POWBALL_HIT()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(3, "BATTLESD", "status03", m_BaseVolSE);
		}

		public static void SE_BATTLE_FRIEND_GAGE_UP()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(4, "BATTLESD", "button35", m_BaseVolSE + 0.3f);
		}

		public static void SE_BATTLE_MISS()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(2, "BATTLESD", "button24", m_BaseVolSE + 0.3f);
		}

		public static void SE_BATTLE_RECOVER_HP()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(4, "BATTLESD", "poafa", m_BaseVolSE + 0.3f);
		}

		public static void SE_BATTLE_DAMAGE_HIT()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(4, "BATTLESD", "blow", m_BaseVolSE + 0.3f);
		}

		public static void SE_BATTLE_ATTACK()
		{
			//１フレーム間で１回のみ
			if (m_Battle_AttackCheck == 0)
			{
				// The first call after Sound.Update plays the clip and sets the flag. Later calls
				// before the next Update are ignored, so many attacks at once give a single sound.
				m_Battle_AttackCheck = 1;
				Torrario.Audio.TorrarioAudio.CancelPlay(6, "BATTLESD", "enter8", m_BaseVolSE);
			}
		}

		//ボールが何かにあたった
		public static void SE_BATTLE_HIT_BOBJ_FORCE()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(4, "BATTLESD", "button60", m_BaseVolSE);
		}

		public static void SE_BATTLE_HIT_BOBJ_WALL3()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(4, "BATTLESD", "button47", m_BaseVolSE);
		}
		public static void SE_BATTLE_HIT_BOBJ_WALL7()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(4, "BATTLESD", "enter14", m_BaseVolSE);
		}

		public static void MU_YOU_WIN()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(0, "BATTLESD", "st026", m_BaseVolMU + 0.1f);
		}

		public static void MU_YOU_LOSE()
		{
			Torrario.Audio.TorrarioAudio.CancelPlay(0, "BATTLESD", "st019", m_BaseVolMU + 0.1f);
		}
	}
}
