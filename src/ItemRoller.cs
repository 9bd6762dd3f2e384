/// <summary>
/// Rolls one dungeon's loot from weighted integer tables that ItemTable.Load fills after
/// construction. Each roll picks an index from a table, casts it to an ItemTable enum, and maps it
/// to the game's item type and element through the private GetGiftElement overloads. A None pick
/// returns false and leaves the ref arguments untouched, so callers must check the result before
/// using them.
/// </summary>
public class ItemRoller
{
	public DungeonRegistry.eDungeons Dungeon;
	public int[] activeKinds;
	public int[] activeFlags;
	public int[] weaponElements;
	public int[] spellElements;
	public int[] passiveKinds;
	public int[] passiveElements;

	public ItemRoller(DungeonRegistry.eDungeons aTag) { this.Dungeon = aTag; }
	public bool RollActive(ref eItemActiveTypes aIAT, ref eElements aGiftElem, ref bool aUseEffect)
	{
		ItemTable.ActiveKind DP = (ItemTable.ActiveKind)RandomSource.WeightedChoice(this.activeKinds);
		switch (DP)
		{
			case ItemTable.ActiveKind.None: return false;
			case ItemTable.ActiveKind.Weapon:
				aIAT = eItemActiveTypes.Weapon;
				aGiftElem = GetGiftElement((ItemTable.ActiveElement)RandomSource.WeightedChoice(this.weaponElements));
				// activeFlags has two entries, one per eDropOptionsWeaponType value, so only index
				// 1, eDropMagical, sets the effect flag; spells and prayers always clear it.
				aUseEffect = RandomSource.WeightedChoice(this.activeFlags) == 1;
				break;
			case ItemTable.ActiveKind.Spell:
				aIAT = eItemActiveTypes.Spell;
				aGiftElem = GetGiftElement((ItemTable.ActiveElement)RandomSource.WeightedChoice(this.spellElements));
				aUseEffect = false;
				break;
			case ItemTable.ActiveKind.Prayer:
				aIAT = eItemActiveTypes.Prayer;
				// Prayers skip the element tables and are always Neutral.
				aGiftElem = eElements.Neutral;
				aUseEffect = false;
				break;
		}
		return true;
	}
	public bool RollPassive(ref eItemPassiveTypes aIAT, ref eElements aGiftElem)
	{
		ItemTable.PassiveSlotKind DP = (ItemTable.PassiveSlotKind)RandomSource.WeightedChoice(this.passiveKinds);
		switch (DP)
		{
			case ItemTable.PassiveSlotKind.None: return false;
			case ItemTable.PassiveSlotKind.Body: aIAT = eItemPassiveTypes.Body; break;
			case ItemTable.PassiveSlotKind.Head: aIAT = eItemPassiveTypes.Head; break;
			case ItemTable.PassiveSlotKind.Trinket: aIAT = eItemPassiveTypes.Trinket; break;
		}
		// The element is rolled for every slot kind after the switch; PassiveElement has no
		// Neutral value, so passive gifts reach Neutral only through the fallback for out-of-range
		// picks.
		aGiftElem = GetGiftElement((ItemTable.PassiveElement)RandomSource.WeightedChoice(this.passiveElements));
		return true;
	}
	eElements GetGiftElement(ItemTable.ActiveElement em)
	{
		switch (em)
		{
			case ItemTable.ActiveElement.Neutral: return eElements.Neutral;
			case ItemTable.ActiveElement.Phoenix: return eElements.Phoenix;
			case ItemTable.ActiveElement.Griffon: return eElements.Griffon;
			case ItemTable.ActiveElement.Wyrm: return eElements.Wyrm;
			case ItemTable.ActiveElement.Leviathan: return eElements.Leviathan;
		}
		// Any value outside the switch, such as COUNT, falls back to Neutral.
		return eElements.Neutral;
	}
	eElements GetGiftElement(ItemTable.PassiveElement em)
	{
		switch (em)
		{
			case ItemTable.PassiveElement.Phoenix: return eElements.Phoenix;
			case ItemTable.PassiveElement.Griffon: return eElements.Griffon;
			case ItemTable.PassiveElement.Wyrm: return eElements.Wyrm;
			case ItemTable.PassiveElement.Leviathan: return eElements.Leviathan;
		}
		return eElements.Neutral;
	}
	public void ValidateAll()
	{
		ValidateArray(activeKinds);
		ValidateArray(activeFlags);
		ValidateArray(weaponElements);
		ValidateArray(spellElements);
		ValidateArray(passiveKinds);
		ValidateArray(passiveElements);
	}
	private void ValidateArray(int[] aArray)
	{
		if (aArray == null) return;
		int total = 0;
		for (int i = 0; i < aArray.Length; i++) total += aArray[i];
	}
}
