/*
 * Shows and uses a potion stack. UpdateVisuals binds the potion data, chooses the Small or Big
 * sprite from its size and writes the stack count into the indicator text. TryConsume later spends
 * one potion on a hero, heals them, saves and refreshes that same indicator. Potions have a
 * computed value of 0.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/**
* This class represents any Potion in the game.
* Since it might be needed to draw an item it is a subclass of "Item".
*/

public class ItemPotion : Item {

    /**************************************
    *            Protected area           *
    **************************************/

    private PotionItem potionData;

    /// <summary>
    /// COUNT comes after the two real sizes and has no sprite case in UpdateVisuals.
    /// </summary>
    public enum PotionSize {
        Small,
        Big,
        COUNT
    }

    /**************************************
    *              Core area              *
    **************************************/

    public override void UpdateVisuals(ItemBase _data) {
        PotionItem = this;
        // The cast needs the given ItemBase to be a PotionItem; any other type throws
        // InvalidCastException.
        potionData = (PotionItem)_data;

        // Image
        string subtitle = "Potion_";
        // Any size other than Small or Big leaves the sprite name as just Potion_.
        switch (potionData.Data) {
            case PotionSize.Small:
                subtitle += "Small";
                break;

            case PotionSize.Big:
                subtitle += "Big";
                break;
        }

        // The indicator has to be found here, before RefreshPotionCount writes the count into it.
        indicatorText = transform.FindChild("IndicatorCount").GetComponent<tk2dTextMesh>();
        m_SpriteArray = new tk2dSprite[1];
        m_SpriteArray[0] = transform.FindChild("Sprite").GetComponent<tk2dSprite>();
        m_SpriteArray[0].SetSprite(subtitle);

        // Count
        RefreshPotionCount();
    }

    public override ItemBase GetItemData() {
        return potionData;
    }

    public override eItemTypes GetItemType() {
        return eItemTypes.Potion;
    }

    public override string GetName() {
        return potionData.GetName(false);
    }

    public override string GetDescription(bool verbose = false) {
        return GetName();
    }

    public override bool IsUnique() {
        return potionData.IsUnique();
    }

    public override bool IsSkill() {
        return false;
    }

    public override string GetTooltip() {
        return potionData.GetDescription();
    }

    public string GetFlavorText() {
        return potionData.GetValues();
    }

    public override ObscuredInt CalculateValue() {
        return 0;
    }

    public int GetCount() {
        return potionData.Count;
    }

    public PotionSize GetSize() {
        return potionData.Data;
    }


    private void RefreshPotionCount() {
        indicatorText.SetText(potionData.Count.ToString());
    }


    /// <summary>
    /// Heals by the potion's heal amount times max health, rounded, so 0.25 of 120 heals 30.
    /// </summary>
    public bool TryConsume(CharacterHero hero) {
        // 1. Check needed Parameters (if any)
        if (hero == null || !hero.IsAlive() || (int)hero.GetHealth() >= (int)hero.MaxHealth || potionData.Count <= 0) {
            // On failure nothing changes: a missing, dead or full-health hero, or an empty stack,
            // returns false before the count is touched.
            return false;
        }

        // 2. Lower the amount
        potionData.Count--;

        // 4. Increment the used value
        GameState.CurrentRun.PotionsUsed++;

        // 5. Execute the event
        hero.Heal((ObscuredInt)GameUtils.RoundToInt(potionData.GetHealAmount() * (int)hero.MaxHealth));

        // 6. Save and update UI
        SaveManager.SaveRecords();
        // The log and the count label refresh after the count drop and the save, so they show the
        // new stack size.
        BattleLog.Refresh();
        RefreshPotionCount();

        return true;
    }
}
