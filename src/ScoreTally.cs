using UnityEngine;

public class ScoreTally
{
	private int MonstersAttack;
	private int MonstersDefend;

	public ScoreTally()
	{
		MonstersAttack = 0;
		MonstersDefend = 0;
	}

	public ScoreTally( EncryptedReader _rdr )
	{
		MonstersAttack = GameUtils.ClampToZero( _rdr.ReadInt() );
		MonstersDefend = GameUtils.ClampToZero( _rdr.ReadInt() );
	}

	public void WriteTo( EncryptedWriter _wrtr )
	{
		_wrtr.Write( MonstersAttack );
		_wrtr.Write( MonstersDefend );
	}

	public int GetTeamOneScore()
	{
		return MonstersAttack;
	}

	public int GetTeamTwoScore()
	{
		return MonstersDefend;
	}

	public void RecordEvent( SaveData.Difficulty _Result )
	{
		switch( _Result )
		{
		case SaveData.Difficulty.Normal:
			MonstersAttack++;
			break;
		case SaveData.Difficulty.Easy:
			MonstersDefend++;
			break;
		}
	}

}
