using Xunit;

public class MenuTests
{
	[Fact]
	public void FirstStartAsksLanguageThenFeedbackAndLaterStartsGoStraightToMain() {
		using (Play play = new Play()) {
			string s = play.Run("show", "click Deutsch", "show", "click Ja", "show");
			Assert.Contains("PickerTitle \"Language\"", s.Substring(0, s.IndexOf("> click Deutsch")));
			Assert.Contains("MsgBoxButton1 \"Ja\"", Play.After(s, "click Deutsch"));
			Assert.Contains("button New \"Neues Spiel\"", Play.After(s, "click Ja"));
			s = play.Run("show");
			Assert.Contains("button New \"Neues Spiel\"", s);
			Assert.DoesNotContain("PickerTitle", s);
		}
	}
}
