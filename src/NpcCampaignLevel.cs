/*
 * One level of a campaign entry in the NPC table: its name.
 */
public class NpcCampaignLevel
{
	public string Name;

	public NpcCampaignLevel(string name)
	{
		Name = name;
	}
}
