/*
 * Counts how often each key (an item class or a status effect as int) occurred; saved as the key count
 * followed by key and count pairs.
 */
using System.Collections.Generic;

public class StatCounter
{
	private Dictionary<int, int> counts;

	public StatCounter()
	{
		counts = new Dictionary<int, int>();
	}

	public StatCounter(EncryptedReader reader)
		: this()
	{
		int keyCount = reader.ReadInt();
		for (int i = 0; i < keyCount; i++)
		{
			int key = reader.ReadInt();
			counts[key] = reader.ReadInt();
		}
	}

	public void Add(int key)
	{
		int count;
		counts.TryGetValue(key, out count);
		counts[key] = count + 1;
	}

	// The key counted most often (the lowest such key on a tie) and its count; -1 and -1 when empty.
	public int GetMostFrequent(out int count)
	{
		int bestKey = -1;
		count = -1;
		foreach (KeyValuePair<int, int> pair in counts)
		{
			if (pair.Value > count || (pair.Value == count && pair.Key < bestKey))
			{
				bestKey = pair.Key;
				count = pair.Value;
			}
		}
		return bestKey;
	}

	public void Serialize(EncryptedWriter writer)
	{
		writer.Write(counts.Count);
		foreach (KeyValuePair<int, int> pair in counts)
		{
			writer.Write(pair.Key);
			writer.Write(pair.Value);
		}
	}
}
