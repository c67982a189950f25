using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Valrabex.GameData;
using Xunit;

namespace Game.Tests
{
	[Collection("game")]
	public class HomeTests
	{
		const string Home = "frames 120;tap title_bg;frames 300;";

		static string Line(string screen, string start) => screen.Split('\n').FirstOrDefault(l => l.StartsWith(start));
		static float[] At(string line) => line.Split('(', ')')[^2].Split(',').Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray();
		/// <summary>The info panel's numbers: max AP, AP, level, coins.</summary>
		static string[] Info(string screen) => screen.Split('\n').Where(l => l.StartsWith("DrawNum ")).Take(4).Select(l => l.Split("= ")[1]).ToArray();
		static bool InOrder(string o, params string[] lines) => lines.Select(l => o.IndexOf(l + "\n")).Aggregate(0, (at, i) => at >= 0 && i >= at ? i : -1) >= 0;

		/// <summary>A save with ap AP, the AP clock minutes back and coins.</summary>
		static string Save(int ap, int minutes = 0, uint coins = 0) => Play.Saved(() =>
		{
			Play.Coins(coins);
			Manage.DecAP(Manage.GetAP());
			Manage.AddAP(new TorrarioEIData(ap));
			typeof(Manage).GetField("m_ApT", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.Now.AddMinutes(-minutes).ToFileTime());
		});

		[Fact]
		public void MapShowsAreaPanelsAndAFlickOrArrowScrollsToTheOtherEndOnly()
		{
			var s = Play.Screens(Play.Run(Home + "screen;drag 400 500 200 500 10;frames 60;screen;drag 400 500 200 500 10;frames 60;screen;" +
				"drag 200 500 400 500 10;frames 60;screen;tap botton_change_1;frames 60;screen;tap botton_change_0;frames 60;screen;tap area_panel01_en;frames 100;screen", Save(20)));
			// The city starts at its left end and goes between it and the right end, as far the other side of the centre
			// (half the city's width less half the window's); area 1's panel at its table place (-420, 180).
			float[] city = At(Line(s[0], "home_city"));
			Assert.True(city[0] > 288 && city[1] == 562);
			Assert.Equal(new[] { city[0] - 420, city[1] + 180 }, At(Line(s[0], "area_panel01_en")));
			Assert.Equal($"DrawNum ({city[0] - 395},{city[1] + 164}) = 3", Line(s[0], "DrawNum (" + (city[0] - 395))); // friends to meet
			Assert.Contains(s[0].Split('\n'), l => l.StartsWith("ex_mark") && Math.Abs(At(l)[0] - (city[0] - 362)) < 10); // its NEW badge
			string[] ends = { "L change_1", "R change_0", "R change_0", "L change_1", "R change_0", "L change_1" };
			for (int i = 0; i < ends.Length; i++)
			{
				Assert.Equal(ends[i][0] == 'L' ? city[0] : 576 - city[0], At(Line(s[i], "home_city"))[0]);
				Assert.Single(s[i].Split('\n'), l => l.StartsWith("botton_change_"));
				Assert.Contains("botton_" + ends[i].Split(' ')[1], s[i]);
			}
			Assert.Contains("DrawText (288,762) \"Station\"", s[6]);
		}

		[Fact]
		public void InfoPanelShowsApRegainedWhileAwayLevelAndCoins()
		{
			var s = Play.Screens(Play.Run(Home + "screen", Save(0, 25, 1234)));
			Assert.Equal(new[] { "20", "2", "1", "1234" }, Info(s[0]));
			// The gauge is 2/20 full: its left end stays put, so its centre sits 0.94*0.9/2 units left of full.
			Assert.Equal(186 - 42.3, At(Line(s[0], "gage_koudou3"))[0], 1.0);
		}

