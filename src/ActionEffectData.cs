/*
 * Holds the recorded effect of one action and reads it from or writes it to save data, field by
 * field in a fixed order.
 */
using UnityEngine;

public class ActionEffectData
		{
			public bool wasKilled;
			public Character.Faction sourceType;
			public int sourceId;
			public bool hasOutcome;
			public EffectRecord.eOutcomeModes outcomeMode;
            public int outcomeValue;
			public eElementRelations elementRelation;
            public System.Collections.Generic.List<eStatusEffects> statusEffectsApplied;
            
			public System.Collections.Generic.List<eStatusEffects> statusEffectsImmune;
							
			public ActionEffectData(){}
                    
                    
    		/// <summary>
    		/// Must read fields in the exact order WriteTo writes them: the killed flag, source
    		/// faction, source id and outcome flag, then the three outcome fields only when that
    		/// flag is true, then each status list as a count followed by its entries.
    		/// </summary>
    		public ActionEffectData(EncryptedReader memoryStream)
            {
                wasKilled = memoryStream.ReadBool();
                memoryStream.ReadEnum<Character.Faction>(ref sourceType);
                memoryStream.ReadInt(ref sourceId);
                hasOutcome = memoryStream.ReadBool();
				// When hasOutcome is false, the outcome fields keep their default values.
				if(hasOutcome)
				{
					memoryStream.ReadEnum<EffectRecord.eOutcomeModes>(ref outcomeMode);
                    memoryStream.ReadInt(ref outcomeValue);
					memoryStream.ReadEnum<eElementRelations>(ref elementRelation);
				}
                
                statusEffectsApplied = new System.Collections.Generic.List<eStatusEffects>();
                int iCount = memoryStream.ReadInt();
                for(int i =0; i < iCount; ++i){
                    statusEffectsApplied.Add(memoryStream.ReadEnum<eStatusEffects>());    
                }

                statusEffectsImmune = new System.Collections.Generic.List<eStatusEffects>();
                iCount = memoryStream.ReadInt();
                for(int i =0; i < iCount; ++i){
                    statusEffectsImmune.Add(memoryStream.ReadEnum<eStatusEffects>());    
                }
            }

            /// <summary>
            /// For example, a killing action with no outcome, one applied effect and none for immunity
            /// writes a bool, a faction, an int, false, 1, the effect, and 0. Both lists must be
            /// non-null here, and the parameterless constructor leaves them null.
            /// </summary>
            public void WriteTo(EncryptedWriter cSaveMemoryStream)
            {
            	cSaveMemoryStream.Write(wasKilled);
				cSaveMemoryStream.Write(sourceType);
				cSaveMemoryStream.Write(sourceId);
				cSaveMemoryStream.Write(hasOutcome);
				if(hasOutcome)
				{
					cSaveMemoryStream.Write(outcomeMode);
					cSaveMemoryStream.Write(outcomeValue);
					cSaveMemoryStream.Write(elementRelation);
				}

                cSaveMemoryStream.Write(statusEffectsApplied.Count);
                foreach(eStatusEffects e in statusEffectsApplied){
                    cSaveMemoryStream.Write(e);
                }

                cSaveMemoryStream.Write(statusEffectsImmune.Count);
                foreach(eStatusEffects e in statusEffectsImmune){
                    cSaveMemoryStream.Write(e);
                }
            }

            
		}
