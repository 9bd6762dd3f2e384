/*
 * Groups the per-target effect records produced by one combat action, starting from an empty list.
 */
using System.Collections.Generic;

public class EffectBatch {
    public CombatAction Context;
    public List<EffectRecord> Results;

    public EffectBatch(CombatAction _context) {
        Context = _context;
        Results = new List<EffectRecord>();
    }
}