		[Fact]
		public void MovieRefillsApFromZeroToMaxThroughTheAd()
		{
			string o = Play.Run(Home + "screen;tap botton_mov_en;frames 60;screen;tap botton_mov2_en;frames 60;screen", Save(0));
			var s = Play.Screens(o);
			Assert.Equal("0", Info(s[0])[1]);
			Assert.Contains("botton_mov2_en", s[1]);
			Assert.True(InOrder(s[2], "UnityPlayerActivity.TORRARIOAdMobVideoAdShow", "UnityPlayerActivity.TORRARIOAdMobVideoAdPlaying",
				"UnityPlayerActivity.TORRARIOAdMobVideoAdBusy", "UnityPlayerActivity.TORRARIOAdMobVideoAdReward"), s[2]);
			Assert.Equal("20", Info(s[2])[1]);
			Assert.DoesNotContain("mov_panel", s[2]);
		}

		[Fact]
		public void AFailedMovieShowsTheErrorThenThePanelAgainAndNoAp()
		{
			var s = Play.Screens(Play.Run(Home + "tap botton_mov_en;frames 60;tap botton_mov2_en;frames 60;screen;tap botton_close;frames 60;screen;tap botton_close;frames 60;screen", Save(0), adFails: true));
			Assert.Contains("\"Video playback failed.\"", s[0]);
			Assert.DoesNotContain("botton_mov2_en", s[0]);
			Assert.DoesNotContain("failed", s[1]);
			Assert.Contains("botton_mov2_en", s[1]);
			Assert.DoesNotContain("mov_panel", s[2]);
			Assert.Equal("0", Info(s[2])[1]);
		}

		[Fact]
		public void TooFewCoinsShowAMessageThatGoes()
		{
			var s = Play.Screens(Play.Run(Home + "tap botton_shop;frames 100;tap shop_buy_en;frames 10;screen;frames 100;screen", Save(0)));
			Assert.Contains("errorTXT_coin_en", s[0]);
			Assert.DoesNotContain("errorTXT_coin_en", s[1]);
		}

		/// <summary>Runs check on areas made here from the table as on a first launch, each with one friend of its own
		/// not yet met, with friends as the game's friends (none by default) and level 1; the game's own are put back after.</summary>
		static void WithAreas(Action<AreaData[]> check, FriendData[] friends = null)
		{
			Play.Boot();
			var areas = Area.m_AreaDataArray;
			var was = Friend.m_FriendDataArray;
			try
			{
				var table = GameExtData.Instance.Get("area");
				Area.m_AreaDataArray = new AreaData[table.GetRowCount()];
				for (uint i = 0; i < table.GetRowCount(); i++)
				{
					var a = Area.m_AreaDataArray[i] = new AreaData();
					a.Create(new GMSysFile(), table, i);
					a.m_FriendList.Add(new FriendData());
				}
				Friend.m_FriendDataArray = friends ?? new FriendData[0];
				Manage.GetLV().Set(1);
				check(Area.m_AreaDataArray);
			}
			finally
			{
				Area.m_AreaDataArray = areas;
				Friend.m_FriendDataArray = was;
				Manage.SetCurretLV();
			}
		}

		[Fact]
		public void SearchCostsTheAreasApUntilAllItsFriendsAreMetThenTwelve()
		{
			WithAreas(a =>
			{
				Assert.Equal(2, a[0].NeedAp().Get());
				Assert.Equal(3, a[4].NeedAp().Get());
				Assert.Equal(5, a[13].NeedAp().Get());
				a[0].m_FriendList[0].ToBecomeFriends();
				Assert.Equal(12, a[0].NeedAp().Get());
			});
		}

		[Fact]
		public void ChancePointsRiseByFourToTwentyWhereTheChanceIsAndStopWhenAllAreMet()
		{
			WithAreas(a =>
			{
				for (int n = 1; n <= 6; n++)
				{
					Assert.Equal(n == 6, a[0].IsCpChance());
					a[0].AddCurrentCp();
					Assert.Equal(Math.Min(4 * n, 20), a[0].GetCurrentCp().Get());
				}
				a[0].ClearCurrentCp();
				a[0].m_FriendList[0].ToBecomeFriends();
				a[0].AddCurrentCp();
				Assert.Equal(0, a[0].GetCurrentCp().Get());
			});
		}

