/*
 * Weak-level active item with a charge count and a weight of 1.0. Its reader constructor takes the
 * class from the caller and reads only Charges, and Save writes only Charges.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class WeakActiveItem : ActiveItem
{
    public ObscuredInt Charges;
    
    // ----- Konstruktoren -------------------------------------------------------------------------------------------
    public WeakActiveItem(ActiveItems.eItemActiveClasses activeItemClass)
        : base(activeItemClass, 1.0f, ItemActive.eItemActiveGraphicalLevels.Weak)
    {
        this.Charges = 0;
    }

    public WeakActiveItem(ActiveItems.eItemActiveClasses activeItemClass, EncryptedReader mbrReader)
        : this(activeItemClass)
    {
        // Saves from version 12 on store Charges obscured; older saves store a plain int.
        if (mbrReader.SaveVersion >= 12)
        {
            this.Charges = mbrReader.ReadObscuredInt();
        }
        else
        {
            this.Charges = mbrReader.ReadInt();
        }
    }

    public override void Save(EncryptedWriter mbwWriter)
    {
        mbwWriter.Write(this.Charges);
    }
}
