/*
 * GaugeSegmented shows a value as a row of segments: the first value segments
 * are lit, the rest are dimmed.
 */

using UnityEngine;
using Extensions;

public class GaugeSegmented : MonoBehaviour
{
    private const float DimmedAlpha = 0.25f;

    public void SetValue(int value)
    {
        Component[] segments = transform.GetComponentsInChildren(typeof(tk2dSprite), true);
        int index = 0;
        for (int i = 0; i < segments.Length; i++)
        {
            if (segments[i].gameObject != gameObject)
            {
                ((tk2dSprite)segments[i]).SetAlpha(index < value ? 1f : DimmedAlpha);
                index++;
            }
        }
    }
}
