/*
 * Serves random floats, ranges, chance rolls and weighted picks from a queue of pre-drawn
 * Random.value samples, which ExportSamples and LoadSamples pass through an encrypted writer and
 * reader, so the next draws after a load come from the stored values first. NextSample tops the
 * queue up to SampleCount, takes its head and refills it; the Direct variants skip the queue.
 */
using UnityEngine;
using System.Collections.Generic;
using Extensions;


public static class RandomSource
{
    private const int SampleCount = 100; // arbitrary number

    private static List<float> samples = new List<float>();


	#region Other
    public static void ExportSamples(EncryptedWriter writer)
    {
        writer.WriteList(samples);
    }


    public static void LoadSamples(EncryptedReader reader)
    {
        samples.Clear();
        // Clearing first makes loaded values replace the queue; if fewer than SampleCount arrive,
        // the next NextSample tops up with fresh values.
        reader.FillList(samples);
    }


    private static void FillSamples()
    {
        while (samples.Count < RandomSource.SampleCount)
            samples.Add(Random.value);
    }
    #endregion


    #region Random
    public static float NextSample()
    {
        FillSamples();
        float retVal = ComponentExtensions.First<float>(samples);
        // Removing the head and refilling leaves the queue at SampleCount entries after each call.
        samples.RemoveAt(0);

        FillSamples();

        return retVal;
    }


    // <summary>
    // lower and upper limits including
    // </summary>
    public static float Range(float min, float max)
    {
        // Example: Range(2, 4) with sample 0.5 gives 3.
        return (min + (max - min) * RandomSource.NextSample());
    }
	
	
    public static float Range(float[] limits)
    {
        return RandomSource.Range(limits[0], limits[1]);
    }
	
    
    public static float RangeDirect(float min, float max)
    {
        return (min + (max - min) * Random.value);
    }

    
    // <summary>
    // lower only including... that means, upper limit never gets returned and has to be reversed if needed to be included
    // </summary>
    public static int RangeInt(int min, int max)
    {
        // The cast truncates toward zero, e.g. RangeInt(0, 3) with sample 0.9 gives 2.7, then 2.
        return (int)RandomSource.Range(min, max);
    }


    public static int RangeIntInclusive(int min, int max)
    {
        return RandomSource.RangeInt(min, max + 1);
    }


    public static bool RollChance(float chance)
    {
        if (chance > 0)
            return (RandomSource.NextSample() <= chance);
        else
            return false;
    }


    public static bool RollChanceDirect(float chance)
    {
        if (chance > 0)
            return (Random.value <= chance);
        else
            return false;
    }


    // <summary>
    // intended for random drops index etc
    // </summary>
    // <param name="probabilities">percent weight of each choice</param>
    public static int WeightedChoice(int[] probabilities)
    {
        // Example: sample 0.456 gives 46; with weights {30, 70} the cumulative walk finds 46 in
        // [30, 100) and returns 1. Returns -1 if the weights sum to no more than the roll.
        int i_rnd = GameUtils.RoundToInt(RandomSource.NextSample() * 100f);

        if (i_rnd < 0) i_rnd = 0;

        if (i_rnd >= SampleCount) i_rnd = 99;

        int i_sum = 0;
        for (int i = 0; i < probabilities.Length; i++)
        {
            if (i_rnd >= i_sum && i_rnd < i_sum + probabilities[i]) return i;
            i_sum += probabilities[i];
        }

        return -1;
    }


    public static float Vary(float value, float variance)
    {
        // Vary(10, 0.2) scales by a factor in 0.8..1.2, giving 8..12.
        return (value * RandomSource.Range(1 - variance, 1 + variance));
    }


    public static int VaryInt(int value, float variance)
    {
        return GameUtils.RoundToInt(RandomSource.Vary(value, variance));
    }
	#endregion
}
