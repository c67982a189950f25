/*
 * Checks the friend album through scripted sessions that start from saves built by Save with the
 * game's own save code. The tests cover which friends each page shows, page turning by arrows and
 * flicks with wrap-around, and the friend info panel. They also cover a repeat battle paid for
 * with AP and the interstitial shown on a counted album close. Screen dumps are searched as text
 * with Contains, Matches and Count.
 */
using System.Text.RegularExpressions;
using Torrario.Common;
using Valrabex.GameData;
using Xunit;

namespace Game.Tests
{
	[Collection("game")]
	public class AlbumTests
	{
		/// <summary>A save with friends 1, 4 (page 1) and 13 (page 2) joined and their event seen, the given AP and
		/// the album's close counter at closes, written with the game's save file code and keys; the game in this
		/// process is left as it was.</summary>
		static string Save(int ap, int closes = 0)
		{
			Play.Boot();
			// Pointing Device.SaveFolder at the fresh folder makes GMSysFile load and save there.
			// Restoring was afterwards keeps the already booted game on its previous folder.
			string dir = Play.Saved(), was = UnityEngine.Device.SaveFolder;
			UnityEngine.Device.SaveFolder = dir;
			var f = new GMSysFile();
			f.Load();
			// Array indices 0, 3 and 12 give the friends named in the summary; each one gets the
			// joined code under its id's key.
			foreach (uint i in new uint[] { 0, 3, 12 }) f.Set(SVTag._SV_FR_MY + Friend.GetFriendDataWithArrayIdx(i).GetID().Get(), FriendData.CODE_FR);
			f.Set("evhfriend", new TorrarioEIData(1));
			f.Set(SVTag._SV_AP, new TorrarioEIData(ap));
			f.Set(SVTag._SV_INTER, new TorrarioEIData(closes));
			f.Save();
			UnityEngine.Device.SaveFolder = was;
			return dir;
		}

		const string Open = "frames 120;tap title_bg;frames 200;tap botton_album_en;frames 300;";
		static int Count(string s, string what) => Regex.Matches(s, Regex.Escape(what)).Count;

		[Fact]
		public void AZeroFilledNumberWiderThanItsWidthShowsEveryDigit()
		{
			Play.Boot();
			var n = DrawNum.Create(null, "number_ap", DrawNum.eALIGN.CENTER);
			// 123 has three digits against a width of 2, and the test expects three digit children
			// rather than a cut to two.
			n.SetNumMaxDigitFillZero(123, 2);
			Assert.Equal(3, n.transform.childCount);
			UnityEngine.Object.Destroy(n.gameObject);
		}

		[Fact]
		public void PagesShowJoinedFriendsAndTurnWithArrowsAndFlicks()
		{
			// Page 1 holds slots 1 to 10, so with friends 1 and 4 joined, eight closed slots
			// remain. The number at (118,902) is the page's first slot: 1, then 11 after the
			// arrow. A rightward drag goes back to 1.
			var s = Play.Screens(Play.Run(Open + "screen;tap botton_change_1;frames 100;screen;drag 150 500 400 500 10;frames 100;screen", Save(50)));
			Assert.Contains("C_001(Clone) (193,862)", s[0]);
			Assert.Contains("C_004(Clone) (193,352)", s[0]);
			Assert.Contains("result_ratD(Clone) (118,834)", s[0]);
			Assert.Matches(@"ex_mark\(Clone\) \(\d+,9\d\d\)", s[0]); // NEW on slots 1 and 4
			Assert.Matches(@"ex_mark\(Clone\) \(\d+,4\d\d\)", s[0]);
			Assert.Equal(8, Count(s[0], "album_cp002")); // closed slots
			Assert.Contains("DrawNum (118,902) = 1\n", s[0]);
			Assert.Contains("DrawNum (118,902) = 11\n", s[1]);
			Assert.Contains("C_013(Clone) (193,522)", s[1]);
			Assert.Contains("DrawNum (118,902) = 1\n", s[2]);
		}

