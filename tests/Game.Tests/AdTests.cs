/*
 * Drives scripted play sessions through Play.Run and checks the ad calls reported in each captured
 * screen. The banner is shown on the title and home screens and hidden when another screen, such
 * as the shop, opens. The native ad on the result panel reports a click when tapped, and the
 * result panel stays open until its close button is pressed.
 */
using Xunit;

namespace Game.Tests
{
	[Collection("game")]
	public class AdTests
	{
		const string Home = "seed 1;frames 120;tap title_bg;frames 300;", Shot = "drag 288 182 288 600 8;frames 500;";
		const string Show = "UnityPlayerActivity.TORRARIOAdMobBannerAdShow", Hide = "UnityPlayerActivity.TORRARIOAdMobBannerAdHide";

		[Fact]
		public void TheBannerShowsOnTitleAndHomeAndGoesWhenAnotherScreenOpens()
		{
			var s = Play.Screens(Play.Run("frames 120;screen;tap title_bg;frames 300;screen;tap botton_shop;frames 100;screen;back;frames 200;screen", Play.Saved()));
			Assert.Contains(Show, s[0]);
			Assert.Contains(Show, s[1]);
			Assert.DoesNotContain(Hide, s[1]);
			Assert.Contains(Hide, s[2]);
			Assert.Contains(Show, s[3]);
		}

		[Fact]
		public void TheResultPanelShowsTheNativeAdWhoseTapIsAClickNotAClose()
		{
			var s = Play.Screens(Play.Run(Home + "tap area_panel01_en;frames 100;tap botton_tansaku2_en;frames 700;" + Shot + Shot
				+ "screen;tap square16;frames 30;screen;tap botton_close;frames 300;screen", EventTests.Save(1, 1, 0, 0)));
			Assert.Contains("Nend.LoadNativeAd", s[0]);
			Assert.Contains("Nend.Activate NendNativeBanner", s[0]);
			Assert.Contains("square16(Clone) (288,412)", s[0]);
			Assert.Contains("DrawText (128,232) \"A plain ad from the \\nad stand-in\"", s[0]); // under the image, cut after 20
			Assert.Contains("Nend.AdClicked", s[1]);
			Assert.Contains("result_bg_en(Clone)", s[1]);
			Assert.DoesNotContain("result_bg_en", s[2]);
			// the image hangs below its top edge (288,412): a tap on its lower half is a click too
			string low = Play.Run(Home + "tap area_panel01_en;frames 100;tap botton_tansaku2_en;frames 700;" + Shot + Shot + "tap 288 262;frames 30;screen", EventTests.Save(1, 1, 0, 0));
			Assert.Contains("Nend.AdClicked", low);
		}
	}
}
