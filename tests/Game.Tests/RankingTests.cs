using System;
using System.Linq;
using Torrario.Common;
using Valrabex.GameData;
using Xunit;

namespace Game.Tests
{
	[Collection("game")]
	public class RankingTests
	{
		const string Home = "frames 120;tap title_bg;frames 200;", Open = "tap botton_point_en;frames 120;";

		/// <summary>Play.Saved, with the friend and class events that friends made so far raise passed (so home
		/// opens without them).</summary>
		internal static string Saved(Action change = null) => Play.Saved(() =>
		{
			Valrabex.Event.Tutorial1.Init(); // friends are saved only once no tutorial runs
			change?.Invoke();
			foreach (var e in new[] { "friend", "class_up" }) while (EventData.GetEventHeartman(e).CheckEventTrigger()) { }
		});

		/// <summary>A save where friends (table rows 90..94) are made with ranks A, A, B, C, none and their
		/// strokes, by the game's own calls.</summary>
		static string Save() => Saved(() =>
		{
			int[] rank = { 0, 0, 1, 2, 3 }, strokes = { 3, 4, 6, 9, 0 };
			for (uint i = 0; i < 5; i++)
			{
				var f = Friend.GetFriendDataWithArrayIdx(90 + i);
				f.ToBecomeFriends();
				f.SetBatteRound(new TorrarioEIData(rank[i]));
				f.SetBatteStroke(new TorrarioEIData(strokes[i]));
			}
		});

		[Fact]
		public void PointsPanelShowsTheSavedFigures()
		{
			string o = Play.Run(Home + Open + "screen", Save());
			// 5 friends (5 points), A 2 (6), B 1 (2), C 1 (1), no stroke bonus under 100 friends: 14, class 2
			Assert.Contains("class02_en(Clone) (288,802)", o);
			// left: counts, right: points, rows friends, A, B, C; then the stroke bonus and the total
			foreach (var (y, count, point) in new[] { (676, 5, 5), (587, 2, 6), (547, 1, 2), (505, 1, 1) })
			{
				Assert.Contains($"DrawNum (277,{y}) = {count}\n", o);
				Assert.Contains($"DrawNum (483,{y}) = {point}\n", o);
			}
			Assert.Contains("tomokatu_mitatu_en(Clone) (344,367)", o);
			Assert.Contains("DrawNum (483,367) = 0\n", o);
			Assert.Contains("DrawNum (480,272) = 14\n", o);
		}

		[Fact]
		public void LeaderboardConnectsFirstThenOpensAtOnceAndTheScreenWaits()
		{
			string o = Play.Run(Home + Open + "tap botton_ranking_en;frames 3;tap botton_close;frames 60;screen;"
				+ "tap botton_ranking_en;frames 60", Save());
			const string Dev = "UnityPlayerActivity.TORRARIOPlayGame";
			var calls = o.Split('\n').Where(l => l.StartsWith(Dev)).Select(l => l.Substring(Dev.Length)).ToArray();
			// the title's connect, then the ranking button: not signed in, connect and open; signed in, open
			Assert.Equal(new[] { "Connect", "Connect", "OpenLeaderboardsUI YOUR_LEADERBOARD_ID", "OpenLeaderboardsUI YOUR_LEADERBOARD_ID" }, calls);
			Assert.Contains("tomokatu_bg_en(Clone)", Play.Screens(o)[0]); // the close tap while it was open did nothing
		}

		[Fact]
		public void BackReturnsHome()
		{
			var s = Play.Screens(Play.Run(Home + Open + "back;frames 120;screen;tap botton_menu_en;frames 120;screen", Saved()));
			Assert.DoesNotContain("tomokatu_bg", s[0]);
			Assert.Contains("botton_point_en(Clone)", s[0]);
			Assert.Contains("botton_explan(Clone)", s[1]); // home's buttons answer again
		}

		/// <summary>Friend points are the friend count; each A rank is worth 3, B 2, C 1; the battle's result
		/// sends that same total to the leaderboard.</summary>
		[Fact]
		public void RankPointsAreThreeTwoOneAndTheResultSubmitsTheTotal()
		{
			Save();
			Assert.Equal(Manage.GetFriendCount(), Manage.GetFriendPoint());
			Assert.Equal(3 * Manage.GetBattleEvaluationACount(), Manage.GetBattleEvaluationAPoint());
			Assert.Equal(2 * Manage.GetBattleEvaluationBCount(), Manage.GetBattleEvaluationBPoint());
			Assert.Equal(Manage.GetBattleEvaluationCCount(), Manage.GetBattleEvaluationCPoint());
			Assert.Equal(Manage.GetFriendPoint() + Manage.GetBattleEvaluationAPoint() + Manage.GetBattleEvaluationBPoint()
				+ Manage.GetBattleEvaluationCPoint() + Manage.GetBattleStrokeBonus(), Manage.GetTomoKatuPoint());
			string sent = null;
			Action<string> on = l => sent = l;
			UnityEngine.Engine.Reported += on;
			try { Valrabex.Ranking.RankingPanel.SetRanking(); } finally { UnityEngine.Engine.Reported -= on; }
			Assert.Equal("UnityPlayerActivity.TORRARIOPlayGameLeaderboardsSubmit YOUR_LEADERBOARD_ID " + Manage.GetTomoKatuPoint(), sent);
		}

		/// <summary>Runs check with the friend list made of n times the same friend (made here with that rank and
		/// stroke), then puts the game's list back.</summary>
		static void With(int n, int rank, int stroke, Action check)
		{
			Play.Boot();
			var f = Friend.GetFriendDataWithArrayIdx(95);
			f.ToBecomeFriends();
			f.SetBatteRound(new TorrarioEIData(rank));
			f.SetBatteStroke(new TorrarioEIData(stroke));
			var was = Friend.m_FriendDataArray;
			Friend.m_FriendDataArray = Enumerable.Repeat(f, n).ToArray();
			try { check(); } finally { Friend.m_FriendDataArray = was; }
		}

		[Fact]
		public void StrokeBonusIsThousandLessTheStrokesOnlyWithAHundredFriends()
		{
			With(99, 3, 2, () => Assert.Equal(0u, Manage.GetBattleStrokeBonus()));
			With(100, 3, 2, () => Assert.Equal(800u, Manage.GetBattleStrokeBonus()));
			With(100, 0, 7, () => { Assert.Equal(300u, Manage.GetBattleStrokeBonus()); Assert.Equal(100u + 300 + 300, Manage.GetTomoKatuPoint()); });
			With(100, 3, 11, () => Assert.Equal(0u, Manage.GetBattleStrokeBonus()));
		}

		[Fact]
		public void ClassFollowsThePointTotal()
		{
			// unranked friends: the total is the friend count; A-ranked: 4 points a friend
			foreach (var (n, rank, icon) in new[] { (9, 3, "class01"), (10, 3, "class02"), (29, 3, "class02"), (30, 3, "class03"),
				(60, 3, "class04"), (25, 0, "class05"), (99, 0, "class08") })
				With(n, rank, 0, () => Assert.Equal(icon, EventData.GetNowTomokatuPointToClassIcon()));
		}
	}
}
