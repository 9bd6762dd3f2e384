/*
 * Lets the player rename a hero by typing. ShowForHero stores the hero, fills the slots and opens
 * the popup. While the popup is visible, OnUpdated polls the keyboard each frame, edits the name,
 * clamps its length, places the cursor after the text and enables OK only for a valid name.
 * EventButtonOK writes the name to the hero's data, while Cancel closes without saving it.
 */
using System;

using UnityEngine;

public class PopupHeroRename : Popup
{
	// Params
	private const string chars = "abcdefghijklmnopqrstuvwxyz";
	// Components
    public tk2dButton v_Button_OK;
    public tk2dSprite v_Cursor;
	// Fields
	CharacterHero characterHero;
	string enteredName;

    public void ShowForHero(CharacterHero characterHero_)
    {
        characterHero = characterHero_;
        SlotContainer.GetSprite(0).SetSprite(characterHero.GetPortraitSpriteId());
        SlotContainer.GetTextMesh(1).SetText(characterHero.GetRaceName());
        SlotContainer.GetTextMesh(2).SetText(characterHero.GetClassName());

        enteredName = characterHero.GetName();
        SlotContainer.GetTextMesh(3).SetText(enteredName);

        // The cursor stays hidden until the first visible update shows it.
        Extensions.ComponentExtensions.Hide(v_Cursor);

        base.Open(false);
    }

    protected override void OnUpdated()
    {
        if(State != Popup.ePopupStates.Visible)
            return;

		bool shiftIsHold = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

        if(Input.GetKeyDown(KeyCode.Delete) || Input.GetKeyDown(KeyCode.Backspace))
        {
            if(enteredName.Length > 0)
                enteredName = enteredName.Substring(0, enteredName.Length - 1);
        }
        if(Input.GetKeyDown(KeyCode.Space))
        {
            enteredName += " ";
        }
		if(Input.GetKeyDown(KeyCode.Period))
        {
            enteredName += ".";
        }
		if(Input.GetKeyDown(KeyCode.Quote))
		{
			enteredName += shiftIsHold ? "Ä" : "ä";
		}
		if(Input.GetKeyDown(KeyCode.BackQuote))
		{
			enteredName += shiftIsHold ? "Ö" : "ö";
		}
		if(Input.GetKeyDown(KeyCode.Semicolon))
		{
			enteredName += shiftIsHold ? "Ü" : "ü";
		}
		if(Input.GetKeyDown(KeyCode.LeftBracket))
		{
			enteredName += "ß";
		}
        for(int i = 0; i < chars.Length; ++i)
        {
            string c = chars[i].ToString();
            if(Input.GetKeyDown(c))
                enteredName += shiftIsHold ? c.ToUpperInvariant() : c;
        }
        // Trimming runs after every key of the frame has been added, so at the limit any extra
        // typed characters are dropped and the name stays as it was.
        if(enteredName.Length > HeroProfile.MaxNameLength)
            enteredName = enteredName.Substring(0, HeroProfile.MaxNameLength);

        SlotContainer.GetTextMesh(3).SetText(enteredName);
        Extensions.ComponentExtensions.Show(v_Cursor);
        // The cursor sits at x = -23 plus the rendered width of the name, so it follows the last
        // character.
        Extensions.ComponentExtensions.SetLocalX(v_Cursor, -23f + 
        	SlotContainer.GetTextMesh(3).GetMeshDimensionsForString(enteredName).x
        );

        Extensions.ComponentExtensions.SetEnabled(v_Button_OK, IsActiveForButtonOK(), true);
    }
	bool IsActiveForButtonOK()
	{
		// A valid name has at least two characters once leading and trailing spaces are trimmed,
		// and at least one letter: ' a ' fails at length 1, '..' passes the length check but has
		// no letter, and 'a.' passes.
		if(enteredName.Trim().Length < 2)
			return false;

		for(int i = 0; i < enteredName.Length; ++i)
		{
			if(Char.IsLetter(enteredName[i]))
				return true;
		}
		return false;
	}

    public void EventButtonOK()
    {
		// The check is repeated here rather than relying only on the disabled button.
		if(!IsActiveForButtonOK())
			return;

        characterHero.GetData().SetCustomName(enteredName);
        Close(false);
    }
    public void EventButtonCancel()
    {
        Close(false);
    }
}
