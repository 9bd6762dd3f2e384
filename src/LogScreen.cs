/*
 * Holds the battle log in a static list shared by all LogScreen instances and draws a 15-row
 * window of it into a tk2d text mesh, scrolled so that value 0 shows the newest rows. Entries
 * arrive through AddActionEntry, AddCharacterEntry or ResetLog for a new battle, and each append
 * resets the scroll and the cached value so Update redraws on the next frame. UpdateView uses each
 * entry's GetRowCount as its row count, walks from newest to oldest and prefixes each entry with a
 * padded turn or room header. Saving keeps only the current battle's turn count, and loading
 * rebuilds that many placeholder turn entries.
 */
using System.Collections.Generic;
using UnityEngine;

public class LogScreen : MonoBehaviour {
	public enum eEntryTypes {
		eEntryAction,
		eEntryStunned,
		eEntryNewBattle
	};
    private static List<LogEntry> m_Log;
    /// <summary>
    /// -1 differs from the scrollbar value, so the next Update redraws.
    /// </summary>
    private int m_LastScrollValue = -1;
    public tk2dTextMesh v_Textbox;
    public Scrollbar v_Scrollbar;
    private static readonly string m_DashLine = "-";
    private static readonly string m_EqualLine = "=";
    private static readonly int LOGSCREEN_MAXROWS = 15;
    /// <summary>
    /// Target width of a padded header in text-mesh units; headers are filled in steps of
    /// LOGSCREEN_SPACEINDENT.
    /// </summary>
    private static readonly int LOGSCREEN_ROWWIDTH = 280;
    private static readonly int LOGSCREEN_SPACEINDENT = 4;

    /// <summary>
    /// A true first flag always replaces the list, otherwise an existing list is kept; a true
    /// second flag appends a new-battle entry numbered one past the battles in CurrentRun.TurnLog.
    /// </summary>
    public void ResetLog(bool newList, bool addNewBattleEntry) {
        if ((m_Log == null) || newList) {
            m_Log = new List<LogEntry>();
        }
        if (addNewBattleEntry) {
            m_Log.Add(new NewBattleLogEntry(GameState.CurrentRun.TurnLog.Count + 1));
        }
        v_Scrollbar.Initialize();
        UpdateView();
    }
    
    /// <summary>
    /// Counts entries after the most recent new-battle entry (every entry if there is none), which
    /// is the number of turns in the current battle.
    /// </summary>
    public void SaveTurnCount(EncryptedWriter Writer) {
        int turnCount = 0;
        for (int i = m_Log.Count - 1; i >= 0; i--) {
            if (m_Log[i].entryType == LogScreen.eEntryTypes.eEntryNewBattle) {
                break;
            }
            turnCount++;
        }
        Writer.Write(turnCount);
    }

    public void LoadState(EncryptedReader Reader) {
        // Older saves store a string list, which is read and discarded, leaving an empty log.
        if (Reader.SaveVersion < 11) {
            SkipOldLog(Reader);
            return;
        }
        ResetLog(true, false);
        // Placeholder entries keep turn numbering going; after 4 of them, the next added entry is
        // shown as turn 5.
        for (int i = Reader.ReadInt(), x = 0; x < i; x++) {
            m_Log.Add(new TurnLogEntry());
        }
        UpdateView();
    }

    private void SkipOldLog(EncryptedReader Reader) {
        ResetLog(true, false);
        Reader.ReadStringList();
        UpdateView();
    }

    private void Update() {
        if (m_LastScrollValue != v_Scrollbar.GetValue()) {
            UpdateView();
        }
    }
    
