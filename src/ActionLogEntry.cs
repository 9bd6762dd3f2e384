/*
 * Captures one hero or enemy action as a compact log record and turns it back into display text.
 * The EffectBatch constructor reduces the acting character to a faction plus a slot index or
 * monster id, reduces the used ability to a small index, and copies each target's result into
 * ActionEffectData. The reader constructor and Serialize mirror each other field for field.
 * AddLogLines resolves the stored ids again against the current heroes and the monster database,
 * so it renders from ids rather than from the original objects. GetRowCount reports how many display
 * rows the entry occupies when the log scrolls.
 */
using System.Collections.Generic;

public class ActionLogEntry : LogEntry {
    /// <summary>
    /// For heroes, 0–1 select an active item and 2–3 an active skill; for enemies it indexes the
    /// monster template's Skills list.
    /// </summary>
    private int m_ActionIndex;
    private bool m_WasOffensive;
    private eElements m_Element;
    private eDamageTypes m_DamageType;
    private List<ActionEffectData> m_Targets;
    
    public ActionLogEntry(EffectBatch Action)
        : base() {
            entryType = LogScreen.eEntryTypes.eEntryAction;
            // Despite its name, targetType/targetIndex describe the acting character, while the
            // affected characters go into m_Targets.
            targetType = Action.Context.GetSourceCharacterType();
            switch (targetType) {
            case Character.Faction.Friendly:
            {
                CharacterHero empHero = (CharacterHero)Action.Context.GetSourceCharacter();
                targetIndex = empHero.SlotIndex;
                ItemActive empActive = Action.Context.GetSourceItem();
                // The loops do not break, so the last matching slot wins; with no match the index
                // stays 0 and renders as the first active item.
                for (int i = 0; i < 2; i++) {
                    if (empHero.ActiveItems[i] == empActive) {
                        m_ActionIndex = i;
                    }
                }
                for (int i = 0; i < 2; i++) {
                    if (empHero.ActiveSkills[i] == empActive) {
                        m_ActionIndex = i + 2;
                    }
                }
                break;
            }
            case Character.Faction.Hostile:
            {
                CharacterEnemy empEnemy = (CharacterEnemy)Action.Context.GetSourceCharacter();
                // Enemies are stored by monster id rather than by instance, so AddLogLines shows
                // the template's name and skill.
                targetIndex = (int)empEnemy.Id;
                Monster empTemplate = empEnemy.GetData();
                Skill empSkill = Action.Context.GetSourceSkill();
                for (int i = 0; i < empTemplate.Skills.Count; i++) {
                    if (empTemplate.Skills[i] == empSkill) {
                        m_ActionIndex = i;
                    }
                }
                break;
            }
            }
            m_WasOffensive = Action.Context.IsOffensive();
            m_Element = Action.Context.GetSourceElement();
            m_DamageType = Action.Context.GetSourceDamageType();
            m_Targets = new List<ActionEffectData>();
            // Each EffectRecord becomes one ActionEffectData, and so later one text line under the
            // summary line.
            for (int i = 0; i < Action.Results.Count; i++) {
                EffectRecord target = Action.Results[i];
                ActionEffectData newEntry = new ActionEffectData();
                newEntry.wasKilled = target.WasKilled;
                newEntry.sourceType = target.Target.GetFaction();
                switch (newEntry.sourceType) {
                case Character.Faction.Friendly:
                {
                    CharacterHero empHero = (CharacterHero)target.Target;
                    newEntry.sourceId = empHero.SlotIndex;
                    break;
                }
                case Character.Faction.Hostile:
                {
                    CharacterEnemy empEnemy = (CharacterEnemy)target.Target;
                    newEntry.sourceId = (int)empEnemy.Id;
                    break;
                }
                }
                // Records hidden from the number display get no outcome, so AddLogLines prints
                // neither damage nor a failure note for them.
                newEntry.hasOutcome = (target.DisplayMode != EffectRecord.eNumberDisplayModes.NoDisplay);
                if (newEntry.hasOutcome) {
                    newEntry.outcomeMode = target.Outcome;
                    // Amount (truncated to int) and element relation are kept only for Success
                    // outcomes; any other outcome later renders as the failure text.
                    if (newEntry.outcomeMode == EffectRecord.eOutcomeModes.Success) {
                        newEntry.outcomeValue = (int)target.Amount;
                        newEntry.elementRelation = target.ElementRelation;
                    }
                }
                newEntry.statusEffectsApplied = target.AddedEffects;
                newEntry.statusEffectsImmune = target.ImmuneEffects;
                m_Targets.Add(newEntry);
            }
        }
    
    /// <summary>
    /// Reads in the order Serialize writes, starting at targetType because Serialize puts entryType
    /// first and that value is consumed before this constructor runs.
    /// </summary>
    public ActionLogEntry(EncryptedReader Reader) {
        targetType = Reader.ReadEnum<Character.Faction>();
        targetIndex = Reader.ReadInt();
        m_ActionIndex = Reader.ReadInt();
        m_WasOffensive = Reader.ReadBool();
        m_Element = Reader.ReadEnum<eElements>();
        m_DamageType = Reader.ReadEnum<eDamageTypes>();
        m_Targets = new List<ActionEffectData>();
        // The target count comes first, then that many ActionEffectData records.
        for (int i = Reader.ReadInt(), x = 0; x < i; x++) {
            m_Targets.Add(new ActionEffectData(Reader));
        }
    }

