/*
 * A scenery sprite that scrolls along with its parent. When it passes the screen edge it is
 * heading toward, it is recycled to the opposite side with a new random animation. The static
 * TreeAnimations list is shared by all instances and holds every animation currently showing tree
 * art. MakePositionValid uses it to push each placement clear of trees. Setup must run before
 * RecycleIfOffscreen so that the speed, animation and depth are set.
 */
using UnityEngine;
using System.Collections.Generic;
using Extensions;


public class OverlandDeco : MonoBehaviour
{
	public Animation2D v_Animation;
	public static List<string> AnimationNames = new List<string>() { "OverlandDeco_Bush1", "OverlandDeco_Bush2", "OverlandDeco_Flower", "OverlandDeco_Tree1", "OverlandDeco_Tree2" };
    public static List<Animation2D> TreeAnimations = new List<Animation2D>();
    protected float scrollSpeed;
    protected float depthOffset;

	protected static readonly float FrontDepth = 20;
	protected static readonly float SpacingMargin = 50;
    protected static readonly float ScreenEdge = 165;
	
	public void Setup( int layerz, float speed )
	{
        scrollSpeed = speed;
		depthOffset = layerz;
		PickAnimation();
		this.SetLocalPosition( RandomSource.Range( -200f, 200f ), 0f );
		MakePositionValid();
        ApplyDepth();
	}

	public void RecycleIfOffscreen()
	{
		float x = GetWorldX();

        // Positive speed moves scenery rightward, so it is recycled once its left edge reaches x
        // 165. Negative speed recycles it once its right edge reaches -165.
        if ( ( scrollSpeed >= 0 && x - v_Animation.GetWidth() * 0.5f >= ScreenEdge ) ||
			  ( scrollSpeed < 0 && x + v_Animation.GetWidth() * 0.5f <= -ScreenEdge ) )
        {
            Reposition( );
        }
	}
	
	protected virtual void Reposition()
	{
		PickAnimation();
		
		float x = ScreenEdge + v_Animation.GetWidth() + 5;
		float _x = x + SpacingMargin;
		
		// Example: width 30 and scrollSpeed 1 give a range of 200 to 250, so the new world x lies
		// between -250 and -200, off the side the scenery enters from. Subtracting the parent's x
		// turns the world x into a local x.
		gameObject.SetLocalX( ( -scrollSpeed * RandomSource.Range( x, _x ) - transform.parent.GetLocalPosition().x ) );
		
		MakePositionValid();
        ApplyDepth( );
	}

    protected void ApplyDepth( )
    {
		string[] bits = v_Animation.GetGroup().Split('_');
		// The animation group must contain an underscore. A second part of "Front" puts the sprite
		// in the foreground, and "Random" gives an even chance of either. Example: depthOffset 3
		// gives z of -23 or 23.
		bool fg = ( bits[1].Equals( "Front" ) || ( bits[1].Equals( "Random" ) && RandomSource.RollChance( 0.5f ) ) );
		
        if ( fg )
        {
            this.SetLocalZ( -(FrontDepth + depthOffset) );
        }
        else
        {
            this.SetLocalZ( (FrontDepth + depthOffset) );
        }
    }

	private void PickAnimation()
	{
		v_Animation.Initialize( true, AnimationNames.PickRandom(), true );
        v_Animation.FlipX( RandomSource.RollChance( 0.5f ) );
		
        // The list is kept in sync on every pick, because a recycled instance that showed a tree
        // may now show a bush.
        if ( v_Animation.GetGroup().Contains( "Tree" ) )
        {
            if ( !TreeAnimations.Contains( v_Animation ) )
            {
                TreeAnimations.Add( v_Animation );
            }
        }
        else if ( TreeAnimations.Contains( v_Animation ) )
        {
            TreeAnimations.Remove( v_Animation );
        }
	}

	private void MakePositionValid()
	{
        bool hadOverlap = false;
    	
        do
    	{
    	    hadOverlap = false;

            foreach ( var tree in TreeAnimations )
    	    {
    	        if ( tree == v_Animation )
    	        {
    	            continue;
    	        }
    	        
                if ( v_Animation.OverlapsWorldBounds( tree ) )
    	        {
    	            hadOverlap = true;
    	            
                    float gap = RandomSource.Range( 16f, 48f );
    	            
    		        if ( scrollSpeed >= 0 )
                    {
    					// The overlapping sprite moves to the side of the tree it is scrolling
    					// away from, with a random gap of 16 to 48.
    					gameObject.SetLocalX( tree.GetWorldLeft() - v_Animation.GetWidth() * 0.5f - gap - transform.parent.GetLocalPosition().x );
                    }
    		        else
                    {
    					gameObject.SetLocalX( tree.GetWorldRight() + v_Animation.GetWidth() * 0.5f + gap - transform.parent.GetLocalPosition().x );
    				}
    			   
                    // Restarts the scan, because the move may create a new overlap with another
                    // tree. The loop ends only when a full pass finds no overlap.
                    break;
    		    }
            }
    		
    	} while ( hadOverlap );
    }

	public float GetWorldX()
	{
		// Adds the parent's local x, the same offset that Reposition and MakePositionValid
		// subtract when they set a local x.
		return this.GetLocalPosition().x + transform.parent.GetLocalPosition().x;
	}
}