		[Fact]
		public void PagesWrapBothWays()
		{
			// From the first page, the back arrow wraps to the page that starts at 91, and a
			// leftward drag from there wraps forward to 1.
			var s = Play.Screens(Play.Run(Open + "tap botton_change_0;frames 100;screen;drag 400 500 150 500 10;frames 100;screen", Save(50)));
			Assert.Contains("DrawNum (118,902) = 91\n", s[0]);
			Assert.Contains("DrawNum (118,902) = 1\n", s[1]);
		}

		[Fact]
		public void TapOnAFriendOpensItsInfoAndEndsItsNewBadge()
		{
			var s = Play.Screens(Play.Run(Open + "screen;tap C_001;frames 60;screen;tap botton_close 1;frames 60;screen", Save(50)));
			foreach (var t in new[] { "album_cpbg_en", "\"Aoi\"", "\"17\"", "\"Cake\"", "\"Cold\"", "\"Station\"", "\"A friend from the Station.\"",
				"C_001(Clone) (156,602)", "result_ratD(Clone) (118,235)", "DrawNum (216,235) = 0", "DrawNum (370,224) = 50" })
				Assert.Contains(t, s[1]);
			// Opening friend 1's info clears exactly one NEW mark.
			Assert.Equal(Count(s[0], "ex_mark") - 1, Count(s[1], "ex_mark"));
			Assert.DoesNotContain("album_cpbg_en", s[2]);
		}

		[Fact]
		public void BattleAgainTakesApStartsABattleAndReturnsToTheFriend()
		{
			// AP falls from 50 to 30 after one battle started from the album. After the result
			// closes, the friend's panel is back, and its button starts a second battle.
			string o = Play.Run(Open + "tap C_001;frames 60;tap album_battle_start;frames 400;screen;drag 288 182 288 40 10;frames 400;" +
				"tap botton_close;frames 400;screen;tap album_battle_start;frames 400;screen", Save(50));
			var s = Play.Screens(o);
			Assert.Contains("StartCircle(Clone)", s[0]);
			Assert.Contains("DrawText (288,986) \"Aoi\"", s[0]);
			Assert.Contains("album_cpbg_en", s[1]);
			Assert.Contains("\"Aoi\"", s[1]);
			Assert.Contains("DrawNum (370,224) = 30", s[1]);
			Assert.Contains("result_ratA(Clone) (118,834)", s[1]);
			Assert.Contains("StartCircle(Clone)", s[2]);
		}

		[Fact]
		public void CloseButtonAndBackReturnHomeAndEveryTenthCloseWaitsForAnInterstitial()
		{
			// With the close counter at 7, the button close and the first back show no
			// interstitial. The third close shows one while the album is still drawn, and 40
			// frames later the album is gone.
			string o = Play.Run(Open + "tap botton_close;frames 120;tap botton_album_en;frames 200;back;frames 120;screen;" +
				"tap botton_album_en;frames 200;back;frames 60;screen;frames 40;screen", Save(50, 7));
			var s = Play.Screens(o);
			Assert.DoesNotContain("AlbumFlickArea", s[0]);
			Assert.DoesNotContain("Interstitial", s[0]);
			Assert.Contains("TORRARIOAdMobInterstitialAdShow", s[1]);
			Assert.Contains("AlbumFlickArea", s[1]);
			Assert.DoesNotContain("AlbumFlickArea", s[2]);
			Assert.Equal(1, Count(o, "Interstitial"));
		}

		[Fact]
		public void BattleNeeds20Ap()
		{
			// Each save is read by its own run, so 19 AP gives the refusal sound and panel with AP
			// unchanged, while 20 AP reaches the battle title.
			const string Try = Open + "tap C_001;frames 60;tap album_battle_start;frames 5;screen;frames 200;screen";
			string low = Play.Run(Try, Save(19)), enough = Play.Run(Try, Save(20));
			Assert.Contains("plays button56", low);
			Assert.Contains("mov_panel(Clone)", low);
			Assert.Contains("DrawNum (370,224) = 19", low);
			Assert.DoesNotContain("battle_title", low);
			Assert.Contains("battle_title", enough);
		}
	}
}
