/*
 * One entry of the class table's origin groups: the word a hero's type is named by.
 */
public class HeroOrigin
{
	public string HeroType;

	public HeroOrigin(string heroType)
	{
		HeroType = heroType;
	}
}
