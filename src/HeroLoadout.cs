using System;
using System.Collections.Generic;
using UnityEngine;

public class HeroLoadout
{
	public GameEnums.eHeroesClasses heroClass;
	public int level;
	public int experience;
	public int health;
	public List<int> skillIds;
	public List<List<int>> skillGroups;

	public HeroLoadout( GameEnums.eHeroesClasses _Class )
	{
		heroClass = _Class;
		skillIds = new List<int>();
		skillGroups = new List<List<int>>();
	}

	public HeroLoadout( EncryptedReader _rdr )
	{
		heroClass = _rdr.ReadEnum<GameEnums.eHeroesClasses>();
		level = _rdr.ReadInt();
		experience = _rdr.ReadInt();
		health = _rdr.ReadInt();
		skillIds = _rdr.ReadIntList();
		skillGroups = new List<List<int>>();
		for( int i = 0; i < skillIds.Count; i++ )
		{
			skillGroups.Add( _rdr.ReadIntList() );
		}
	}

	public void WriteTo( EncryptedWriter _wrtr )
	{
		_wrtr.Write( (Enum)heroClass );
		_wrtr.Write( level );
		_wrtr.Write( experience );
		_wrtr.Write( health );
		_wrtr.WriteList( skillIds );
		foreach( List<int> lst in skillGroups )
		{
			_wrtr.WriteList( lst );
		}
	}
}
