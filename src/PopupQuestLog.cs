/*
 * Fills a tabbed popup with the current run's quest history, per-hero figures and battle
 * statistics on each open, and blinks a marker at the active quest while shown. Open builds one
 * BattleStatistics at Normal difficulty and hands it to both the hero and statistics displays
 * before the base Open. Quest rows are spawned once and reused afterwards, and OnShown creates the
 * blink timer that OnUpdated reads.
 */
using UnityEngine;
using Extensions;

public class PopupQuestLog : Popup
{
    //
    // Editor Variables
    //
    public tk2dSprite v_MarkerCurrent;
    public Container v_Container_QuestLog;
    public Container v_Container_Heroes;
    public StatisticsDisplay v_Container_Statistics;

    //
    // Variables
    //
    private Timer m_Timers;
    /// <summary>
    /// Eight quest rows, the editor row first and then seven spawned copies; stays null until the
    /// first UpdateQuestLog.
    /// </summary>
    private System.Collections.Generic.List<Container> m_Quests;


    //
    // Events
    //
    protected override void OnShown()
    {
        // Toggle mode with a 0.5 second period drives the blink read through CalculateToggled in
        // OnUpdated.
        m_Timers = new Timer( Timer.eTimerModes.Toggle, 0.5f, true );
        m_Timers.Start();
    }

    protected override void OnUpdated()
    {
        if( GameState.CurrentRun.ActiveQuest != null )
        {
            v_MarkerCurrent.SetVisible( m_Timers.CalculateToggled() );
        }
        else
        {
            v_MarkerCurrent.Hide();
        }
    }


    //
    // On Inherited
    //
    public override void Open()
    {
        GetComponent<TabView>().Initialize();

        BattleStatistics statistics = new BattleStatistics( SaveData.Difficulty.Normal, GameState.CurrentRun );
        UpdateQuestLog();
        UpdateHeroDisplays( statistics );
        UpdateStats( statistics );

        base.Open();
    }


    //
    // Private
    //
    private void UpdateQuestLog()
    {
        tk2dTextMesh display = v_Container_QuestLog.GetTextMesh( 0 );
        // Header reads campaign label, one-based campaign number, then difficulty in parentheses;
        // campaign index 0 shows as 1, and the difficulty key is Campaign_Difficulty_1 offset by
        // the same index.
        display.text = this.ToDisplayText( EnumKey.GUI_GL_T_Campaign ) + " " + (1 + (int)GameState.CurrentRun.CurrentCampaign).ToString() + " (";
        v_Container_QuestLog.GetTextMesh( 0 ).text += this.ToDisplayText( (EnumKey)((int)EnumKey.Campaign_Difficulty_1 + (int)GameState.CurrentRun.CurrentCampaign) );
        v_Container_QuestLog.GetTextMesh( 0 ).text += ")  " + GameUtils.QuoteChar + GameState.GetCurrentQuest().GetQuestLine().pcsLabel + GameUtils.QuoteChar;

        // The text was appended across three statements, so it is committed once here after the
        // last piece.
        v_Container_QuestLog.GetTextMesh( 0 ).Commit();
        
        if( m_Quests == null )
        {
            m_Quests = new System.Collections.Generic.List<Container>();

            // Create missions
            Container tContainerQuestPrefab = v_Container_QuestLog.GetObjectComponent<Container>( 1 );
            m_Quests.Add( tContainerQuestPrefab );
            // Each copy shares the editor row's parent and sits 20 units lower per step, so the i
            // = 2 copy is 60 below the original.
            for( int i = 0; i < 7; i++ )
            {
                GameObject tContainerQuest = PrefabManager.Spawn( tContainerQuestPrefab.gameObject );
                tContainerQuest.transform.parent = tContainerQuestPrefab.transform.parent;
                tContainerQuest.SetLocalPosition(
                    tContainerQuestPrefab.GetLocalPosition().x,
                    tContainerQuestPrefab.GetLocalPosition().y - 20f * (i + 1),
                    tContainerQuestPrefab.GetLocalPosition().z
                    );
                m_Quests.Add( tContainerQuest.GetComponent<Container>() );
            }
        }

        // Set number display and such
        for( int i = 0; i < 8; i++ )
        {
            Container tQuestContainer = m_Quests[i];
            tQuestContainer.GetTextMesh( 0 ).SetText( "#" + (i + 1).ToString() );
            ShadowTextMesh.BakeNow( tQuestContainer.GetTextMesh( 0 ) );
            ShadowTextMesh.BakeNow( tQuestContainer.GetTextMesh( 1 ) );
            ShadowTextMesh.BakeNow( tQuestContainer.GetTextMesh( 2 ) );

            // Rows past the recorded quests are blanked rather than hidden, so a run with three
            // quests still shows numbers #4 to #8 with empty text.
            if( i < GameState.CurrentRun.Quests.Count )
            {
                NpcQuestRecord quest = GameState.CurrentRun.Quests[i];
                tQuestContainer.GetTextMesh( 1 ).SetText( DungeonRegistry.GetDungeonName( quest.Dungeon ) );
                GameUtils.SetTruncatedText( tQuestContainer.GetTextMesh( 2 ), GameUtils.QuoteChar + quest.GetQuestLine().pcsLabel + GameUtils.QuoteChar, 145 );

                // Move marker to current quest
                if( GameState.CurrentRun.ActiveQuest != null && i == GameState.CurrentRun.Quests.Count - 1 )
                {
                    // Only the last recorded quest's row gets the marker, and only while a quest
                    // is active; otherwise the marker keeps its old height and OnUpdated hides it.
                    v_MarkerCurrent.SetLocalY( tQuestContainer.GetLocalPosition().y );
                }
            }
            else
            {
                tQuestContainer.GetTextMesh( 1 ).SetText( string.Empty );
                tQuestContainer.GetTextMesh( 2 ).SetText( string.Empty );
            }
        }
    }

    private void UpdateHeroDisplays(
        BattleStatistics _Statistics
        )
    {
        for( int i = 0; i < _Statistics.Heroes.Count; i++ )
        {
            // Expects a HeroStatisticsDisplay at every index the statistics hold a hero for.
            v_Container_Heroes.GetObjectComponent<HeroStatisticsDisplay>( i ).ShowStatistics( _Statistics.Heroes[i] );
        }
    }

    private void UpdateStats(
        BattleStatistics _Statistics
        )
    {
        v_Container_Statistics.ShowStatistics( _Statistics );
    }
}
