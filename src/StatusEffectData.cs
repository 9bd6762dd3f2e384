/**
* One row of the StatusDatabase: how many turns a status effect lasts, its name and its description.
*/
public class StatusEffectData
{
	public eStatusEffects Status;
	public int Duration;
	public string mName;
	public string mInfo;

	public StatusEffectData(eStatusEffects aStatus)
	{
		Status = aStatus;
		Duration = 0;
		mName = string.Empty;
		mInfo = string.Empty;
	}
}
