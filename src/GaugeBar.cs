/*
 * GaugeBar shows a fraction 0..1 by the width of its bar.
 */

using UnityEngine;

public class GaugeBar : MonoBehaviour
{
    public void UpdateFill(float fraction)
    {
        transform.localScale = new Vector3(GameUtils.Clamp01Value(fraction), 1f, 1f);
    }
}
