/*
 * Chooses which enemy acts next and which characters its skill will hit. Enemies take turns from
 * front to back through the enemy list, and m_BackRowIntent remembers the last enemy that acted.
 * WriteTarget and ReadTarget store that enemy as its index in the list, so both must be given the
 * list in the same order. ChooseTargets calls findActiveFoe, which advances the rotation. If the
 * chosen foe can act, it then draws the foe's next skill and resolves its targets through
 * findTargets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Extensions;

public class EnemyTargetTracker
{
    CharacterEnemy m_BackRowIntent;

    public EnemyTargetTracker()
    {
        m_BackRowIntent = null;
    }

    public void WriteTarget( EncryptedWriter writer, List<CharacterEnemy> enemyList )
    {
        // Tests the reference through the type's implicit bool conversion. A null reference writes
        // -1, and so does an enemy that is no longer in the list, because IndexOf returns -1 for
        // it.
        if ( m_BackRowIntent )
        {
            writer.Write( enemyList.IndexOf( m_BackRowIntent ) );
        }
        else
        {
            writer.Write( -1 );
        }
    }
    public void ReadTarget( EncryptedReader reader, List<CharacterEnemy> enemyList )
    {
        int index = reader.ReadInt();

        if ( index >= 0 )
        {
            // Any non-negative index is used directly, so the list must hold the same enemies as
            // when the index was written.
            m_BackRowIntent = enemyList[ index ];
        }
        else
        {
            m_BackRowIntent = null;
        }
    }

    public void ChooseTargets( List<CharacterHero> heroList, List<CharacterEnemy> enemyList, ref CharacterEnemy activeFoe, ref CombatAction intentAction, ref List<Character> intendedTargets )
    {
        activeFoe = findActiveFoe( enemyList );

        // A stunned or confused foe still takes the turn but shows no action and no targets. Both
        // ref outputs are null in that case, so callers must handle null.
        if ( activeFoe.HasStatusEffect( eStatusEffects.Stunned ) || activeFoe.HasStatusEffect( eStatusEffects.Confused ) )
        {
            intentAction = null;
            intendedTargets = null;
        }
        else
        {
            Skill action = activeFoe.NextAttackPattern( );
            // The intent exposes the skill's view, while the targets below are computed from the
            // Skill itself.
            intentAction = action.GetView();
            
            intendedTargets = findTargets( activeFoe, action, heroList, enemyList );
        }
    }

    private CharacterEnemy findActiveFoe( List<CharacterEnemy> enemyList )
    {
        // first find one that is confused
        for ( int i = enemyList.Count-1; i >= 0; i-- )
        {
            if ( enemyList[i].HasStatusEffect( eStatusEffects.Confused ) )
            {
                return enemyList[i];
            }
        }

        CharacterEnemy activeFoe = null;

        // if we've used one, pick the one after it
        if ( m_BackRowIntent != null )
        {
            for ( int i = 0; i < enemyList.Count; i++ )
            {
                if ( enemyList[i] == m_BackRowIntent )
                {
                    // Example with [A,B,C]: if B acted last, C acts next; if C acted last, nothing
                    // follows, so the code below wraps around to A. A remembered enemy that is
                    // missing from the list also falls back to A.
                    if ( i+1 < enemyList.Count )
                    {
                        activeFoe = enemyList[i+1];
                    }
                    break;
                }
            }
        }

        if ( activeFoe == null )
        {
            // else, pick the front very first one
            activeFoe = enemyList[0];
        }

        m_BackRowIntent = activeFoe;
        
        return activeFoe;
    }
    private List<Character> findTargets( CharacterEnemy activeFoe, Skill action, List<CharacterHero> heroList, List<CharacterEnemy> enemyList )
    {
        List<Character> targetList = new List<Character>();
        
        if ( action.Category == ActivationInfo.One || action.Category == ActivationInfo.OneToTwo || action.Category == ActivationInfo.OneToThree )
        {
            // For these categories only the first one, two or three heroes at the front of the
            // list are candidates. Example: OneToTwo with four heroes gives heroes 0 and 1, and
            // the random pick below hits just one of them.
            int howMany = (action.Category == ActivationInfo.OneToThree) ? 3 : (action.Category == ActivationInfo.OneToTwo ? 2 : 1);

            for ( int c = 0; c < heroList.Count; c++ )
            {
                targetList.Add( heroList[c] );

                if ( targetList.Count == howMany ) 
                {
                    break; 
                }
            }
        }

        List<Character> fmt = new List<Character>();

        switch ( action.Category )
        {
            case ActivationInfo.One:
            case ActivationInfo.OneToTwo:
            case ActivationInfo.OneToThree:

                fmt.Add( targetList.PickRandom() );
                break;

            case ActivationInfo.OneAndTwo:

                // Always hits the front hero, and the second hero too when there is one.
                fmt.Add( heroList[0] );
            
                if ( heroList.Count > 1 ) 
                {
                    fmt.Add( heroList[1] );
                }
                break;

            case ActivationInfo.All:

                for ( int c = 0; c < heroList.Count; c++ )
                {
                    fmt.Add( heroList[c] );
                }
                break;

            case ActivationInfo.Self:

                fmt.Add( activeFoe );
                break;

            case ActivationInfo.Single:

                // Any enemy can be picked, including the acting foe.
                fmt.Add( enemyList.PickRandom() );
                break;

            case ActivationInfo.Beam:

                for ( int c = 0; c < enemyList.Count; c++ )
                {
                    fmt.Add( enemyList[c] );
                }
                break;

            default:
                // Any other category yields an empty target list.
                break;
        }
        
        return fmt;
    }
}