    private void UpdateView() {
        int displayable = 0;
        if (!Extensions.ComponentExtensions.IsEmpty<LogEntry>(m_Log)) {
            foreach (LogEntry item in m_Log) {
                displayable += item.GetRowCount();
            }
            // One row is taken off the total; entries of 5 and 4 rows give 8, and with 15 visible
            // rows the maximum scroll is 0.
            displayable--;
        }
        v_Scrollbar.v_ScrollValueMax = GameUtils.ClampToZero(displayable - LOGSCREEN_MAXROWS);
        int currentIndex = v_Scrollbar.GetValue();
        m_LastScrollValue = currentIndex;
        // With at most one entry, for example only the new-battle entry from ResetLog, the
        // empty-log text is shown.
        if (m_Log.Count <= 1) {
            v_Textbox.SetText(Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Logscreen_Empty));
            return;
        }
        int countedSoFar = 0;
        int overlay = 0;
        int i2 = 0;
        // Skips whole entries that lie above the scroll position; with rows 5 and 4 and scroll 7,
        // the first is skipped (5 counted), the second is chosen and overlay becomes 2 rows to
        // skip inside it.
        for (i2 = m_Log.Count - 1; i2 >= 0; i2--) {
            if (countedSoFar + m_Log[i2].GetRowCount() > currentIndex) {
                overlay = (currentIndex - countedSoFar);
                break;
            }
            countedSoFar += m_Log[i2].GetRowCount();
        }
        List<string> lines = new List<string>();
        for (int i = i2; i >= 0; i--) {
            if (m_Log[i].entryType == eEntryTypes.eEntryNewBattle) {
                // In the Overland dungeon, new-battle entries produce no lines at all, including
                // no trailing blank.
                if (GameState.GetCurrentDungeon().Dungeon == DungeonRegistry.eDungeons.Overland) {
                    continue;
                }
                NewBattleLogEntry theData = (NewBattleLogEntry)(m_Log[i]);
                string buffer = "==== " + Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Logscreen_NewRoom) + " " + theData.battleId + " ";
                lines.Add(PadLine(buffer, true));
                lines.Add(string.Empty);
                lines.Add(string.Empty);
                lines.Add(string.Empty);
            } else {
                int numberCount = 1;
                // The turn number is this entry's position since the previous new-battle entry,
                // counting itself.
                for (int j = i - 1; j >= 0; j--) {
                    if (m_Log[j].entryType == eEntryTypes.eEntryNewBattle) {
                        break;
                    }
                    numberCount++;
                }
                string buffer = Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Logscreen_NewTurn) + " " + numberCount + " ";
                lines.Add(PadLine(buffer, false));
            }
            m_Log[i].AddLogLines(ref lines);
            lines.Add(string.Empty);
            // Stops once enough lines exist to fill the window after skipping overlay, and drops
            // the last line added.
            if (lines.Count >= LOGSCREEN_MAXROWS + overlay) {
                lines.RemoveAt(lines.Count - 1);
                break;
            }
        }
        v_Textbox.text = string.Empty;
        countedSoFar = 0;
        // Writes at most LOGSCREEN_MAXROWS lines, starting after the overlay rows.
        for (int i = overlay; i < lines.Count; i++) {
            v_Textbox.text += (lines[i] + "\n");
            countedSoFar++;
            if (countedSoFar >= LOGSCREEN_MAXROWS) {
                break;
            }
        }
        v_Textbox.Commit();
    }

    private string PadLine(string Line, bool EqualChar) {
        // Appends '|' until the rendered width is a multiple of LOGSCREEN_SPACEINDENT, then adds
        // floor((280 - width) / 4) fill characters, e.g. 7 for a width of 252; a line wider than
        // 280 gets none.
        while ((v_Textbox.GetMeshDimensionsForString(Line).x) % LOGSCREEN_SPACEINDENT != 0) {
            Line += "|";
        }
        for (int i = Mathf.FloorToInt((LOGSCREEN_ROWWIDTH - v_Textbox.GetMeshDimensionsForString(Line).x) / LOGSCREEN_SPACEINDENT), n = 0; i > n; n++) {
            Line += EqualChar ? m_EqualLine : m_DashLine;
        }
        return Line;
    }
    
    public void AddActionEntry(EffectBatch Action) {
        m_Log.Add(new ActionLogEntry(Action));
        // Jumps to the newest rows and forces Update to redraw with the new entry.
        m_LastScrollValue = -1;
        v_Scrollbar.SetValue(0, true);
    }

    public void AddCharacterEntry(Character StunnedCharacter) {
        m_Log.Add(new StunnedLogEntry(StunnedCharacter));
        m_LastScrollValue = -1;
        v_Scrollbar.SetValue(0, true);
    }
}
