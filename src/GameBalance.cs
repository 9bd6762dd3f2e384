/*
 * Keeps economy and progression numbers in ObscuredInt and ObscuredFloat statics and derives
 * per-run rates from them. Load must first read the private coefficients from an EncryptedReader.
 * Recalculate then combines them with the completed dungeon count, the current room and the
 * campaign to set EffectiveRate, BonusRate and RawRate and to rebuild ExpTable. The price and
 * reward helpers read those derived statics, so their results depend on the last Recalculate call.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public static class GameBalance
{
    public static readonly ObscuredInt StartingGold = 800;
    public static readonly ObscuredInt MaxLevel = 25;

    public static ObscuredFloat EffectiveRate;
    public static ObscuredFloat BonusRate;
    public static ObscuredFloat RawRate;

    /// <summary>
    /// Per-size potion tables kept as parallel arrays; GetPotionPrice indexes PotionPrices by
    /// (int)ItemPotion.PotionSize, so entry order must match that enum.
    /// </summary>
    public static readonly ObscuredFloat[] PotionHealFractions = new ObscuredFloat[]
    {
        0.4f,
        0.8f
    };
    public static readonly ObscuredInt[] PotionPrices = new ObscuredInt[]
    {
        200,
        375
    };
    public static readonly ObscuredInt[] PotionDropMin = new ObscuredInt[]
    {
        1,
        0
    };
    public static readonly ObscuredInt[] PotionDropMax = new ObscuredInt[]
    {
        2,
        1
    };

    /// <summary>
    /// Set by Recalculate to eight per completed dungeon, plus the current room index when a save
    /// is loaded.
    /// </summary>
    private static ObscuredFloat mLevelFactor;
    private static ObscuredFloat mRateBase;
    private static ObscuredFloat mRatePerFactor;
    private static ObscuredFloat mRatePerLevel;
    private static ObscuredFloat mCampaignRateBonus;
    private static ObscuredFloat mBonusBase;
    private static ObscuredFloat mBonusPerFactor;
    private static ObscuredInt mExpRewardBase;
    private static ObscuredInt mExpRewardPerFactor;
    private static ObscuredInt mExpBase;
    private static ObscuredInt mCostBase;
    private static ObscuredInt mCostStep;
    private static ObscuredFloat mChanceBase;
    private static ObscuredFloat mChanceStep;
    private static ObscuredFloat mResistBase;
    private static ObscuredFloat mResistStep;
    private static ObscuredFloat mSpeedBase;
    private static ObscuredFloat mSpeedStep;
    private static ObscuredFloat mReachBase;
    private static ObscuredFloat mReachStep;
    private static ObscuredFloat mPowerBase;
    /// <summary>
    /// Indexed by level from 0 to MaxLevel + 1 and rebuilt on each Recalculate.
    /// </summary>
    public static ObscuredInt[] ExpTable;

    public static readonly ObscuredInt TreasureGold = 200;
    public static readonly ObscuredInt EventGold = 20;
    public static readonly ObscuredInt EventAnswerGold = 120;
    private static readonly ObscuredInt mReviveCostFactor = 330;
    public static readonly ObscuredFloat ShieldShareSameType = 0.5f;
    public static readonly ObscuredFloat ShieldShareOtherType = 0.1f;
    public static readonly ObscuredFloat UniqueValueFactor = 3f;

    /// <summary>
    /// Every value is read positionally with no tags, so the stream must hold these ints and floats
    /// in exactly this order.
    /// </summary>
    public static void Load(EncryptedReader reader)
    {
        mRateBase = reader.ReadFloat();
        mRatePerFactor = reader.ReadFloat();
        mRatePerLevel = reader.ReadFloat();
        mCampaignRateBonus = reader.ReadFloat();
        mBonusBase = reader.ReadFloat();
        mBonusPerFactor = reader.ReadFloat();
        mExpRewardBase = reader.ReadInt();
        mExpRewardPerFactor = reader.ReadInt();
        mExpBase = reader.ReadInt();
        mCostBase = reader.ReadInt();
        mCostStep = reader.ReadInt();
        mChanceBase = reader.ReadFloat();
        mChanceStep = reader.ReadFloat();
        mResistBase = reader.ReadFloat();
        mResistStep = reader.ReadFloat();
        mSpeedBase = reader.ReadFloat();
        mSpeedStep = reader.ReadFloat();
        mReachBase = reader.ReadFloat();
        mReachStep = reader.ReadFloat();
        mPowerBase = reader.ReadFloat();
    }

    public static void Recalculate()
    {
        int level = GameState.GetCompletedDungeons();
        mLevelFactor = level * 8f;
        // A room adds to the factor only while it is below DialogSlot.COUNT; for example, 2
        // dungeons and room 3 give 2*8+3 = 19.
        if (GameState.IsSaveLoaded() && GameState.CurrentRun.CurrentRoom < DialogSlot.COUNT)
        {
            mLevelFactor += (int)GameState.CurrentRun.CurrentRoom;
        }
        // Example: with base 100, per-level 5 and per-factor 1, level 2 and factor 19 give
        // 100+10+19 = 129.
        EffectiveRate = mRateBase + mRatePerLevel * level + mRatePerFactor * mLevelFactor;
        if (GameState.IsSaveLoaded())
        {
            // Campaign2 scales the rate by 1 + bonus and Campaign3 by 1 + 2*bonus, while other
            // campaigns keep it; with a bonus of 0.25, 129 becomes 161.25 or 193.5.
            switch (GameState.CurrentRun.CurrentCampaign)
            {
                case SaveData.eCampaigns.Campaign2:
                    EffectiveRate = EffectiveRate * (1f + mCampaignRateBonus);
                    break;
                case SaveData.eCampaigns.Campaign3:
                    EffectiveRate = EffectiveRate * (1f + mCampaignRateBonus * 2f);
                    break;
            }
        }
        BonusRate = mBonusBase + mBonusPerFactor * mLevelFactor;
        // RawRate is copied after the campaign multiplier, so after the division by 100 it equals
        // EffectiveRate.
        RawRate = EffectiveRate;
        // The coefficients are percentages, and dividing by 100 turns 129 into the multiplier
        // 1.29.
        EffectiveRate /= 100f;
        BonusRate /= 100f;
        RawRate /= 100f;
        BuildExpTable();
    }

    public static int RollExperienceReward()
    {
        int damage = mExpRewardBase + GameUtils.RoundToInt((mLevelFactor + 1f) * mExpRewardPerFactor);
        // Scales the base reward by a random multiplier from 0.8 to 1.2; for example, base 10,
        // per-factor 2 and factor 19 give 10+round(20*2) = 50, then roughly 40 to 60.
        damage = GameUtils.RoundToInt((1f + RandomSource.Range(0f, 0.4f) - 0.2f) * damage);
        return damage;
    }

    private static void BuildExpTable()
    {
        // Levels 0, 1 and MaxLevel + 1 hold 0, and level n needs mExpBase*n², so a base of 50
        // gives 200 at level 2 and 450 at level 3.
        ExpTable = new ObscuredInt[MaxLevel + 2];
        ExpTable[0] = 0;
        ExpTable[1] = 0;
        ExpTable[MaxLevel + 1] = 0;
        for (int level = 2; level <= MaxLevel; level++)
        {
            ExpTable[level] = mExpBase * (level * level);
        }
    }

    public static int GetUpgradeCost(int aLevel)
    {
        // Cost grows linearly from level 1 and is then multiplied by 5; for example, base 100,
        // step 20 and level 3 give (100+40)*5 = 700.
        int res = mCostBase + ((aLevel - 1) * mCostStep);
        res *= 5;
        return res;
    }

    public static int GetBaseCost()
    {
        return mCostBase;
    }

    public static float PassThrough(float aValue)
    {
        return aValue;
    }

    public static float GetBonusRate()
    {
        return PassThrough(BonusRate);
    }

    public static int GetReviveCost(CharacterHero aChara)
    {
        // Uses the BonusRate left by the last Recalculate; for example, 1.5 gives round(1.5*330) =
        // 495.
        return GameUtils.RoundToInt(GetBonusRate() * mReviveCostFactor);
    }

    public static int GetPotionPrice(ItemPotion.PotionSize aSize)
    {
        // Recalculates first so the price reflects the current room and campaign; for example,
        // BonusRate 1.2 gives round(1.2*375) = 450 for the second size.
        Recalculate();
        return GameUtils.RoundToInt(GetBonusRate() * PotionPrices[(int)aSize]);
    }

    public static int GetInitialCost()
    {
        return mCostBase;
    }

    public static int GetCostStep()
    {
        return mCostStep;
    }

    public static float GetChanceBase()
    {
        return mChanceBase;
    }

    public static float GetChanceStep()
    {
        return mChanceStep;
    }

    public static float GetResistBase()
    {
        return mResistBase;
    }

    public static float GetResistStep()
    {
        return mResistStep;
    }

    public static float GetSpeedBase()
    {
        return mSpeedBase;
    }

    public static float GetSpeedStep()
    {
        return mSpeedStep;
    }

    public static float GetReachBase()
    {
        return mReachBase;
    }

    public static float GetReachStep()
    {
        return mReachStep;
    }

    public static float GetPowerBase()
    {
        return mPowerBase;
    }
}
