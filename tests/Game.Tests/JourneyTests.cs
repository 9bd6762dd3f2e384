// The whole chain from the program's start, as a person plays it: language, title, new game, the tavern (three heroes
// hired, the adventure started), the town, the inventory, the overland journey with its event, the dungeon's first room.
using System.Text.RegularExpressions;
using Xunit;

public class JourneyTests
{
	static string Hire(int n)
	{
		return "click v_Prefab_Hero(Clone)/Selector#" + n + ";wait 1;press EventPopupHire;wait 1;";
	}

	static string Repeat(string commands, int times)
	{
		return string.Concat(System.Linq.Enumerable.Repeat(commands, times));
	}

	[Fact]
	public void FromTheStartThroughTownAndOverlandIntoTheFirstRoom()
	{
		string output = new PlayerRun().Play("wait 5;press EventCheckboxEnglish;press EventButtonLanguageOk;wait 1;show;"
			+ "press EventButtonNewGame;wait 1;press EventCampaign1;wait 3;press EventPopupWelcomeButtonOK;wait 2;show;"
			+ Hire(1) + Hire(2) + Hire(3) + "show;press EventButtonStart;wait 20;press EventTalkAdvance;wait 1;press EventTalkAdvance;wait 4;show;"
			+ "press EventClose v_Popup_Achievement;wait 1;press EventButtonInventory;wait 4;show;press EventButtonGo;wait 9;show;"
			// the event's lines, then its answers; the last answer of every event is no fight (loot or nothing)
			+ Repeat("press EventTalkAdvance;wait 1;", 3) + "show;click v_ButtonsOptions_2;wait 1;"
			// any event unlocks "Adventurer" and its hero: two popups, under which the party stands still
			+ "press EventClose v_Popup_Achievement;wait 1;press EventClose v_Popup_Achievement;wait 1;"
			+ Repeat("press EventTalkAdvance;wait 1;", 3) + "wait 25;show");
		Assert.DoesNotContain("error ", output);
		string[] screens = output.Split("scene ");
		Assert.StartsWith("SceneTitleMenu", screens[1]);
		Assert.StartsWith("SceneTavern", screens[2]);
		Assert.Contains("Rerolls left: 3x", screens[2]);
		Assert.Contains("button v_Button_Start enabled", screens[3]);
		Assert.Equal(3, Regex.Matches(screens[3], @"text v_HeroDisplays\[\d\]: \w").Count);
		Assert.StartsWith("SceneTown", screens[4]);
		Assert.StartsWith("SceneInventory", screens[5]);
		Assert.Contains("text v_Textmesh_Gold: 800", screens[5]);
		// on the way: someone speaks, and answers are offered
		Assert.StartsWith("SceneOverland", screens[6]);
		Assert.Contains("text v_Talkbox/v_TalkingName: ", screens[6]);
		Assert.StartsWith("SceneOverland", screens[7]);
		Assert.Contains("button v_Talkbox/v_ButtonsOptions_2 enabled", screens[7]);
		// arrived: the run's treasure waits in the first room
		Assert.StartsWith("SceneRoomTreasure", screens[8]);
		Assert.Contains("text v_Textmesh_Message: A treasure! Who tries the lock?", screens[8]);
		Assert.Equal(3, Regex.Matches(screens[8], @"text v_HeroAttributes\[\d\]: \w+: \d+\\n\d+% Chance").Count);
	}
}
