/*
 * Holds a hero's saved state; the reader constructor consumes fields in the same order WriteTo
 * emits them.
 */
using System.Collections.Generic;
using UnityEngine;

public class HeroLoadout
{
	public GameEnums.eHeroesClasses heroClass;
	public int nameIndex;
	public int experience;
	public int health;
	public List<int> skillAttributes;
	public List<List<int>> skillLevels;

	public HeroLoadout( GameEnums.eHeroesClasses _Class )
	{
		heroClass = _Class;
		skillAttributes = new List<int>();
		skillLevels = new List<List<int>>();
	}

	public HeroLoadout( EncryptedReader _rdr )
	{
		heroClass = _rdr.ReadEnum<GameEnums.eHeroesClasses>();
		nameIndex = _rdr.ReadInt();
		experience = _rdr.ReadInt();
		health = _rdr.ReadInt();
		skillAttributes = _rdr.ReadIntList();
		skillLevels = new List<List<int>>();
		// One level list is read per attribute, so WriteTo needs skillLevels and skillAttributes
		// of equal length for a save to read back.
		for( int i = 0; i < skillAttributes.Count; i++ )
		{
			skillLevels.Add( _rdr.ReadIntList() );
		}
	}

	public void WriteTo( EncryptedWriter _wrtr )
	{
		// This write order must stay in step with the reader constructor.
		_wrtr.Write( heroClass );
		_wrtr.Write( nameIndex );
		_wrtr.Write( experience );
		_wrtr.Write( health );
		_wrtr.WriteList( skillAttributes );
		foreach( List<int> lst in skillLevels )
		{
			_wrtr.WriteList( lst );
		}
	}
}
