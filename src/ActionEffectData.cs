/*
 * Holds the recorded effect of one action and reads it from or writes it to save data, field by
 * field in a fixed order.
 */
using UnityEngine;

public class ActionEffectData
		{
			public bool isActive;
			public Character.Faction sourceType;
			public int sourceId;
			public bool hasOutcome;
			public EffectRecord.eOutcomeModes outcomeMode;
            public int outcomeValue;
			public eElementRelations elementRelation;
            public System.Collections.Generic.List<eStatusEffects> statusEffectsApplied;
            
			public System.Collections.Generic.List<eStatusEffects> statusEffectsRemoved;
							
			public ActionEffectData(){}
                    
                    
    		/// <summary>
    		/// Must read fields in the exact order WriteTo writes them: the active flag, source
    		/// faction, source id and outcome flag, then the three outcome fields only when that
    		/// flag is true, then each status list as a count followed by its entries.
    		/// </summary>
    		public ActionEffectData(EncryptedReader memoryStream)
            {
                isActive = memoryStream.ReadBool();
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

                statusEffectsRemoved = new System.Collections.Generic.List<eStatusEffects>();
                iCount = memoryStream.ReadInt();
                for(int i =0; i < iCount; ++i){
                    statusEffectsRemoved.Add(memoryStream.ReadEnum<eStatusEffects>());    
                }
            }

            /// <summary>
            /// For example, an active action with no outcome, one applied effect and none removed
            /// writes a bool, a faction, an int, false, 1, the effect, and 0. Both lists must be
            /// non-null here, and the parameterless constructor leaves them null.
            /// </summary>
            public void WriteTo(EncryptedWriter cSaveMemoryStream)
            {
            	cSaveMemoryStream.Write(isActive);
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

                cSaveMemoryStream.Write(statusEffectsRemoved.Count);
                foreach(eStatusEffects e in statusEffectsRemoved){
                    cSaveMemoryStream.Write(e);
                }
            }

            
		}
