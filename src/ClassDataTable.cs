/*
 * Keeps the class table's attribute bonus and its groups of hero origins; Load must run before
 * either is read.
 */
using System.Collections.Generic;

public static class ClassDataTable
{
	public static int AttributeBonus;
	public static List<List<HeroOrigin>> HeroOrigins = null;

	public static void Load(EncryptedReader aReader)
	{
		// Attribute bonus (int), group count, then each group as a string list of hero types.
		AttributeBonus = aReader.ReadInt();
		HeroOrigins = new List<List<HeroOrigin>>();
		int groupCount = aReader.ReadInt();
		for (int i = 0; i < groupCount; i++)
		{
			List<HeroOrigin> group = new List<HeroOrigin>();
			foreach (string heroType in aReader.ReadStringList())
			{
				group.Add(new HeroOrigin(heroType));
			}
			HeroOrigins.Add(group);
		}
	}
}
