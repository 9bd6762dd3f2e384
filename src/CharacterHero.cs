/*
 * Turns a saved HeroProfile into a friendly battle character: it builds the hero's equipped active
 * items, accessories and skills, then derives combat stats from the profile's attributes plus item
 * bonuses. Initialize must run first, because it sets the profile reference and allocates the item
 * arrays that nearly every other method reads. RecalculateStats is the single place derived stats
 * are rebuilt, and level-ups, attribute spending and class bonuses all end by calling it. Current
 * health lives on the profile, not on this component. Slot numbers put the two active items at 0–1
 * and skills from 2 upward.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class CharacterHero : Character
{

	public SpeechBubble v_SpeechBubble;
	public int SlotIndex;

	private HeroProfile v_HeroSave;

	public ItemActive[] ActiveItems;
	public ItemPassive[] PassiveItems;

	public ItemActiveSkill[] ActiveSkills;

	public ItemActive BreakStunItem;

	private Vector3 v_SpeechBubbleDefaultPosition;

	public BattleGUI.Tabulator BattleUi;
	public bool IsDefeated;

	public BehaviorAnimation AnimationBehavior;
	public BehaviorMove MoveBehavior;

	private tk2dButton v_SelectorObject;

	private HeroSelectedHandler v_SelectHandler;

	// CURRENT ATTRIBUTES
	public ObscuredInt Life;
	public ObscuredInt Strength;
	public ObscuredInt Dexterity;
	public ObscuredInt Intelligence;
	public ObscuredInt Faith;
	public ObscuredInt MaxHealth;
	public ObscuredInt PhysicalAttack;
	public ObscuredInt MagicAttack;
	public ObscuredInt Accuracy;
	public ObscuredInt Critical;
	public ObscuredInt PhysicalDamage;
	public ObscuredInt MagicalDamage;

	private static string[] v_FrameNames = new string[] { "Idle_1", "Idle_2", "Walking", "Close", "Ranged", "Magic", "Pray", "Portrait" };

	public void Initialize( HeroProfile hero, int slotIndex, bool _setInitialEquip )
	{
		// Needs a child object named "Selector"; its button-down event goes to EventSelector,
		// which forwards to whatever handler SetSelectHandler registered.
		v_SelectorObject = transform.FindChild( "Selector" ).GetComponent<tk2dButton>();
		v_SelectorObject.ButtonDownEvent += EventSelector;

		SlotIndex = slotIndex;

		v_HeroSave = hero;
		ActiveItems = new ItemActive[2];
		PassiveItems = new ItemPassive[3];
		// The skill array length follows the saved profile's skill slot count, so it can differ
		// between heroes.
		ActiveSkills = new ItemActiveSkill[v_HeroSave.SkillSlots.Length];

		// The profile is already stored at this point, so anything reached from here that reads
		// v_HeroSave, such as LoadSpriteIds reading the hero class, finds it set.
		Initialize( Character.Faction.Friendly );

		// Load equipment
		for( int i = 0; i < v_HeroSave.SkillSlots.Length; i++ )
		{
			// Each saved skill slot's Weight is overwritten with the current bonus rate before the
			// skill object is created.
			v_HeroSave.SkillSlots[i].Weight = GameBalance.BonusRate;
			ActiveSkills[i] = ( ItemActiveSkill )Item.InstantiateItemActive( v_HeroSave.SkillSlots[i] );
		}
		for( int i = 0; i < 2; i++ )
		{
			// An empty weapon slot gets a unique fist only when initial equipment is requested;
			// otherwise it stays null, which is why later loops null-check ActiveItems.
			if( v_HeroSave.ActiveEquipment[i] == null )
			{
				if( _setInitialEquip )
				{
					ActiveItems[i] = Item.InstantiateItemActive( ItemFactory.CreateUnique(
						global::ActiveItems.eItemActiveClasses.Unique_Fist, ( float )GameBalance.BonusRate ) );
				}
			}
			else
			{
				ActiveItems[i] = Item.InstantiateItemActive( v_HeroSave.ActiveEquipment[i] );
			}
		}
		for( int i = 0; i < 3; i++ )
		{
			if( v_HeroSave.Accessories[i] == null )
			{
				PassiveItems[i] = null;
			}
			else
			{
				PassiveItems[i] = Item.InstantiateItemPassive( v_HeroSave.Accessories[i] );
			}
		}
		// Without initial equipment the hero has no break-stun item, and SetItemsVisible skips it.
		BreakStunItem = null;
		
		if( _setInitialEquip )
		{
			BreakStunItem = Item.InstantiateItemActive( ItemFactory.CreateUnique(
				global::ActiveItems.eItemActiveClasses.Unique_BreakStunned, ( float )GameBalance.BonusRate ) );
		}

		// Calculate Attributes
		RecalculateStats();

		// Define Speech Bubble
		v_SpeechBubble.Initialize( v_HeroSave );
		// Pushes the bubble back by the slot index so bubbles of different slots sit at distinct
		// depths, e.g. slot 2 adds 2 to its local z; the default position is captured after this
		// shift.
		Extensions.ComponentExtensions.SetLocalZ( v_SpeechBubble, Extensions.ComponentExtensions.GetLocalPosition( v_SpeechBubble ).z + slotIndex );
		v_SpeechBubbleDefaultPosition = Extensions.ComponentExtensions.GetLocalPosition( v_SpeechBubble );

		SetActiveSkillsVisible( false );
		SetSelectorVisible( false );
	}

	public void Save( EncryptedWriter memory )
	{
		// Format is the defeat flag, then the status effect count, then each effect; Load reads
		// the flag and leaves the count-then-entries part to LoadStatusEffects, so the two must
		// stay in the same order.
		memory.Write( IsDefeated );

		memory.Write( StatusEffects.Count );
		for( int i = 0; i < StatusEffects.Count; i++ )
		{
			StatusEffects[i].Serialize( memory );
		}
	}

	public void Load( EncryptedReader memory )
	{
		IsDefeated = memory.ReadBool();
		LoadStatusEffects( memory );
	}

	public void AddAnimationBehavior()
	{
		// The behaviour is added, then fetched back and initialised before anything else uses the
		// field.
		gameObject.AddComponent<BehaviorAnimation>();
		AnimationBehavior = GetComponent<BehaviorAnimation>();
		AnimationBehavior.InitComponent();
	}

	public void AddMoveBehavior()
	{
		gameObject.AddComponent<BehaviorMove>();
		MoveBehavior = GetComponent<BehaviorMove>();
		MoveBehavior.InitComponent();
	}

	/// <summary>
	/// Rebuilds current attributes from the profile's base values plus accessory bonuses, then
	/// derives max health, attack values and base defences. Example for max health: Life 10 and the
	/// other four attributes at 5 each give round((10 × ReachBase + 20 × ReachStep) × PowerBase).
	/// </summary>
	public void RecalculateStats()
	{
		// CURRENT
		Life = v_HeroSave.Life;
		Strength = v_HeroSave.Strength;
		Dexterity = v_HeroSave.Dexterity;
		Intelligence = v_HeroSave.Intelligence;
		Faith = v_HeroSave.Faith;

		// TOTAL
		for( int i = 0; i < PassiveItems.Length; i++ )
		{
			if( PassiveItems[i] != null )
			{
				// Each bonus is truncated to int before being added, so fractional bonuses below 1
				// contribute nothing.
				Life += (int)PassiveItems[i].GetAttributeBonus( eHeroAttributes.LIF );
				Strength += (int)PassiveItems[i].GetAttributeBonus( eHeroAttributes.STR );
				Dexterity += (int)PassiveItems[i].GetAttributeBonus( eHeroAttributes.DEX );
				Intelligence += (int)PassiveItems[i].GetAttributeBonus( eHeroAttributes.INT );
				Faith += (int)PassiveItems[i].GetAttributeBonus( eHeroAttributes.FAI );
			}
		}
		// Life is kept between 1 and 99999 (a total of −3 becomes 1); the other attributes are
		// only floored at 0.
		Life = (ObscuredInt)GameUtils.ClampInt( (int)Life, 1, 99999 );
		GameUtils.ClampToZero( ref Strength );
		GameUtils.ClampToZero( ref Dexterity );
		GameUtils.ClampToZero( ref Intelligence );
		GameUtils.ClampToZero( ref Faith );

		// Max health
		MaxHealth = (ObscuredInt)GameUtils.RoundToInt( ( (int)Life * GameBalance.GetReachBase() +
		                        ( (int)Strength + (int)Dexterity + (int)Intelligence + (int)Faith ) *
		                        GameBalance.GetReachStep() ) *
		                      GameBalance.GetPowerBase() );

		// Derived values and defences
		PhysicalAttack = CalculateDamage( Strength, Dexterity, Faith, Intelligence );
		// CalculateDamage weights its four arguments by ChanceBase, ChanceStep, ResistBase and
		// ResistStep in that order, so each stat here is the same formula with the attributes
		// rotated into different weights.
		MagicAttack = CalculateDamage( Dexterity, Strength, Intelligence, Faith );
		Accuracy = CalculateDamage( Intelligence, Faith, Dexterity, Strength );
		Critical = CalculateDamage( Faith, Intelligence, Strength, Dexterity );
		// These two values are what GetBasePhysicalDefense and GetBaseMagicalDefense return; each
		// weights its own attribute pair by SpeedBase and the opposite pair by SpeedStep.
		PhysicalDamage = CalculateDamageFinal( (ObscuredInt)( (int)Strength + (int)Dexterity ), (ObscuredInt)( (int)Intelligence + (int)Faith ), eDamageTypes.Physical );
		MagicalDamage = CalculateDamageFinal( (ObscuredInt)( (int)Intelligence + (int)Faith ), (ObscuredInt)( (int)Strength + (int)Dexterity ), eDamageTypes.Magical );

		// Add item defence bonuses
		for( int i = 0; i < PassiveItems.Length; i++ )
		{
			if( PassiveItems[i] != null )
			{
				PhysicalDamage += (int)PassiveItems[i].GetPhysicalDefenseBonus();
				MagicalDamage += (int)PassiveItems[i].GetMagicalDefenseBonus();
			}
		}
		for( int i = 0; i < ActiveItems.Length; i++ )
		{
			if( ActiveItems[i] != null )
			{
				// Shield block from held active items is added on top of the accessory defence
				// bonuses.
				PhysicalDamage += ActiveItems[i].GetShieldBlock( eDamageTypes.Physical );
				MagicalDamage += ActiveItems[i].GetShieldBlock( eDamageTypes.Magical );
			}
		}

		// Keep the health within the max health
		if( v_HeroSave.Health < 0 || v_HeroSave.Health > MaxHealth )
		{
			// A negative or over-max health is reset to full; any value from 0 to MaxHealth is
			// left as is.
			v_HeroSave.Health = MaxHealth;
		}
	}

	/// <summary>
	/// Parameter names do not match the attributes callers pass; only the argument position decides
	/// which weight is applied.
	/// </summary>
	private ObscuredInt CalculateDamage( ObscuredInt strength, ObscuredInt dexterity, ObscuredInt luck, ObscuredInt intelligence )
	{
		// Calculate
		ObscuredFloat dmgSTR = (int)strength;
		ObscuredFloat dmgDEX = (int)dexterity;
		ObscuredFloat dmgLUK = (int)luck;
		ObscuredFloat dmgINT = (int)intelligence;
		return GameUtils.RoundToInt( ( (float)dmgSTR * GameBalance.GetChanceBase() + (float)dmgDEX * GameBalance.GetChanceStep() +
		                               (float)dmgLUK * GameBalance.GetResistBase() + (float)dmgINT * GameBalance.GetResistStep() ) *
		                             GameBalance.GetPowerBase() );
	}

	private ObscuredInt CalculateDamageFinal( ObscuredInt a, ObscuredInt b, eDamageTypes _type )
	{
		// Calculate
		ObscuredFloat dmg1 = (int)a;
		ObscuredFloat dmg2 = (int)b;
		ObscuredFloat dmg = ( (float)dmg1 * GameBalance.GetSpeedBase() + (float)dmg2 * GameBalance.GetSpeedStep() ) * GameBalance.GetPowerBase();
		return GameUtils.RoundToInt( (float)dmg );
	}

	/// <summary>
	/// Returns 0 when no accessories are equipped.
	/// </summary>
	public ObscuredFloat SumItemElementBonus( eElements _type )
	{
		ObscuredFloat _value = 0f;
		for( int i = 0; i < PassiveItems.Length; i++ )
		{
			if( PassiveItems[i] != null )
			{
				_value = (float)_value + PassiveItems[i].GetElementBonus( _type );
			}
		}
		return _value;
	}

	public void GetElementRelation( eElements _type, ref ObscuredFloat _ratio, ref eElementRelations _relation )
	{
		if( _type == eElements.Neutral )
		{
			_ratio = 1f;
			_relation = eElementRelations.Neutral;
		}
		else
		{
			// Ratio is 1 minus the summed accessory bonus: a bonus of 0.25 gives 0.75 (Weak), 1.0
			// gives 0 (Absorb), −0.5 gives 1.5 (Strong).
			_ratio = ( 1f - (float)SumItemElementBonus( _type ) ); // Absorb if reaches 0

			// Final relation
			_relation = eElementRelations.Neutral;
			if( (float)_ratio > 1 ) _relation = eElementRelations.Strong;
			if( (float)_ratio < 1 ) _relation = eElementRelations.Weak;
			// Checked last so it overrides the Weak result set just before it for ratios at or
			// below 0.
			if( (float)_ratio <= 0 ) _relation = eElementRelations.Absorb;
		}
	}

	public override ObscuredFloat GetEffectModifier( eStatusEffects _type )
	{
		// Returns 0 for None without scanning the accessories.
		if( _type == eStatusEffects.None ) return 0f;
		ObscuredFloat _value = 0f;
		for( int i = 0; i < PassiveItems.Length; i++ )
		{
			if( PassiveItems[i] != null )
			{
				_value = (float)_value + (float)PassiveItems[i].GetStatusEffectBonus( _type );
			}
		}
		return _value;
	}

	protected override void LoadSpriteIds()
	{
		// One sprite id per animation frame, looked up by the class-plus-frame name that
		// GetAnimationName builds.
		SpriteIds = new int[(int)Character.eAnimationFrames.COUNT];
		for( int i = 0; i < (int)Character.eAnimationFrames.COUNT; i++ )
		{
			SpriteIds[i] = Sprite.GetSpriteIdByName( GetAnimationName( v_HeroSave.HeroClass, (Character.eAnimationFrames)i ) );
		}
	}

	public tk2dButton GetSelectorButton()
	{
		return v_SelectorObject;
	}

	public int GetPortraitSpriteId()
	{
		// Only valid after LoadSpriteIds has filled SpriteIds.
		return SpriteIds[(int)Character.eAnimationFrames.Portrait];
	}

	public override string GetName()
	{
		return v_HeroSave.GetDisplayName();
	}

	public string GetClassName()
	{
		return v_HeroSave.GetClassName();
	}

	public string GetRaceName()
	{
		return v_HeroSave.GetRaceName();
	}

	public ObscuredInt GetLevel()
	{
		return v_HeroSave.Level;
	}

	public ObscuredInt GetExperience()
	{
		return v_HeroSave.Experience;
	}

	public ObscuredInt GetAttributePoints()
	{
		return v_HeroSave.AttributePoints;
	}

	public HeroProfile GetData()
	{
		return v_HeroSave;
	}

	public override ObscuredInt GetHealth()
	{
		return v_HeroSave.Health;
	}

	public override ObscuredInt GetMaxHealth()
	{
		return MaxHealth;
	}

	public override void SetHealth( ObscuredInt _value )
	{
		// Health is written to the profile first and then passed through the base class clamp.
		v_HeroSave.Health = _value;
		ClampHealth();
	}

	public override ObscuredInt GetBasePhysicalDefense()
	{
		return PhysicalDamage;
	}

	public override ObscuredInt GetBaseMagicalDefense()
	{
		return MagicalDamage;
	}

	public bool TryLevelUp()
	{
		bool _value = false;
		// Loops so one call can grant several levels; e.g. at level 3 with experience past the
		// thresholds for 4 and 5, it runs twice, each time adding GetCostStep attribute points,
		// recalculating stats and refreshing every skill cooldown. Stops at MaxLevel and returns
		// true if at least one level was gained.
		while( (int)v_HeroSave.Level < (int)GameBalance.MaxLevel &&
		       (int)v_HeroSave.Experience >= (int)GameBalance.ExpTable[(int)v_HeroSave.Level + 1] )
		{
			_value = true;
			v_HeroSave.Level = (ObscuredInt)( (int)v_HeroSave.Level + 1 );
			v_HeroSave.AttributePoints = (ObscuredInt)( (int)v_HeroSave.AttributePoints + GameBalance.GetCostStep() );
			RecalculateStats();
			for( int i = 0; i < ActiveSkills.Length; i++ )
			{
				ActiveSkills[i].RecalculateCooldown();
			}
		}
		return _value;
	}

	public int GetAttribute( eHeroAttributes _type )
	{
		return v_HeroSave.GetAttribute( _type );
	}

	public bool TryIncreaseAttribute( eHeroAttributes _type )
	{
		// Spends exactly one point per call; with no points left nothing changes and false is
		// returned.
		if( (int)v_HeroSave.AttributePoints > 0 )
		{
			v_HeroSave.AttributePoints = (ObscuredInt)( (int)v_HeroSave.AttributePoints - 1 );

			// The amount added comes from the profile's GetAttribute for this type.
			int _incrementAmount = GetAttribute( _type );
			switch( _type )
			{
				case eHeroAttributes.LIF: v_HeroSave.Life = (ObscuredInt)( (int)v_HeroSave.Life + _incrementAmount ); break;
				case eHeroAttributes.FAI: v_HeroSave.Faith = (ObscuredInt)( (int)v_HeroSave.Faith + _incrementAmount ); break;
				case eHeroAttributes.DEX: v_HeroSave.Dexterity = (ObscuredInt)( (int)v_HeroSave.Dexterity + _incrementAmount ); break;
				case eHeroAttributes.STR: v_HeroSave.Strength = (ObscuredInt)( (int)v_HeroSave.Strength + _incrementAmount ); break;
				case eHeroAttributes.INT: v_HeroSave.Intelligence = (ObscuredInt)( (int)v_HeroSave.Intelligence + _incrementAmount ); break;
			}

			// Auto readjust Life
			int _lifeBack = (int)MaxHealth;
			RecalculateStats();
			if( IsAlive() )
			{
				v_HeroSave.Health = (ObscuredInt)( (int)v_HeroSave.Health + ( (int)MaxHealth - _lifeBack ) );
				if( (int)v_HeroSave.Health > (int)MaxHealth )
				{
					v_HeroSave.Health = MaxHealth; // Life cannot exceed Max Life
				}
			}
			return true; // Success!
		}
		return false; // Fail!
	}

	public void AlignSpeechBubble( float _x )
	{
		// Shifts the bubble left by how far this hero sits right of _x: default 0.5, hero at 3, _x
		// at 1 gives 0.5 − 2 = −1.5.
		Extensions.ComponentExtensions.SetLocalX( v_SpeechBubble, v_SpeechBubbleDefaultPosition.x - ( Extensions.ComponentExtensions.GetLocalPosition( this ).x - _x ) );
	}

	public void SetActiveItemsVisible( bool _value )
	{
		for( int i = 0; i < ActiveItems.Length; i++ )
		{
			if( ActiveItems[i] != null )
			{
				if( _value )
				{
					Extensions.ComponentExtensions.Show( ActiveItems[i] );
				}
				else
				{
					Extensions.ComponentExtensions.Hide( ActiveItems[i] );
				}
			}
		}
	}

	public void SetActiveSkillsVisible( bool _value )
	{
		for( int i = 0; i < ActiveSkills.Length; i++ )
		{
			if( ActiveSkills[i] != null )
			{
				if( _value )
				{
					Extensions.ComponentExtensions.Show( ActiveSkills[i] );
				}
				else
				{
					Extensions.ComponentExtensions.Hide( ActiveSkills[i] );
				}
			}
		}
	}

	/// <summary>
	/// Shows or hides active items and skills together; the break-stun item is hidden in either
	/// case.
	/// </summary>
	public void SetItemsVisible( bool _value )
	{
		SetActiveItemsVisible( _value );
		SetActiveSkillsVisible( _value );
		if( BreakStunItem != null )
		{
			Extensions.ComponentExtensions.Hide( BreakStunItem );
		}
	}

	public void SetPassiveItemsVisible( bool _value )
	{
		for( int i = 0; i < PassiveItems.Length; i++ )
		{
			if( PassiveItems[i] != null )
			{
				if( _value )
				{
					Extensions.ComponentExtensions.Show( PassiveItems[i] );
				}
				else
				{
					Extensions.ComponentExtensions.Hide( PassiveItems[i] );
				}
			}
		}
	}

	/// <summary>
	/// Returns the index within whichever array holds the item, active items first, then skills;
	/// when nothing matches it also returns 0, the same as a match in the first slot.
	/// </summary>
	public int IndexOfItem( ItemActive itemActive )
	{
		for( int i = 0; i < ActiveItems.Length; i++ )
		{
			if( ActiveItems[i] != null )
			{
				if( itemActive == ActiveItems[i] ) return i;
			}
		}
		for( int i = 0; i < ActiveSkills.Length; i++ )
		{
			if( ActiveSkills[i] != null )
			{
				if( itemActive == ActiveSkills[i] ) return i;
			}
		}
		return 0;
	}

	/// <summary>
	/// Each class bonus entry matching the type adds AttributeBonus, and the total is scaled by the
	/// initial cost; two matching entries give 2 × AttributeBonus × GetInitialCost().
	/// </summary>
	public int GetClassBonus( eHeroAttributes _attributeType )
	{
		int _value = 0;
		for( int i = 0; i < v_HeroSave.ClassBonuses.Length; i++ )
		{
			eHeroAttributes _type = v_HeroSave.ClassBonuses[i].v_Type;
			if( _type == _attributeType )
			{
				_value += ClassDataTable.AttributeBonus;
			}
		}
		return _value * GameBalance.GetInitialCost();
	}

	/// <summary>
	/// Adds into the profile's base attributes, so each call stacks another set of bonuses before
	/// the stats are rebuilt.
	/// </summary>
	public void ApplyClassBonuses()
	{
		v_HeroSave.Life = (ObscuredInt)( (int)v_HeroSave.Life + GetClassBonus( eHeroAttributes.LIF ) );
		v_HeroSave.Strength = (ObscuredInt)( (int)v_HeroSave.Strength + GetClassBonus( eHeroAttributes.STR ) );
		v_HeroSave.Dexterity = (ObscuredInt)( (int)v_HeroSave.Dexterity + GetClassBonus( eHeroAttributes.DEX ) );
		v_HeroSave.Intelligence = (ObscuredInt)( (int)v_HeroSave.Intelligence + GetClassBonus( eHeroAttributes.INT ) );
		v_HeroSave.Faith = (ObscuredInt)( (int)v_HeroSave.Faith + GetClassBonus( eHeroAttributes.FAI ) );
		RecalculateStats();
	}

	public eGender GetGender()
	{
		return v_HeroSave.GetStats().Gender;
	}

	public bool IsShapeshifter()
	{
		return v_HeroSave.IsShapeshifter();
	}

	public override bool IsBoss()
	{
		return false;
	}

	public bool CanSelect()
	{
		return IsAlive() && !IsDefeated;
	}

	public void SetSelectorVisible( bool _value )
	{
		// Hidden selectors are also moved to x = 10000, far from view; showing one puts it back at
		// 0.
		Extensions.ComponentExtensions.SetEnabled( v_SelectorObject, _value, false );
		if( _value )
		{
			Extensions.ComponentExtensions.SetLocalX( v_SelectorObject, 0f );
		}
		else
		{
			Extensions.ComponentExtensions.SetLocalX( v_SelectorObject, 10000f );
		}
	}

	public void SetSelectHandler( HeroSelectedHandler _methodCallback )
	{
		v_SelectHandler = _methodCallback;
	}

	public void EventSelector( tk2dButton _btn )
	{
		// Selecting does nothing until a handler has been registered.
		if( v_SelectHandler != null )
		{
			v_SelectHandler( this );
		}
	}

	public int GetAttributeValue( eHeroAttributes _type )
	{
		switch( _type )
		{
			case eHeroAttributes.LIF: return (int)Life;
			case eHeroAttributes.STR: return (int)Strength;
			case eHeroAttributes.DEX: return (int)Dexterity;
			case eHeroAttributes.INT: return (int)Intelligence;
			case eHeroAttributes.FAI: return (int)Faith;
			// −1 marks an attribute type outside the five handled here.
			default: return -1;
		}
	}

	/// <summary>
	/// Uses the combined slot numbering: active items keep their index 0–1 and skills are offset by
	/// 2; −1 means not found. GetItemAt maps these numbers back.
	/// </summary>
	public int GetItemSlot( ItemActive itemActive )
	{
		if( itemActive.IsSkill() )
		{
			for( int i = 0; i < ActiveSkills.Length; i++ )
			{
				if( itemActive == ActiveSkills[i] )
				{
					return i + 2;
				}
			}
		}
		else
		{
			for( int i = 0; i < ActiveItems.Length; i++ )
			{
				if( itemActive == ActiveItems[i] )
				{
					return i;
				}
			}
		}
		return -1; // Invalid
	}

	public ItemActive GetItemAt( int _slotPosition )
	{
		if( _slotPosition >= 0 && _slotPosition < ActiveItems.Length )
		{
			return ActiveItems[_slotPosition];
		}
		else
		{
			// Any position outside the active-item range is read as a skill index minus 2.
			return ActiveSkills[_slotPosition - 2];
		}
	}

	public void ResetHealth()
	{
		// Sets health to the derived maximum directly, without going through SetHealth's clamp.
		v_HeroSave.Health = GetMaxHealth();
	}

	/// <summary>
	/// Looks only at active items and accessories, not at skills.
	/// </summary>
	public bool ContainsItem( Item itemActive )
	{
		for( int i = 0; i < ActiveItems.Length; i++ )
		{
			if( itemActive == ActiveItems[i] ) return true;
		}
		for( int i = 0; i < PassiveItems.Length; i++ )
		{
			if( itemActive == PassiveItems[i] ) return true;
		}
		return false;
	}

	public WeakActiveItem RerollSkill( ItemActiveSkill itemSkill )
	{
		int _slot = -1;
		// Finds the first saved slot whose class matches the skill, replaces it with a freshly
		// rolled class, and carries the old skill level over as Charges. Only the saved slot data
		// is returned; the ActiveSkills entry is not rebuilt here.
		for( int i = 0; i < v_HeroSave.SkillSlots.Length; i++ ) // Identify the correct skill to be updated
		{
			if( v_HeroSave.SkillSlots[i].ActiveClass == itemSkill.GetItemActiveClass() )
			{
				_slot = i;
				break;
			}
		}
		v_HeroSave.SkillSlots[_slot] = new WeakActiveItem( v_HeroSave.RollSkillClass( _slot ) );
		v_HeroSave.SkillSlots[_slot].Charges = (ObscuredInt)( itemSkill.GetCurrentSkillLevel() );
		return v_HeroSave.SkillSlots[_slot];
	}

	public static string GetAnimationName ( GameEnums.eHeroesClasses _class, Character.eAnimationFrames _frame = Character.eAnimationFrames.Idle1 )
	{
		// Joins the enum name of the class with the frame suffix from v_FrameNames, e.g. frame
		// index 2 appends "Walking"; the frame index must stay within that table's eight entries.
		return _class.ToString() + CharacterHero.v_FrameNames[(int)_frame];
	}

	/// <summary>
	/// Callback type registered through SetSelectHandler and invoked with the selected hero.
	/// </summary>
	public delegate void HeroSelectedHandler( CharacterHero hero );

}