		[Fact]
		public void AreaOpensUnconditionallyOrWhenItsAreaIsCleared()
		{
			WithAreas(a =>
			{
				// type 1 (area 1): opened and moved on a step each pass, never named as newly opened
				Assert.Null(Area.CheckAreaOpen(false));
				Assert.True(a[0].IsOpen() && !a[0].IsOpenFirst() && a[0].IsNew());
				Area.CheckAreaOpen(false);
				Assert.True(a[0].IsOpen() && !a[0].IsNew());
				// type 2 (area 2 after area 1): closed until area 1 is cleared, then opened once, first time
				Assert.False(a[1].IsOpen());
				a[0].m_FriendList[0].ToBecomeFriends();
				Assert.Same(a[1], Area.CheckAreaOpen(false));
				Assert.True(a[1].IsOpenFirst());
				Assert.Equal(2, a[1].GetOpenAreaType());
				Assert.Null(Area.CheckAreaOpen(false));
				// at boot (clear flag) a first opening is passed: the panel shows at once
				Area.CheckAreaOpen(true);
				Assert.True(a[1].IsOpen() && !a[1].IsOpenFirst());
			});
		}

		[Fact]
		public void AreaOpensAtLevelThreeOrNinetyNineFriends()
		{
			var met = Enumerable.Range(0, 99).Select(_ => new FriendData()).ToArray();
			WithAreas(a =>
			{
				// type 3 (area 7 at level 3)
				Assert.Null(Area.CheckAreaOpen(false));
				Manage.GetLV().Set(3);
				Assert.Same(a[6], Area.CheckAreaOpen(false));
				Assert.Equal(3, a[6].GetOpenAreaType());
				Manage.GetLV().Set(1);
				// type 100 (area 14 at 99 friends)
				foreach (var f in met.Skip(1)) f.ToBecomeFriends();
				Assert.Null(Area.CheckAreaOpen(false));
				Assert.False(a[13].IsOpen());
				met[0].ToBecomeFriends();
				Assert.Same(a[13], Area.CheckAreaOpen(false));
				Assert.Equal(100, a[13].GetOpenAreaType());
			}, met);
		}

		[Fact]
		public void ANewStatusMessageHidesTheOneStillShowingAndBothAreGoneAfter()
		{
			Play.Boot();
			Valrabex.ResourceManager.LoadGroup("HOME");
			var t = new Valrabex.StatusMessage.Task();
			t.Init(null);
			var shown = (UnityEngine.GameObject[])typeof(Valrabex.StatusMessage.Task).GetField("m_Obj", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(t);
			Valrabex.StatusMessage.Req(Valrabex.StatusMessage.eTYPE.NO_AP);
			t.Main(null);
			Valrabex.StatusMessage.Req(Valrabex.StatusMessage.eTYPE.NO_COIN);
			t.Main(null);
			Assert.False(shown[2].activeSelf);
			for (int i = 0; i < 80; i++) t.Main(null);
			Assert.False(Valrabex.StatusMessage.IsBusy());
			Assert.All(shown, o => Assert.False(o.activeSelf));
			t.Exit(null);
		}

		[Fact]
		public void LeavingHomeTakesAllItsButtonsAway()
		{
			Play.Boot();
			Valrabex.ResourceManager.LoadGroup("BOOT2");
			Valrabex.ResourceManager.LoadGroup("HOME");
			var home = new Valrabex.HomeTask();
			home.Init(new EventTests.Con { Active = false }); // runs none of the child tasks home adds
			var buttons = new[] { "m_BtAlbum", "m_BtShop", "m_BtPoint", "m_BtMenu", "m_BtMovie" }
				.Select(n => (UnityEngine.Object)typeof(Valrabex.HomeTask).GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(home)).ToArray();
			home.Exit(null);
			UnityEngine.Engine.Frame();
			Assert.All(buttons, b => Assert.True(b == null));
		}
	}
}
