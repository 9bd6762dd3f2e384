/*
 * Holds the result of one effect on one target: the amount, its element and element relation, the
 * status effects it added, was immune to or cured, whether the target died, the outcome, and how
 * its number is shown.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class EffectRecord {
    public Character Target;
    public ObscuredInt Amount;
    public eElements Element;
    public eStatusEffects StatusEffect;
    public bool WasKilled;
    public eNumberDisplayModes DisplayMode;
    public EffectSet Visuals;
    public eElementRelations ElementRelation;
    public List<eStatusEffects> AddedEffects;
    public List<eStatusEffects> ImmuneEffects;
    public List<eStatusEffects> CuredEffects;
    public string Label;
    public enum eOutcomeModes {Success, FailBySource, FailByTarget}
    public eOutcomeModes Outcome;
    public enum eNumberDisplayModes {NoDisplay, Damage, Heal}
    public eElements SourceElement;

    /// <summary>
    /// Every field starts at a neutral default: success, no number shown, amount 0, an empty label,
    /// and new lists so records never share them.
    /// </summary>
    public EffectRecord(Character _target) {
        Target = _target;
        Amount = 0;
        Element = eElements.Neutral;
        StatusEffect = eStatusEffects.None;
        WasKilled = false;
        Outcome = eOutcomeModes.Success;
        DisplayMode = eNumberDisplayModes.NoDisplay;
        Visuals = new EffectSet();
        ElementRelation = eElementRelations.Neutral;
        AddedEffects = new List<eStatusEffects>();
        ImmuneEffects = new List<eStatusEffects>();
        CuredEffects = new List<eStatusEffects>();
        Label = string.Empty;
        SourceElement = eElements.Neutral;
    }
}
