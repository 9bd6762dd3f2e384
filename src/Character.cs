/*
 * Base component for combat characters: it holds a faction, a sprite frame table and a list of
 * active status effects, and builds health, defense and damage figures on top of abstract stat
 * accessors that subclasses supply. Subclasses set their own stats and then call Initialize, which
 * fills SpriteIds through LoadSpriteIds and creates the effect list that LoadStatusEffects appends
 * to. TakeDamage, Heal and RestoreFullHealth all route through SetHealth, and ClampHealth is for
 * implementations to call from there. Cursed and Concealed outcomes are drawn from shuffled
 * ten-slot decks kept per character.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Extensions;

[System.Serializable]
public abstract class Character : MonoBehaviour {
	//Public/Serialized variables --------------------------------------------------------------------

	public enum Faction{
		Friendly,
		Hostile
	}
	
	public enum eAnimationFrames {
		Idle1,
		Idle2,
		Walking,
		AttackMelee,
		AttackRanged,
		Magic,
		Pray,
		Portrait,
		COUNT
	};

	public float MoveSpeed;
	public Material Material;

	/// <summary>
	/// Set only by Initialize; the faction queries below read it.
	/// </summary>
	Faction mFaction;

	protected tk2dSprite Sprite;
	
	/// <summary>
	/// Indexed by eAnimationFrames and filled by LoadSpriteIds; SetFrame reads it, so it must be
	/// loaded before any frame is set.
	/// </summary>
	protected int[] SpriteIds = null;
	
	public List<StatusEffect> StatusEffects;

	public DamageAnimation HitAnimation;
	public Animation2DSync AnimationSync;

	/// <summary>
	/// Shuffled decks of ten outcomes for Cursed and Concealed; an empty deck is refilled on the
	/// next draw, and leftover draws persist after the effect is removed.
	/// </summary>
	private List<bool> mStatusEffectBadChances;
	private List<bool> mStatusEffectGoodChances;

	//Private/Hidden variables --------------------------------------------------------------------



	//Initialization functions --------------------------------------------------------------------

	protected void Initialize(Faction _faction) {
		
		mFaction = _faction;
		
		//Gather local game objects a single time
		Sprite = GetComponent<tk2dSprite>();
		
		// LoadSpriteIds must run before SetFrame, which indexes SpriteIds; forcing the frame lets
		// it show whatever health reads at this point.
		LoadSpriteIds ();
		SetFrame(eAnimationFrames.Idle1, true);
		
		// The list is replaced here, so effects restored before Initialize would be lost;
		// LoadStatusEffects must run after it.
		StatusEffects = new List<StatusEffect>();

		HitAnimation = GetComponent<DamageAnimation>();
		AnimationSync = GetComponent<Animation2DSync>();
		Shadow.AddShadow(PrefabManager.pPrefabManagerGlobalInstance.v_Prefab_Shadow, Sprite);

		mStatusEffectBadChances = new List<bool>();
		mStatusEffectGoodChances = new List<bool>();
	}

	protected void LoadStatusEffects(EncryptedReader _reader) {
		// Reads a count, then restores that many effects in stream order; a count of zero or less
		// adds nothing.
		for (int count = _reader.ReadInt(), a = 0; a < count; ++a) {
			StatusEffects.Add(StatusEffect.Restore(this, _reader));
		}
	}

	//Private/Hidden functions --------------------------------------------------------------------
	protected abstract void LoadSpriteIds();

	//Public/Exposed functions --------------------------------------------------------------------
	
	public bool IsAlive(){
		// A character counts as dead at zero or negative health.
		return (int)GetHealth() > 0;
	}
	
	public bool IsFlippedX(){
		return Sprite.IsFlippedX();
	}
	
	public Faction GetFaction(){
		return mFaction;
	}

	public bool IsFriendly() {
		return mFaction == Faction.Friendly;
	}

	public bool IsHostile() {
		return mFaction == Faction.Hostile;
	}
	
	public void RestoreFullHealth(){
		SetHealth(GetMaxHealth());
	}
	
	/// <summary>
	/// No clamping here; the subclass SetHealth decides. Example: health 10, damage 15 gives
	/// SetHealth(-5), which CharacterEnemy clamps to 0.
	/// </summary>
	public void TakeDamage(ObscuredInt _health){
		SetHealth((ObscuredInt)((int)GetHealth() - (int)_health));
	}
	
	public void Heal(ObscuredInt _health){
		SetHealth((ObscuredInt)((int)GetHealth() + (int)_health));
	}
	
	/// <summary>
	/// Pulls health into 0..max. The zero branch that clears effects runs when health already
	/// equals 0, which for CharacterEnemy happens on the nested call: SetHealth(0) from the first
	/// branch calls ClampHealth again.
	/// </summary>
	protected void ClampHealth() {
		if ((int)GetHealth() < 0){
			SetHealth((ObscuredInt)0);
		}else if ((int)GetHealth() > (int)GetMaxHealth()){
			SetHealth(GetMaxHealth());
		}else if ((int)GetHealth() == 0){
			ClearStatusEffects();
		}
	}
	
	public void SetColor(UnityEngine.Color _color){
		Sprite.color = _color;
	}
	
	public void SetFrame(eAnimationFrames _frame, bool _bForced = false){
		// Frames on dead characters are ignored unless forced, so the last frame stays visible.
		if (this.IsAlive() || _bForced){
			Sprite.spriteId = SpriteIds[(int)_frame];
		}
	}
	
	public void SetIdleFrame(bool _state){
		if (_state){
			SetFrame(eAnimationFrames.Idle1, false);
		}else{
			SetFrame(eAnimationFrames.Idle2, false);
		}
	}
	
	public void PlayAttackFrame(){
		SetFrame(eAnimationFrames.AttackMelee, false);
	}

	public bool TryHit(StatusEffectEntry _entry){
		if(_entry.HasStatusEffect() && IsAlive()) {
			// The chance is the entry amount minus the target's resistance, each clamped to 0..1.
			// Example: amount 0.6, modifier 0.25 gives 0.35 passed to RollChance.
			float roll = Mathf.Clamp01((float)_entry.Amount) - Mathf.Clamp01((float)GetEffectModifier(_entry.Effect));
			if( RandomSource.RollChance(roll) ) {
				return true;
			}
		}
		return false;
	}
	
	public void ApplyStatusEffect(eStatusEffects _effect){
		// Infested and Poisoned keep their existing instance and ignore the new one; other effects
		// drop the first matching entry and append a fresh one.
		for (int a = 0; a < StatusEffects.Count; ++a){
			if (StatusEffects[a].GetEffectType() == _effect){
				if (_effect == eStatusEffects.Infested || _effect == eStatusEffects.Poisoned){
					return;
				}else{
					StatusEffects.RemoveAt(a);
					break;
				}
			}
		}
		StatusEffects.Add(StatusEffect.Apply(this, _effect));
	}
	
	public void RemoveStatusEffect(eStatusEffects _effect){
		// Removes only the first matching entry.
		for (int a = 0; a < StatusEffects.Count; ++a){
			if (StatusEffects[a].GetEffectType() == _effect){
				StatusEffects.RemoveAt(a);
				break;
			}
		}
	}
	
	public void ClearStatusEffects(){
		StatusEffects.Clear();
	}
	
	public ObscuredInt GetEffectivePhysicalDefense() {
		ObscuredInt stat = GetBasePhysicalDefense();
		ObscuredInt sum = stat;
		for (int i = 0; i < StatusEffects.Count; i++) {
			// Each modifier is a fraction of the base stat, rounded separately and summed.
			// Example: base 20 with modifiers 0.25 and -0.1 gives 20 + 5 - 2 = 23.
			sum = (ObscuredInt)((int)sum + GameUtils.RoundToInt(StatusEffects[i].GetPhysicalDefenseModifier() * (int)stat));
		}
		return sum;
	}

	public ObscuredInt GetEffectiveMagicalDefense() {
		ObscuredInt stat = GetBaseMagicalDefense();
		ObscuredInt sum = stat;
		for (int i = 0; i < StatusEffects.Count; i++) {
			sum = (ObscuredInt)((int)sum + GameUtils.RoundToInt(StatusEffects[i].GetMagicalDefenseModifier() * (int)stat));
		}
		return sum;
	}
	
	public ObscuredFloat GetTotalAttackModifier(){
		ObscuredFloat stat = (ObscuredFloat)0.0f;
		for (int i = 0; i < StatusEffects.Count; i++){
			// Plain sum of effect bonuses, 0 when no effects are active.
			stat = (ObscuredFloat)((float)stat + StatusEffects[i].GetDamageBonus());
		}
		return stat;
	}
	
	public ObscuredFloat GetTotalDamageTakenModifier() {
		ObscuredFloat stat = (ObscuredFloat)0.0f;
		for (int i = 0; i < StatusEffects.Count; i++) {
			stat = (ObscuredFloat)((float)stat + StatusEffects[i].GetDamageTakenModifier());
		}
		return stat;
	}
	
	public bool NextCursedOutcome() {
		if (HasStatusEffect(eStatusEffects.Cursed)) {
			if (ComponentExtensions.IsEmpty(mStatusEffectBadChances)) {
				// The deck holds round(CursedBonus × 10) trues, clamped to 0..10, out of ten, so
				// CursedBonus 0.3 gives exactly three true draws in every ten. A bonus change only
				// applies once the deck empties. Without Cursed the result is true and the deck is
				// untouched.
				int trues = GameUtils.ClampInt(GameUtils.RoundToInt(CursedStatus.CursedBonus * 10f), 0, 10);
				for (int i = 0; i < 10; ++i) {
					mStatusEffectBadChances.Add(i < trues);
				}
				ComponentExtensions.Shuffle(mStatusEffectBadChances);
			}
			bool result = ComponentExtensions.First(mStatusEffectBadChances);
			mStatusEffectBadChances.RemoveAt(0);
			return result;
		}
		return true;
	}
	
	public bool NextConcealedOutcome() {
		if (HasStatusEffect(eStatusEffects.Concealed)) {
			if (ComponentExtensions.IsEmpty(mStatusEffectGoodChances)) {
				// Same deck scheme as NextCursedOutcome, sized by ConcealedBonus.
				int trues = GameUtils.ClampInt(GameUtils.RoundToInt(ConcealedStatus.ConcealedBonus * 10f), 0, 10);
				for (int i = 0; i < 10; ++i) {
					mStatusEffectGoodChances.Add(i < trues);
				}
				ComponentExtensions.Shuffle(mStatusEffectGoodChances);
			}
			bool result = ComponentExtensions.First(mStatusEffectGoodChances);
			mStatusEffectGoodChances.RemoveAt(0);
			return result;
		}
		return true;
	}

	public bool HasStatusEffect(eStatusEffects _effect) {
		for (int i = 0; i < StatusEffects.Count; i++) {
			if (StatusEffects[i].GetEffectType() == _effect) {
				return true;
			}
		}
		return false;
	}
	
	//Public/Exposed virtual functions --------------------------------------------------------------------

	public abstract string GetName();

	public abstract ObscuredInt GetHealth();

	public abstract ObscuredInt GetMaxHealth();

	public abstract void SetHealth(ObscuredInt _health);

	public abstract ObscuredInt GetBasePhysicalDefense();

	public abstract ObscuredInt GetBaseMagicalDefense();

	public abstract ObscuredFloat GetEffectModifier(eStatusEffects _effect);

	public abstract bool IsBoss();
}
