/*
 * A scripted dialogue: the speaker's name and gender, the lines spoken, the answer options (the
 * first text of each is the button) with the lines that follow each answer, and for an overland
 * event its art and one outcome per answer. scriptedLines are the lines an NPC script plays.
 */
using System.Collections.Generic;

public class DialogueData
{
	public string d_Name;
	public eGender d_NPCGender;
	public List<string> d_Lines;
	public List<List<string>> d_Responses;
	public List<List<string>> d_LineResponse;
	public List<string> scriptedLines;
	public string v_ArtFilePath;
	public List<ItemState> Outcomes;

	public DialogueData()
	{
		d_Name = string.Empty;
		d_NPCGender = eGender.Male;
		d_Lines = new List<string>();
		d_Responses = new List<List<string>>();
		d_LineResponse = new List<List<string>>();
		scriptedLines = new List<string>();
		v_ArtFilePath = string.Empty;
		Outcomes = new List<ItemState>();
	}
}
