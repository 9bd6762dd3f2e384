/*
 * Drives a dialogue box whose text, name labels, end marker, level icon and response buttons
 * change as lines advance. BeginSequence must run first: it stores the show, close and option
 * callbacks, subscribes the option buttons and hides everything. StartNpcTalk,
 * StartDialogueOptions, ShowMessage and ShowMessageLines each fill m_CurrentLines, reset the index
 * and draw the first line through ShowCurrentLine. EventTalkAdvance either finishes the text
 * animation or calls OnNext, which steps through the lines. On the last line of a Dialogue,
 * response buttons appear, a press picks a new line list through ChooseResponse, and Close hides
 * the box and fires the close callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Extensions;

/// <summary>
/// Updates and controls the UI elements for a talkbox
/// </summary>
public class Talkbox : MonoBehaviour
{
	// External Assignments
	public tk2dTextMesh v_TalkingName;							// NPC's Name
	public TextAnimation v_TalkingText;							// NPC's lines text
	public tk2dTextMesh v_TalkingQuestName;						// Quest name (if it is a Q line)
	public tk2dTextMesh v_TalkingDungeonName;					// Dungeon name (if it is a Q line)
	public Animation2D v_MarkerAnimation;
	public tk2dButton[] v_ButtonsToHideAtStart;					// Buttons that need to be hidden at the start (i.e. response buttons)
	public tk2dButton[] v_ButtonsOptions;						// Refs to buttons
	public Animation2D v_NPC_Level_Icon;						// Reference to the NPC's level icon

	/// <summary>
	/// Local x of the name labels; the wider value leaves room for the level icon when a quest
	/// preview shows it.
	/// </summary>
	private const float cNAME_X = 10;
	private const float cNAME_X_WITH_ICON = 25;
	
	/// <summary>
	/// Index into m_CurrentLines; every start method and ChooseResponse reset it to 0.
	/// </summary>
	private int m_CurrentLineIndex;
	private NPC talkingNPC;										// NPC refs for showing it's lines
	private DialogueData scriptLine;							// Script line refs if we only want to show that
	private TalkSource m_LineType;								// Type of talk box this is
	private bool cancellable;
	private List<string> m_CurrentLines;
	private AdvanceHandler m_ShowCallback;
	private OptionChosenHandler m_OptionChosenCallback;
	private AdvanceHandler m_CloseCallback;
	/// <summary>
	/// Dialogue progress: Idle while the script's own lines play, Clearing while response buttons
	/// wait for a press, ShowingOptions while the chosen response's lines play.
	/// </summary>
	private TalkState m_ButtonOption;
	
	/// <summary>
	/// Callback delegate
	/// </summary>
	public delegate void AdvanceHandler();
	public delegate void OptionChosenHandler(int selected);
	public enum TalkSource
	{
		NpcTalk,
		NpcQuestTalk,
		Dialogue,
		Closed,
	};
	public enum TalkState
	{ 
		Idle,
		Clearing,
		ShowingOptions,
	};

	/// <summary>
	/// Initialze the talkbox with it's callbacks
	/// </summary>
	public void BeginSequence(AdvanceHandler onshow, AdvanceHandler onhide, OptionChosenHandler bcallback = null)
	{
		m_CurrentLines = null;
		m_ShowCallback = onshow;
		m_CloseCallback = onhide;
		m_OptionChosenCallback = bcallback;

		// Add button listeners
		if (v_ButtonsOptions != null)
		{
			// Each call adds another subscription, so calling BeginSequence twice makes one press
			// run EventButtonOption twice.
			for (int i = 0; i < v_ButtonsOptions.Length; ++i)
				v_ButtonsOptions[i].ButtonPressedEvent += EventButtonOption;
		}
		v_ButtonsToHideAtStart.Hide();
		this.Hide();
	}

	/// <summary>
	/// Start dialogue with normal NPC
	/// </summary>
	public void StartNpcTalk(NPC sender, TalkSource talktype, bool c)
	{
		this.Show();
		v_ButtonsOptions.Hide();

		talkingNPC = sender;
		scriptLine = null;
		m_LineType = talktype;
		cancellable = c;
		m_CurrentLineIndex = 0;
		// Requires a non-null sender, since its script supplies the text gender.
		v_TalkingText.Initialise(sender.GetScript().d_NPCGender);
		m_CurrentLines = null;

		v_NPC_Level_Icon.Stop();

		switch(m_LineType)
		{
		case TalkSource.NpcTalk:
			{
				m_CurrentLines = talkingNPC.Talk();

				int currentLevel = talkingNPC.GetQuestHandler().GetCurrentLevel();
				// Frames become a comma list: current level 2 with next level 3 gives "2,3", so
				// the icon animates between both.
				v_NPC_Level_Icon.v_Frames = currentLevel.ToString();
				if(ShowNextStageLevelText())
				{
					int nextLevel = talkingNPC.GetQuestHandler().GetNextLevel();
					v_NPC_Level_Icon.v_Frames += "," + nextLevel.ToString();
				}

				v_NPC_Level_Icon.Initialize(true, string.Empty, false);
				v_NPC_Level_Icon.Play();

			}break;
		// Only these two talk types fill m_CurrentLines; the quest case uses the script's list
		// itself rather than a copy.
		case TalkSource.NpcQuestTalk:
			{
				m_CurrentLines = talkingNPC.GetScript().scriptedLines;
			}
			break;
		}

		ShowCurrentLine();

		// Specialised callback
		if (m_ShowCallback != null)
			m_ShowCallback();
	}

	/// <summary>
	/// Start dialogue of scripted line
	/// </summary>
	public void StartDialogueOptions(DialogueData sender, int expectedResponses)
	{
		this.Show();
		v_ButtonsOptions.Hide();

		talkingNPC = null;
		scriptLine = sender;
		m_LineType = TalkSource.Dialogue;
		cancellable = false;
		m_CurrentLineIndex = 0;
		v_TalkingText.Initialise(scriptLine.d_NPCGender);
		// The lines are copied so that ChooseResponse can later replace m_CurrentLines without
		// touching the script's d_Lines.
		m_CurrentLines = new List<string>();
		foreach (string line in scriptLine.d_Lines)
			m_CurrentLines.Add(line);
		m_ButtonOption = TalkState.Idle;

		ShowCurrentLine();

		// Specialised callback
		if (m_ShowCallback != null)
			m_ShowCallback();

		// A negative value waits for the player; zero or more jumps straight to that response, as
		// if its button had been pressed, and also fires the option callback.
		if(expectedResponses >= 0)
		{
			ButtonsVisible();
			ChooseResponse(expectedResponses);
		}
	}

	/// <summary>
	/// Show a single message line
	/// </summary>
	public void ShowMessage(string talkingName, string line, bool c)
	{
		List<string> lines = new List<string>();
		lines.Add(line);
		ShowMessageLines(talkingName, lines, c);
	}

	public void ShowMessageLines(string talkingName, List<string> lines, bool c)
	{
		this.Show();
		v_ButtonsOptions.Hide();
		if (v_NPC_Level_Icon != null)
			v_NPC_Level_Icon.Hide();

		talkingNPC = null;
		scriptLine = null;
		// Closed matches no case in ShowCurrentLine's switch, so the name set below is kept and no
		// NPC data is read.
		m_LineType = TalkSource.Closed;
		cancellable = c;
		m_CurrentLineIndex = 0;
		v_TalkingText.Initialise(eGender.Male);
		v_TalkingQuestName.SetText(string.Empty);
		v_TalkingDungeonName.SetText(string.Empty);
		m_CurrentLines = lines;

		v_TalkingName.SetText(talkingName);

		ShowCurrentLine();

		// Specialised callback
		if (m_ShowCallback != null)
			m_ShowCallback();
	}

	void ShowCurrentLine()
	{
		// The last line shows the end marker, except in a Dialogue whose responses are still to
		// come, where the next marker signals that buttons follow. In a cancellable box the end
		// marker is hidden because OnNext will not close it.
		if (IsLastLine())
		{
			if (m_LineType != TalkSource.Dialogue || m_ButtonOption != TalkState.Idle)
			{
				v_MarkerAnimation.SetVisible(!cancellable);
				v_MarkerAnimation.Initialize(true, "TextMarkerEnd_1", true);
			}
			else
			{
				v_MarkerAnimation.Show();
				v_MarkerAnimation.Initialize(true, "TextMarkerNext_1", true);
			}
		}
		else
		{
			v_MarkerAnimation.Show();
			v_MarkerAnimation.Initialize(true, "TextMarkerNext_1", true);
		}

        // Positions are reset and the icon hidden on every line, so only the quest preview case
        // below moves the labels and shows the icon again.
        v_TalkingName.SetLocalX(cNAME_X);
        if (v_TalkingQuestName != null)
            v_TalkingQuestName.SetLocalX(cNAME_X);
        if (v_TalkingDungeonName != null)
            v_TalkingDungeonName.SetLocalX(cNAME_X);
        if (v_NPC_Level_Icon != null)
            v_NPC_Level_Icon.Hide();

        switch (m_LineType)
		{
		case TalkSource.NpcTalk:
		case TalkSource.NpcQuestTalk:
		{
			if(talkingNPC.IsQuestPreview())		// Show the level icon and make room for it
			{
                v_NPC_Level_Icon.Show();
				v_TalkingName.SetLocalX(cNAME_X_WITH_ICON);
				v_TalkingQuestName.SetLocalX(cNAME_X_WITH_ICON);
				v_TalkingDungeonName.SetLocalX(cNAME_X_WITH_ICON);
			}
			v_TalkingName.text = talkingNPC.GetName();

			if (ShowNextStageLevelText())
			{
				v_TalkingName.text += " (" + ComponentExtensions.ToDisplayText(this, EnumKey.Town_NPCMadeHappier) + ") ";
			}
			v_TalkingName.Commit();

			// Quest description is included if it's an available quest line
            if (talkingNPC.GetQuestState() == NPC.NpcState.Unreplayable || talkingNPC.GetQuestState() == NPC.NpcState.Replayable || talkingNPC.GetQuestState() == NPC.NpcState.Rest)
            {
                v_TalkingQuestName.SetText(GameUtils.QuoteChar + talkingNPC.GetQuestName() + GameUtils.QuoteChar);
                v_TalkingDungeonName.SetText(DungeonRegistry.GetDungeonName(talkingNPC.GetQuestDungeon()));
            }
			else
            {
                v_TalkingQuestName.SetText(string.Empty);
                v_TalkingDungeonName.SetText(string.Empty);
            }
        }break;
		case TalkSource.Dialogue:
		{
			v_TalkingName.SetText(scriptLine.d_Name);
		}
		break;
		}
        // Tokens are resolved into a local copy, so the stored line keeps its tokens.
        string line = m_CurrentLines[m_CurrentLineIndex];
        DebugUtil.ResolveTokens(ref line, this, null);
        v_TalkingText.SetLine(line);
    }

	void OnNext()
	{
		// On a Dialogue's last line, Idle shows the buttons, ShowingOptions closes the box and
		// Clearing does nothing until a button is chosen. A cancellable non-dialogue box ignores
		// the advance, so it is closed only by calling Close.
		if (IsLastLine())
		{
			if (m_LineType == TalkSource.Dialogue)
			{
				switch (m_ButtonOption)
				{
				case TalkState.Idle:
					ButtonsVisible();
					break;
				case TalkState.ShowingOptions:
					Close();
					break;
				}
			}
			else if (!cancellable)
				Close();
		}
		else
		{
			// Next line
			m_CurrentLineIndex++;
			ShowCurrentLine();

			// Specialised callback
			if (m_ShowCallback != null)
				m_ShowCallback();
		}
	}

	public void Close()
	{
        // The visibility check lets Close be called repeatedly while firing the close callback
        // only once per showing.
        if (!ComponentExtensions.IsVisible(this))
            return;

		talkingNPC = null;
        m_CurrentLines = null;

        this.Hide();

		if (m_CloseCallback != null)
			m_CloseCallback();
	}

	void ButtonsVisible()
	{
		// Clearing keeps OnNext from acting again while the buttons are waiting.
		m_ButtonOption = TalkState.Clearing;

		v_TalkingName.SetText(string.Empty);
		v_TalkingText.SetTextAtOnce(string.Empty);

		if(v_TalkingQuestName != null)
			v_TalkingQuestName.SetText(string.Empty);
		if(v_TalkingDungeonName != null)
			v_TalkingDungeonName.SetText(string.Empty);


		v_MarkerAnimation.Hide();

		// Needs at least as many option buttons as responses; each button is labelled with the
		// first entry of its response.
		for (int i = 0; i < scriptLine.d_Responses.Count; ++i)
		{
			v_ButtonsOptions[i].Show();
            v_ButtonsOptions[i].SetText(scriptLine.d_Responses[i].First());
		}
	}

	void ChooseResponse(int responseIndex)
	{
		m_CurrentLines = new List<string>();
		// d_LineResponse is indexed in step with d_Responses, so button i plays the lines of
		// response i.
		foreach (string line in scriptLine.d_LineResponse[responseIndex])
			m_CurrentLines.Add(line);

		m_CurrentLineIndex = 0;
		m_ButtonOption = TalkState.ShowingOptions;	// Stops talkbox spawning more buttons
		v_ButtonsOptions.Hide();
		ShowCurrentLine();

		// Use this to trigger some event
		if (m_OptionChosenCallback != null)
			m_OptionChosenCallback(responseIndex);
	}

	public bool IsLastLine()
	{
		// A single line gives 0 >= 0, so the first line is already the last.
		return m_CurrentLineIndex >= m_CurrentLines.Count - 1;
	}

	public bool HasLines()
	{
		// Null after BeginSequence and Close, and set by every start method.
		return m_CurrentLines != null;
	}

	bool ShowNextStageLevelText()
	{
		// True only for a quest preview at Rest whose next level is higher, for example current 2
		// and next 3.
		if (talkingNPC != null && talkingNPC.IsQuestPreview() && talkingNPC.GetQuestState() == NPC.NpcState.Rest)
		{
			return talkingNPC.GetQuestHandler().GetNextLevel() > talkingNPC.GetQuestHandler().GetCurrentLevel();
		}

		return false;
	}

	public void EventTalkAdvance()
	{
		// The first advance finishes a line that is still animating, and the next one moves on.
		if (v_TalkingText.IsAnimationOver())
			OnNext();
		else
			v_TalkingText.Skip();
	}

	public void EventButtonOption(tk2dButton button)
	{
		ScreenBase.audioControl.PlayMenuSound(AudioControl.eSoundsMenu.Click);

		// The index is the text after the last underscore of the button's name, so "Option_2"
		// gives 2; a name without a numeric suffix makes int.Parse throw.
		int responseidx = int.Parse((button.name.Split('_')).Last());
		ChooseResponse(responseidx);
	}
}
