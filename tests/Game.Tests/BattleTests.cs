/*
 * Tests the curling battle in two ways. Scripted sessions start from saves made by ChanceSave,
 * reach a battle through Search, and read stone positions and drawn numbers from screen dumps with
 * At, Num and Count. In-process tests use WithTask to build a BattleManager and a battle Task over
 * a recording Con. They then call Task.Main, Status and Stone members directly and advance the
 * engine with Engine.Frame. Tests that edit shared game tables or friend data put them back in
 * finally blocks or at their end.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Torrario.Common;
using UnityEngine;
using Valrabex;
using Valrabex.Battle;
using Valrabex.Battle.Curling;
using Valrabex.GameData;
using Xunit;

namespace Game.Tests
{
	[Collection("game")]
	public class BattleTests
	{
		/// <summary>From the title to a battle by a search on the area, its chance gauge full.</summary>
		static string Search(int area) => $"seed 1;frames 120;tap title_bg;frames 200;tap area_panel0{area}_en;frames 100;tap botton_tansaku2_en;";

		/// <summary>A save with the area open, its chance gauge full, and the friends of ids met ("1,2"; the
		/// first-friend event then seen).</summary>
		static string ChanceSave(int area, string ids = "") => Play.Saved(() =>
		{
			// Areas and friend ids both count from 1, hence the minus one on both arrays.
			var a = Area.m_AreaDataArray[area - 1];
			a.Open();
			a.NextOpenStatus();
			a.NextOpenStatus();
			foreach (var id in ids.Split(',', System.StringSplitOptions.RemoveEmptyEntries)) Friend.m_FriendDataArray[int.Parse(id) - 1].ToBecomeFriends();
			// Running the friend event's trigger check marks the first-friend event seen. The loop
			// after it then fills the chance gauge one AddCurrentCp at a time until IsCpChance
			// holds.
			EventData.GetEventHeartman("friend").CheckEventTrigger();
			while (!a.IsCpChance()) a.AddCurrentCp();
		});

		/// <summary>
		/// Gives the digits of the first DrawNum line at exactly (x,y), or an empty string when
		/// nothing is drawn there, so the comparison then fails.
		/// </summary>
		static string Num(string screen, int x, int y) => Regex.Match(screen, $@"DrawNum \({x},{y}\) = (\d+)").Groups[1].Value;
		/// <summary>
		/// Counts lines that start with the exact name followed by a space, so a longer name that
		/// merely begins with it is not counted.
		/// </summary>
		static int Count(string screen, string name) => Regex.Matches(screen, "^" + Regex.Escape(name) + " ", RegexOptions.Multiline).Count;
		static Vector2 At(string screen, string name)
		{
			// Reads the first line for the name. When none matches, the groups are empty and
			// float.Parse throws, which fails the test.
			var m = Regex.Match(screen, "^" + Regex.Escape(name) + @" \((-?\d+),(-?\d+)\)", RegexOptions.Multiline);
			return new Vector2(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture));
		}

		[Fact]
		public void StartShowsTheSplashThenTheBattleScreen()
		{
			var s = Play.Screens(Play.Run(Search(1) + "frames 200;screen;frames 500;screen", ChanceSave(1)));
			Assert.Contains("battle_title1_en(Clone)", s[0]);
			Assert.Contains("C_001(Clone) (288,512)", s[0]);
			Assert.Contains("\"Aoi\"", s[0]);
			Assert.Contains("gage_en(Clone)", s[1]);
			Assert.Contains("\"Aoi\"", s[1]);
			// Later tests read (306,42) as HP and (509,77) as the round number; here they start at
			// 100 and 1.
			Assert.Equal("30", Num(s[1], 426, 957));
			Assert.Equal("100", Num(s[1], 306, 42));
			Assert.Equal("6", Num(s[1], 543, 42));
			Assert.Equal("1", Num(s[1], 509, 77));
			Assert.Contains("Utama_ST_en(Clone)", s[1]);
			Assert.Contains("C_001(Clone) (288,742)", s[1]);
			Assert.Contains("finger(Clone)", s[1]);
			Assert.Contains("Utama00 (288,182)", s[1]);
		}

		[Fact]
		public void FlickLaunchesOppositeTheDragBouncesOffBlocksAndWallsAndStops()
		{
			// Twelve screens ten frames apart trace a throw, and a thirteenth after 300 more
			// frames shows the settled state. So s[1]..s[13] belong to the first throw and
			// s[14]..s[26] to the second.
			string trace = string.Concat(Enumerable.Repeat("frames 10;screen;", 12)) + "frames 300;screen;";
			var s = Play.Screens(Play.Run(Search(1) + "frames 700;screen;drag 288 182 388 82 10;" + trace + "drag 288 182 188 32 10;" + trace, ChanceSave(1)));
			Assert.Equal(3, Count(s[0], "Bobj_wall1(Clone)"));
			// up and left into the blue block at (-2,-1.5), which breaks; back to the right; it stops, and the next round begins
			var first = s.Skip(1).Take(12).Select(x => At(x, "Utama00")).Where(p => p.y > 190).ToList();
			Assert.True(first[0].x < 288);
			Assert.Equal(2, Count(s[12], "Bobj_wall1(Clone)"));
			Assert.True(first.Last().x > first.Min(p => p.x) + 100);
			Assert.Equal("2", Num(s[13], 509, 77));
			// up and right off the right wall, then up and left
			var second = s.Skip(14).Take(12).Select(x => At(x, "Utama00")).Where(p => p.y > 190).ToList();
			float right = second.Max(p => p.x);
			// The second drag pulls left and down, so the stone sets off to the right and passes x
			// 500 at the wall. It ends at least 50 pixels left of that and higher than its third
			// traced point.
			Assert.True(second[0].x > 288 && right > 500 && second.Last().x < right - 50 && second.Last().y > second[2].y);
			Assert.Equal("3", Num(s[26], 509, 77));
		}

		[Fact]
		public void ScoreInARingRaisesTheGaugeAMissShowsAndTheNextRoundBringsItsBlocks()
		{
			var s = Play.Screens(Play.Run(Search(1) + "frames 700;drag 288 182 288 62 10;frames 500;screen;drag 288 182 288 82 10;frames 100;screen;" +
				"frames 400;drag 288 182 288 32 10;frames 100;screen;frames 600;screen", ChanceSave(1)));
			// the white ring: 5 points once; round 2 brings block 2 (two purple blocks) beside block 1
			Assert.Equal("5", Num(s[0], 408, 957));
			Assert.Equal(2, Count(s[0], "Bobj_wall2(Clone)"));
			Assert.Equal(3, Count(s[0], "Bobj_wall1(Clone)"));
			Assert.Contains("miss_en(Clone)", s[1]);
			Assert.Equal("5", Num(s[1], 408, 957));
			// the red ring: 9 popups of 5 fly to the gauge, which fills to the friendship 30 and wins
			Assert.True(Count(s[2], "effect_Particle_UP(Clone)") >= 1);
			Assert.Equal("30", Num(s[3], 408, 957));
			Assert.Contains("result_win_en(Clone)", s[3]);
			Assert.Equal("3", Num(s[3], 168, 470));
		}

		[Fact]
		public void ObstaclesSendDarkBallsLevelTheStoneHealCountCoinsAndBreakYellowWithItsReds()
		{
			var s = Play.Screens(Play.Run(Search(5) + "frames 700;screen;drag 288 182 368 122 10;frames 30;screen;frames 370;screen;" +
				"drag 288 182 248 82 10;frames 50;screen;frames 400;screen;drag 288 182 218 35 10;frames 40;screen;" +
				"frames 400;screen;drag 288 182 328 2 10;frames 60;screen", ChanceSave(5)));
			Assert.Contains("attack (128,302)", s[0]);
			Assert.Equal(2, Count(s[0], "coin"));
			// the attack block sends a dark ball that lowers HP by 20; the stone took a coin on its way back
			Assert.Contains("Bobj_drk(Clone)", s[1]);
			Assert.Equal("80", Num(s[2], 306, 42));
			Assert.Equal(1, Count(s[2], "coin"));
			// round 2: through the power ball, the stone is level 1 worth 6
			Assert.Contains("Utama_Pup(Clone)", s[2]);
			// The backreferences require the DrawNum line right after Utama01 to sit at the
			// stone's own position and to show 6.
			Assert.Matches(@"Utama01 \((\d+),(\d+)\)\nDrawNum \(\1,\2\) = 6", s[3]);
			// round 3: the life item heals
			Assert.Equal(2, Count(s[4], "Bobj_wall3_A(Clone)"));
			Assert.Equal(4, Count(s[4], "redL") + Count(s[4], "redR"));
			Assert.Contains("recovery_en(Clone)", s[5]);
			Assert.Equal("100", Num(s[5], 306, 42));
			// round 4: a hit yellow block takes its red children with it
			Assert.Equal(4, Count(s[6], "redL") + Count(s[6], "redR"));
			Assert.Equal(2, Count(s[7], "redL") + Count(s[7], "redR"));
		}

		[Fact]
		public void EndWinJoinsTheFriendShowsTheResultPaysAndOpensTheNextArea()
		{
			// Nine friends are already joined, so winning this battle makes ten, and the run must
			// report the ten-friends achievement.
			string save = ChanceSave(1, "1,2,4,5,6,7,8,9,10");
			// s[0] comes after the end splash and s[1] is the result panel. Thirty screens ten
			// frames apart follow the close and the text wait, giving 32 screens in all.
			string o = Play.Run(Search(1) + "frames 700;drag 288 182 288 32 10;frames 300;screen;frames 440;screen;" +
				"tap botton_close;frames 200;tap textwait;" + string.Concat(Enumerable.Repeat("frames 10;screen;", 30)), save);
			var s = Play.Screens(o);
			Assert.Contains("battleEND_win_en(Clone)", s[0]);
			Assert.Contains("\"You win! Let's be friends!\"", s[0]);
			Assert.Contains("result_win_en(Clone)", s[1]);
			Assert.Contains("result_ratA(Clone)", s[1]);
			Assert.Equal("2000", Num(s[1], 288, 623));
			Assert.Equal("1", Num(s[1], 168, 470));
			Assert.Contains("TORRARIOPlayGameLeaderboardsSubmit", o);
			Assert.Contains("TORRARIOPlayGameAchievementUnlock ACHIEVEMENT_ID_FRIENDS_10", o);
			// Home comes back with the map where it was (its left end); area 2's panel pops in at its table place
			// (-180, 200), then "new area" shows and goes.
			int back = System.Array.FindIndex(s, x => x.Contains("home_city")), shown = System.Array.FindIndex(s, x => x.Contains("area_panel02_en")),
				told = System.Array.FindIndex(s, x => x.Contains("newarea_en")), gone = System.Array.FindLastIndex(s, x => x.Contains("newarea_en")) + 1;
			// Home returns first, then area 2's panel appears, then the new-area sign shows and
			// goes. All of this happens before the second-to-last screen, which s[^2] reads.
			Assert.True(back > 1 && back < shown && shown < told && told < gone && gone < s.Length - 1);
			var city = At(s[^2], "home_city(Clone)");
			Assert.True(city.x > 288 && city == At(s[back], "home_city(Clone)"));
			Assert.Equal(new Vector2(city.x - 180, city.y + 200), At(s[^2], "area_panel02_en(Clone)"));
			Assert.Equal("2000", Num(s[^2], 328, 947));
			// saved: the next start finds area 1 with no friend left to meet
			string home = Play.Run("frames 120;tap title_bg;frames 200;screen", save);
			Assert.Matches(@"area_panel01_en\(Clone\) \(.*\n.*= 0\n", home);
		}

		// ---- rules, in-process

		sealed class Con : ITorrarioTaskControl
		{
			/// <summary>
			/// Records every child task the battle adds, so tests can see what Task.Main started.
			/// Every task counts as active, and destroy calls do nothing.
			/// </summary>
			public readonly List<ITorrarioTask> Added = new List<ITorrarioTask>();
			public void AddChildTask(ITorrarioTask t) => Added.Add(t);
			public void DestroyChildTask(ITorrarioTask t) { }
			public bool IsTaskActive(ITorrarioTask t) => true;
			public void Destroy() { }
		}

		/// <summary>The battle task of friend id after its Init, as BattleManager starts it.</summary>
		static void WithTask(int id, System.Action<Task, Con, FriendData> test)
		{
			// The setup follows the summary's order: tutorial 1 marked ended, the manager's Init,
			// the BOOT2 resources, battle status for the friend, then the task's Init and one
			// frame before the test body.
			Play.Boot();
			Manage.SetTuto1Step((int)Valrabex.Event.Tutorial1.eSTEP.END);
			Valrabex.Event.Tutorial1.Init();
			var fd = Friend.m_FriendDataArray[id - 1];
			var con = new Con();
			var bm = new BattleManager(fd);
			bm.Init(con);
			ResourceManager.LoadGroup("BOOT2");
			BattleStatus.Instance.Init();
			BattleStatus.Instance.SetFriendData(fd);
			var task = new Task(fd);
			task.Init(con);
			Engine.Frame();
			// Exits the task and the manager and runs a frame so their objects are gone for the
			// next test, even when an assertion fails.
			try { test(task, con, fd); }
			finally { task.Exit(con); bm.Exit(con); Engine.Frame(); }
		}

		[Fact]
		public void BattleEndsOnHpZeroAndAFullGaugeWinsEvenThen()
		{
			WithTask(1, (task, con, fd) =>
			{
				// The first Main adds no task. With HP at 0, the next Main adds a BattleEnd and
				// the battle is lost.
				task.Main(con);
				Assert.Empty(con.Added);
				Status.m_HP.Set(0);
				task.Main(con);
				Assert.IsType<BattleEnd>(Assert.Single(con.Added));
				Assert.True(Status.IsBattleEnd() && !Status.IsWin());
				// After GameStartSet resets the state, HP 0 with m_Life copied from m_LifeMax (a
				// full gauge) still ends the battle, this time as a win, and adds a second task.
				Status.GameStartSet();
				Status.m_HP.Set(0);
				Status.m_Life.Copy(Status.m_LifeMax);
				task.Main(con);
				Assert.Equal(2, con.Added.Count);
				Assert.True(Status.IsWin());
			});
		}

		[Fact]
		public void RoundBlocksComeFromTheTablesAtFreeSpots()
		{
			// friend 4: block status 2, round 1 = block 1 (3 blue walls at position 1) and block 5 (power balls at position 5)
			WithTask(4, (task, con, fd) =>
			{
				task.BattleStart();
				// Twelve Main calls let the round start place its blocks. The three walls stand at
				// x -2, spaced 1.2 apart upward from y -1.5.
				for (int i = 0; i < 12; i++) task.Main(con);
				var walls = Engine.ActiveObjects.Where(g => g.name == "Bobj_wall1(Clone)").Select(g => g.transform.position).ToList();
				Assert.Equal(3, walls.Count);
				Assert.All(walls, p => Assert.Equal(-2f, p.x));
				Assert.Equal(new[] { -1.5f, -0.3f, 0.9f }, walls.Select(p => p.y).OrderBy(y => y));
				var balls = Engine.ActiveObjects.Where(g => g.name == "Utama_Pup(Clone)").Select(g => g.transform.position).ToList();
				Assert.Equal(Manage.GetStoneRetentionNum().Get(), balls.Count);
				Assert.All(balls, p => Assert.Equal(1.2f, p.x));
				Assert.Equal(balls.Count, balls.Select(p => p.y).Distinct().Count());
			});
		}

		[Fact]
		public void ABlockWithNoSpotsPlacesNothingAndTheNextRoundPlacesItsBlocks()
		{
			WithTask(1, (task, con, fd) =>
			{
				// ObstacleData is not public, so it is created and called through reflection; Init
				// takes the block number, 1 here.
				var type = typeof(Task).Assembly.GetType("Valrabex.Battle.Curling.ObstacleData");
				var data = System.Activator.CreateInstance(type, true);
				var init = type.GetMethod("Init");
				var tables = (List<GameExtTable>)typeof(GameExtData).GetField("m_ExtList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(GameExtData.Instance);
				var spots = tables.Find(t => t.GetName() == "block_position");
				int walls() => Engine.ActiveObjects.Count(g => g.name == "Bobj_wall1(Clone)");
				int before = walls();
				// Removing block_position from GameExtData's private table list leaves Init with
				// no spots. The finally puts it back even if Init throws.
				tables.Remove(spots);
				try { init.Invoke(data, new object[] { 1 }); }
				finally { tables.Add(spots); }
				Assert.Equal(before, walls());
				init.Invoke(data, new object[] { 1 });
				// With the table back, the same block places its three walls, and Destroy plus one
				// frame removes them again.
				Assert.Equal(before + 3, walls());
				type.GetMethod("Destroy").Invoke(data, null);
				Engine.Frame();
				Assert.Equal(before, walls());
			});
		}

		[Fact]
		public void AFriendWithOneAreaKeepsItAfterAThrow()
		{
			Play.Boot();
			var areas = Friend.GetPareaData(Friend.m_FriendDataArray[0].GetPareaID()).m_stPareaList;
			var all = areas.ToList();
			// Friend 1's shared area list is cut to its first entry and refilled in the finally.
			areas.RemoveRange(1, areas.Count - 1);
			try
			{
				WithTask(1, (task, con, fd) =>
				{
					for (int i = 0; i < 60; i++) task.Main(con);
					// a throw ends: the next area is picked, and the only one is area 0 again
					typeof(Task).GetMethod("PAreaChange", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(task, null);
					for (int i = 0; i < 60; i++) task.Main(con);
					Assert.Contains(Engine.ActiveObjects, g => g.name == all[0] + "(Clone)");
				});
			}
			finally { areas.Clear(); areas.AddRange(all); }
		}

		[Fact]
		public void InnermostRingCountsItsMultipleOfTheStonePointsAndAMissTakesATicket()
		{
			WithTask(1, (task, con, fd) =>
			{
				var stone = Object.Instantiate(Resources.Load<GameObject>("Prefabs/battle/utama/UtamaG03")).GetComponent<Stone>();
				// Moves the stone, runs one frame, clears pending point adds, and returns
				// PointCheck's score at that height.
				int Score(float y)
				{
					stone.transform.position = new Vector3(0, y, 0);
					Engine.Frame();
					Status.PoitAddClear();
					return stone.PointCheck().Get();
				}
				Status.RoundInit();
				// Before StoneLvUp the stone is worth 5. The innermost ring at y 2.3 gives 5×9 =
				// 45, and spots 0.5, 0.75, 1 and 1.25 lower give 5×4, 5×3, 5×2 and 5×1.
				Assert.Equal(45, Score(2.3f));
				Assert.Equal(20, Score(2.3f - 0.5f));
				Assert.Equal(15, Score(2.3f - 0.75f));
				Assert.Equal(10, Score(2.3f - 1f));
				// After these four scores, m_TargetB holds one entry. The miss at y -2.8 scores 0
				// and adds one m_TargetMiss entry.
				Assert.Single(Status.m_TargetB);
				Assert.Equal(5, Score(2.3f - 1.25f));
				Assert.Equal(0, Score(-2.8f));
				Assert.Single(Status.m_TargetMiss);
				Status.StoneLvUp();
				Assert.Equal((Manage.GetStonePower() + 5) * 9, (uint)Score(2.3f));
				// combo: the first hit is 0, the next 1; a miss gives -1 and its ticket shows the combo kept
				Status.ComboDispClear();
				Assert.Equal(0, Status.ComboCheck2(stone.GetStoneCollision()));
				Score(2.3f);
				Assert.Equal(1, Status.ComboCheck2(stone.GetStoneCollision()));
				Score(-2.8f);
				Assert.Equal(-1, Status.ComboCheck2(stone.GetStoneCollision()));
				Assert.Equal(new[] { 0, 1, 1 }, Status.m_PointTicketList.Select(t => t.m_Combo));
				// Tickets stay out until each is handed back with RecoveryPointTicket; only then
				// does PointAddBusy turn false.
				Assert.True(Status.PointAddBusy());
				foreach (var t in Status.m_PointTicketList.ToList()) Status.RecoveryPointTicket(t);
				Assert.False(Status.PointAddBusy());
				Object.Destroy(stone.gameObject);
			});
		}

		[Fact]
		public void AScoredStoneAddsPointsUntilItsLastPopupIsOut()
		{
			WithTask(1, (task, con, fd) =>
			{
				var stone = Object.Instantiate(Resources.Load<GameObject>("Prefabs/battle/utama/UtamaG03")).GetComponent<Stone>();
				stone.transform.position = new Vector3(0, 2.3f, 0);
				Engine.Frame();
				Status.RoundInit();
				Status.PoitAddClear();
				Status.ComboDispClear();
				stone.PointCheck();
				var coll = stone.GetStoneCollision();
				Status.ComboCheck2(coll);
				// IsPointAdd is true right after scoring and false after 120 engine frames.
				Assert.True(coll.IsPointAdd());
				for (int i = 0; i < 120; i++) Engine.Frame();
				Assert.False(coll.IsPointAdd());
				foreach (var t in Status.m_PointTicketList.ToList()) Status.RecoveryPointTicket(t);
				Object.Destroy(stone.gameObject);
			});
		}

		[Fact]
		public void TheAimGuideEndsWhereItsPathMeetsNoWall()
		{
			WithTask(1, (task, con, fd) =>
			{
				// Each wall is a 1 by 4 box tagged stagecoll at y 100. The walls at x 97 and 103
				// flank the guide's start at (100,100).
				GameObject Wall(float x) { var w = new GameObject("wall") { tag = "stagecoll" }; w.transform.position = new Vector3(x, 100, 0); w.AddComponent<BoxCollider2D>().size = new Vector2(1, 4); return w; }
				var walls = new[] { Wall(97), Wall(103) };
				var guide = new GameObject("guide").AddComponent<StoneTrajectory>();
				guide.Init();
				int markers() => Engine.ActiveObjects.Count(g => g.name.StartsWith("lineguid_b"));
				guide.SetPositionAndDir(new Vector2(100, 100), new Vector2(1, 0));
				Engine.Frame();
				Assert.True(markers() > 0);
				// straight up meets no wall: no marker, none along the last aim's bounces
				guide.SetPositionAndDir(new Vector2(100, 100), new Vector2(0, 1));
				Engine.Frame();
				Assert.Equal(0, markers());
				Object.Destroy(guide.gameObject);
				foreach (var w in walls) Object.Destroy(w);
			});
		}

		[Fact]
		public void ResultRatesByStrokesPaysAtMostEightCoinsAndKeepsTheBestStrokes()
		{
			WithTask(1, (task, con, fd) =>
			{
				var panel = typeof(Task).Assembly.GetType("Valrabex.Battle.Curling.ResultPanelSpr");
				// The friend's round, stroke and coin values and the player's coins are kept here
				// and restored at the end, since every Result writes them.
				var (round, stroke, coin) = (fd.GetBatteRound().Get(), fd.GetBatteStroke().Get(), fd.GetBatteCoin().Get());
				uint coins = Manage.GetCoin();
				// Sets the win flag, the strokes and the coins picked up, then adds ResultPanelSpr
				// to a new object and runs one frame for it to rate and pay.
				void Result(bool win, int strokes, int got)
				{
					Status.GameStartSet();
					if (win) Status.SetWin();
					Status.m_StoneStroke.Set(strokes);
					BattleStatus.Instance.GetCoinCount().Set(got);
					var g = new GameObject("result");
					g.AddComponent(panel);
					Engine.Frame();
					Object.Destroy(g);
				}
				// Ten coins picked up pay 16000 = 8 × 2000, the cap, and three pay 6000 more.
				// Count2 + 1 strokes store 2, Count1 + 1 store 1, and Count1 store 0.
				Result(true, fd.GetCount2() + 1, 10);
				Assert.Equal(coins + 16000, Manage.GetCoin());
				Assert.Equal(2, fd.GetBatteRound().Get());
				Assert.Equal(fd.GetCount2() + 1, fd.GetBatteStroke().Get());
				Result(true, fd.GetCount1() + 1, 3);
				Assert.Equal(coins + 22000, Manage.GetCoin());
				Assert.Equal(1, fd.GetBatteRound().Get());
				// Winning in Count2 strokes keeps the stored Count1 + 1, and a loss changes
				// neither the round value nor the strokes.
				Result(true, fd.GetCount2(), 0);
				Assert.Equal(fd.GetCount1() + 1, fd.GetBatteStroke().Get());
				Result(false, 1, 1);
				Assert.Equal(1, fd.GetBatteRound().Get());
				Assert.Equal(fd.GetCount1() + 1, fd.GetBatteStroke().Get());
				Result(true, fd.GetCount1(), 0);
				Assert.Equal(0, fd.GetBatteRound().Get());
				fd.SetBatteRound(new TorrarioEIData(round));
				fd.SetBatteStroke(new TorrarioEIData(stroke));
				fd.SetBatteCoin(new TorrarioEIData(coin));
				Play.Coins(coins);
			});
		}
	}
}
