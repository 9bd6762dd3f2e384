/*
 * Animation2DSync marks a character whose sprite animation runs in step with
 * the others; Character keeps a reference to it (AnimationSync), nothing calls it.
 */

using UnityEngine;

public class Animation2DSync : MonoBehaviour
{
}