    public override void Serialize(EncryptedWriter Writer) {
        Writer.Write(entryType);
        Writer.Write(targetType);
        Writer.Write(targetIndex);
        Writer.Write(m_ActionIndex);
        Writer.Write(m_WasOffensive);
        Writer.Write(m_Element);
        Writer.Write(m_DamageType);
        Writer.Write(m_Targets.Count);
        foreach (ActionEffectData item in m_Targets) {
            item.WriteTo(Writer);
        }
    }
    
    /// <summary>
    /// Appends one summary line and then one line per target, which matches the count GetRowCount
    /// reports.
    /// </summary>
    public override void AddLogLines(ref List<string> Buffer) {
        string buffer = string.Empty;
        switch (targetType) {
        case Character.Faction.Friendly:
        {
            CharacterHero empUser = ScreenBase.current.heroes[targetIndex];
            buffer += empUser.GetName();
            buffer += " " + Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Logscreen_Used) + " ";
            // Decodes m_ActionIndex as set by the constructor: below 2 is an item slot, otherwise
            // a skill slot offset by 2.
            if (m_ActionIndex < 2) {
                buffer += empUser.ActiveItems[m_ActionIndex].GetName();
            } else {
                buffer += empUser.ActiveSkills[m_ActionIndex - 2].GetName();
            }
            buffer += ": ";
            break;
        }
        case Character.Faction.Hostile:
        {
            Monster empUser = MonsterDatabase.GetMonster((MonsterDatabase.MonsterId)targetIndex);
            buffer += empUser.GetName();
            buffer += " " + Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Logscreen_Used) + " ";
            buffer += empUser.Skills[m_ActionIndex].GetName();
            buffer += ": ";
            break;
        }
        }
        // Offensive actions show element and damage type; any other action is labelled defensive.
        if (m_WasOffensive) {
            buffer += GlyphTables.GetElementGlyph(m_Element) + " ";
            switch (m_DamageType) {
            case eDamageTypes.Physical:
                buffer += Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Logscreen_TypePhysical);
                break;
            case eDamageTypes.Magical:
                buffer += Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Logscreen_TypeMagical);
                break;
            }
        } else {
            buffer += Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Logscreen_TypeDefensive);
        }
        Buffer.Add(buffer);
        foreach (ActionEffectData item in m_Targets) {
            buffer = string.Empty;
            if (item.wasKilled) {
                buffer += Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.LogTargetWasKilled);
            } else {
                buffer += LogEntry.Separator;
            }
            buffer += "> ";
            switch (item.sourceType) {
            case Character.Faction.Friendly:
            {
                CharacterHero empTarget = ScreenBase.current.heroes[item.sourceId];
                buffer += empTarget.GetName();
                break;
            }
            case Character.Faction.Hostile:
            {
                Monster empTarget = MonsterDatabase.GetMonster((MonsterDatabase.MonsterId)item.sourceId);
                buffer += empTarget.GetName();
                break;
            }
            }
            buffer += " ";
            if (item.hasOutcome) {
                if (item.outcomeMode != EffectRecord.eOutcomeModes.Success) {
                    buffer += Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.ActionFailed) + " ";
                } else {
                    // The amount is negated before formatting, so a stored 30 is passed as -30.
                    buffer += GameUtils.FormatSigned(-item.outcomeValue) + " HP ";
                    switch (item.elementRelation) {
                    case eElementRelations.Strong:
                        buffer += Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.ElementRelation_Strong) + " ";
                        break;
                    case eElementRelations.Weak:
                        buffer += Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.ElementRelation_Weak) + " ";
                        break;
                    case eElementRelations.Absorb:
                        buffer += Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.ElementRelation_Absorbed) + " ";
                        break;
                    }
                }
            }
            // Applied and removed status effects each get a label followed by their names, and
            // only when the list is non-empty.
            if (!Extensions.ComponentExtensions.IsEmpty<eStatusEffects>(item.statusEffectsApplied)) {
                buffer += Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Logscreen_StatusInflicted) + " ";
                foreach (eStatusEffects status in item.statusEffectsApplied) {
                    buffer += (GlyphTables.GetStatusEffectGlyph(status) + " ");
                }
            }
            if (!Extensions.ComponentExtensions.IsEmpty<eStatusEffects>(item.statusEffectsImmune)) {
                buffer += Extensions.ComponentExtensions.ToDisplayText(this, EnumKey.Logscreen_StatusImmune) + " ";
                foreach (eStatusEffects status in item.statusEffectsImmune) {
                    buffer += (GlyphTables.GetStatusEffectGlyph(status) + " ");
                }
            }
            Buffer.Add(buffer);
        }
    }

    /// <summary>
    /// Three rows (the turn header and trailing blank that UpdateView adds, plus the summary line)
    /// and one per target; two targets give 5 rows.
    /// </summary>
    public override int GetRowCount() {
        return 3 + m_Targets.Count;
    }
}
