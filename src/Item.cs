using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Extensions;

/**
* Base of every item drawn on screen: ItemActive (weapons, spells, prayers, uniques, skills),
* ItemPassive and ItemPotion. The item's data is an ItemBase; the view is filled from it by UpdateVisuals.
*/

public abstract class Item : MonoBehaviour
{
    public enum eItemPossessionStates
    {
        OwnedByPlayer,
        OwnedByShop,
        JustBoughtFromShop
    }

    // Half of an item's 32 px slot: the reach of the drag & drop hit box around an item's center
    public const float GridWidth = 16f;

    public static int AttributeMultiplier = 1;

    // The typed view of this item; only the one of its own kind is set
    public ItemActive ActiveItem;
    public ItemPassive PassiveItem;
    public ItemPotion PotionItem;

    public tk2dSprite[] m_SpriteArray;
    protected tk2dTextMesh indicatorText;

    public abstract void UpdateVisuals(ItemBase aData);

    public abstract ItemBase GetItemData();

    public abstract eItemTypes GetItemType();

    public abstract string GetName();

    public abstract string GetDescription(bool verbose = false);

    public abstract bool IsUnique();

    public abstract bool IsSkill();

    public abstract string GetTooltip();

    public abstract ObscuredInt CalculateValue();

    // Off: the item's button reacts at once when pressed (selecting it, or starting a drag in the inventory)
    // instead of on a full click. The items shown in an ItemArrayBox are selected this way, so they stay enabled.
    public void Click_SetEnabled(bool aEnabled)
    {
        GetComponentInChildren<tk2dButton>().triggerOnMouseDownInsteadOfUp = !aEnabled;
    }

    public void PositionAsLootScreenItem_Set()
    {
        ComponentExtensions.ResetScale(this);
        ComponentExtensions.SetLocalPosition(this, 0f, 0f);
    }

    public static ItemActive InstantiateItemActive(ActiveItem aData)
    {
        PrefabManager _prefabs = PrefabManager.pPrefabManagerGlobalInstance;
        ItemActive _item;

        switch (aData.GetActiveType())
        {
            case eItemActiveTypes.Skill:
            {
                _item = PrefabManager.Spawn(_prefabs.v_Prefab_ItemActiveSkill).AddComponent<ItemActiveSkill>();
                break;
            }
            case eItemActiveTypes.Prayer:
            {
                _item = PrefabManager.Spawn(_prefabs.v_Prefab_ItemActive).AddComponent<ItemActivePrayer>();
                break;
            }
            default:
            {
                _item = PrefabManager.Spawn(_prefabs.v_Prefab_ItemActive).AddComponent<ItemActiveSkill>();
                break;
            }
        }

        _item.UpdateVisuals(aData);

        return _item;
    }

    public static ItemPassive InstantiateItemPassive(PassiveItem aData)
    {
        ItemPassive _item = PrefabManager.Spawn(PrefabManager.pPrefabManagerGlobalInstance.v_Prefab_ItemPassive).GetComponent<ItemPassive>();

        _item.UpdateVisuals(aData);

        return _item;
    }
}
