/////////////////////////////////////////////////////////////////////////////////
///
/// caches the components of an object that are used most often
/// 
/////////////////////////////////////////////////////////////////////////////////

using UnityEngine;

public class StandardObject : MonoBehaviour
{
    public Animation2D spriteAnimation;
    public tk2dSprite sprite;

    public BehaviorMove move;

    void Awake ()
    {
        spriteAnimation = GetComponent<Animation2D>();
        sprite = GetComponent<tk2dSprite>();
        move = GetComponent<BehaviorMove>();
    }
}
