/*
 * Enemy character built from a monster database entry. SetUpEnemy(MonsterId) scales stats by
 * GameBalance.EffectiveRate, and SetUpEnemy(EncryptedReader) restores values written by Serialize,
 * so read and write order must match. Both set stats before Initialize and then create the skill
 * sequence. Attacks come from a shuffled sequence of skill indices, weighted by each skill's
 * Weight, padded to at least ten and rebuilt when used up.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Extensions;

[System.Serializable]
public class CharacterEnemy : Character {
	//Public/Serialized variables --------------------------------------------------------------------



	//Private/Hidden variables --------------------------------------------------------------------
	
	public MonsterDatabase.MonsterId Id;

	public string displayName;

	/// <summary>
	/// Minimum length the skill sequence is padded to; longer sequences are not trimmed.
	/// </summary>
	private static readonly int sCOMBAT_ACTIONS_MAX_ENEMY = 10;

	private List<int> mCombatActionSequence;

	/// <summary>
	/// Next position in mCombatActionSequence; Serialize does not write it.
	/// </summary>
	private int mCombatActionIndex;

	public ObscuredInt Health, MaxHealth;

	private ObscuredInt mPhysicalDefense, mMagicalDefense;

	/// <summary>
	/// True only after a fresh setup; MarkTouched or a restore from a reader clears it.
	/// </summary>
	private bool mFresh;

	public CharacterEnemy() {

	}

	public void SetUpEnemy(MonsterDatabase.MonsterId _enemyName){
		Id = _enemyName;
		displayName = GetData().GetName();
		
		// Example: EffectiveRate 1.5 and data Health 40 give MaxHealth 60, and the enemy starts at
		// full health.
		MaxHealth = (ObscuredInt)GameUtils.RoundToInt((float)GameBalance.EffectiveRate * GetData().Health);
		Health = MaxHealth;
		mPhysicalDefense = (ObscuredInt)GameUtils.RoundToInt((float)GameBalance.EffectiveRate * GetData().PhysicalDefense);
		mMagicalDefense = (ObscuredInt)GameUtils.RoundToInt((float)GameBalance.EffectiveRate * GetData().MagicalDefense);
		
		Initialize(Faction.Hostile);
		mCombatActionSequence = new List<int>();
		assembleCombatActionSequence();
		mFresh = true;
	}
	
	public void SetUpEnemy(EncryptedReader _reader){
		Id = _reader.ReadEnum<MonsterDatabase.MonsterId>();
		displayName = GetData().GetName();
		MaxHealth = (ObscuredInt)_reader.ReadInt();
		Health = (ObscuredInt)_reader.ReadInt();
		mPhysicalDefense = (ObscuredInt)_reader.ReadInt();
		mMagicalDefense = (ObscuredInt)_reader.ReadInt();

		// Initialize must come before LoadStatusEffects, because it creates the list that call
		// appends to.
		Initialize(Faction.Hostile);
		mCombatActionSequence = new List<int>();
		_reader.FillList(mCombatActionSequence);
		LoadStatusEffects(_reader);
		mFresh = false;
	}
	
	public void Serialize(EncryptedWriter _writer){
		// The order here must mirror SetUpEnemy(EncryptedReader): id, max health, health, both
		// defenses, sequence, then the effect count LoadStatusEffects reads first.
		_writer.Write(Id);
		_writer.Write((int)MaxHealth);
		_writer.Write((int)Health);
		_writer.Write((int)mPhysicalDefense);
		_writer.Write((int)mMagicalDefense);

		_writer.WriteList(mCombatActionSequence);
		_writer.Write(StatusEffects.Count);
		for (int i = 0; i < StatusEffects.Count; ++i){
			StatusEffects[i].Serialize(_writer);
		}
	}

	//Private/Hidden functions --------------------------------------------------------------------
	
	//String returns the enemy animation prefix (i.e. Cat_1 for Enemy_Cat_1)
	string GetAnimationPrefix() {
		// With no underscore IndexOf returns -1, so the whole id name is kept.
		string pPrefix = Id.ToString();
		pPrefix = pPrefix.Substring(pPrefix.IndexOf('_') + 1);
		return pPrefix;
	}

	protected override void LoadSpriteIds() {
		string pPrefix = GetAnimationPrefix();
		// Only Idle1, Idle2 and AttackMelee get suffixes. Other slots stay null, so their lookup
		// name is the bare prefix.
		SpriteIds = new int[(int)eAnimationFrames.COUNT];
		
		string [] pSuffix = new string[SpriteIds.Length];
		pSuffix[(int)eAnimationFrames.Idle1] = "_Idle_1";
		pSuffix[(int)eAnimationFrames.Idle2] = "_Idle_2";
		pSuffix[(int)eAnimationFrames.AttackMelee] = "_Attack";
		
		for(int i = 0;i < SpriteIds.Length;i++) {
			SpriteIds[i] = Sprite.GetSpriteIdByName(pPrefix + pSuffix[i]);
		}
	}

	public Monster GetData() {
		return MonsterDatabase.GetMonster(Id);
	}

	public override string GetName() {
		return displayName;
	}

	private void assembleCombatActionSequence() {
		// Each skill index is added Weight times, then padded with the first entry. Example:
		// weights 3 and 2 give five entries plus five more 0s, so seven 0s and three 1s.
		mCombatActionSequence.Clear();
		for (int i = 0; i < GetData().Skills.Count; ++i) {
			for (int j = 0; j < GetData().Skills[i].Weight; ++j) {
				mCombatActionSequence.Add(i);
			}
		}
		if (mCombatActionSequence.Count != sCOMBAT_ACTIONS_MAX_ENEMY) {
			while (mCombatActionSequence.Count < sCOMBAT_ACTIONS_MAX_ENEMY) {
				mCombatActionSequence.Add(ComponentExtensions.First(mCombatActionSequence));
			}
		}
		ComponentExtensions.Shuffle(mCombatActionSequence);
		mCombatActionIndex = 0;
	}

	public Skill NextAttackPattern() {
		// Rebuilding after the draw as well keeps the index valid for the next call, so each call
		// returns one skill and leaves a fresh shuffle ready once the sequence ends.
		if (mCombatActionIndex >= mCombatActionSequence.Count) {
			assembleCombatActionSequence();
		}
		Skill pCombatActionEnemy = GetData().Skills[mCombatActionSequence[mCombatActionIndex]];
		mCombatActionIndex++;
		if (mCombatActionIndex >= mCombatActionSequence.Count) {
			assembleCombatActionSequence();
		}
		return pCombatActionEnemy;
	}

	//Public/Exposed functions --------------------------------------------------------------------

	//Health--
	public override ObscuredInt GetHealth(){
		return Health;
	}
	
	public override ObscuredInt GetMaxHealth(){
		return MaxHealth;
	}
	
	public override void SetHealth(ObscuredInt _health){
		Health = _health;
		ClampHealth();
	}
	//----------

	//Stats--
	public override ObscuredInt GetBasePhysicalDefense(){
		return mPhysicalDefense;
	}
	
	public override ObscuredInt GetBaseMagicalDefense(){
		return mMagicalDefense;
	}
	//----------

	public eElements GetElement() {
		return GetData().Element;
	}

	public bool IsUntouched() {
		return mFresh;
	}

	public void MarkTouched() {
		mFresh = false;
	}

	public override ObscuredFloat GetEffectModifier(eStatusEffects _effect) {
		// Resistance is all or nothing: 1 if the monster data lists the effect, else 0. In TryHit
		// a listed effect subtracts the whole clamped amount.
		for (int i = 0; i < GetData().StatusEffects.Count; ++i) {
			if (_effect == GetData().StatusEffects[i]) {
				return (ObscuredFloat)1.0f;
			}
		}
		return (ObscuredFloat)0.0f;
	}

	public override bool IsBoss() {
		// Boss status comes from the monster id name containing "_Boss_M_".
		return Id.ToString().Contains("_Boss_M_");
	}

	public int IndexOfAttackPattern(Skill _action) {
		for (int i = 0; i < GetData().Skills.Count; ++i) {
			if(_action == GetData().Skills[i]) {
				return i;
			}
		}
		// Returns -1 when the skill is not among this monster's skills; GetAttackPattern maps
		// found indices back.
		return -1;
	}

	public Skill GetAttackPattern(int _index) {
		return GetData().Skills[_index];
	}
}
