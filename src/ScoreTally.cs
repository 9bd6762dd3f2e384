/*
 * Counts victories and defeats and saves both through the encrypted writer.
 */
using UnityEngine;

public class ScoreTally
{
	private int Victories;
	private int Defeats;

	public ScoreTally()
	{
		Victories = 0;
		Defeats = 0;
	}

	public ScoreTally( EncryptedReader _rdr )
	{
		// The read order matches WriteTo; a negative saved count is lifted to zero.
		Victories = GameUtils.ClampToZero( _rdr.ReadInt() );
		Defeats = GameUtils.ClampToZero( _rdr.ReadInt() );
	}

	public void WriteTo( EncryptedWriter _wrtr )
	{
		_wrtr.Write( Victories );
		_wrtr.Write( Defeats );
	}

	public int GetVictories()
	{
		return Victories;
	}

	public int GetDefeats()
	{
		return Defeats;
	}

	public void RecordEvent( SaveData.Difficulty _Result )
	{
		// Only Normal and Easy change a counter; any other value is ignored.
		switch( _Result )
		{
		case SaveData.Difficulty.Normal:
			Victories++;
			break;
		case SaveData.Difficulty.Easy:
			Defeats++;
			break;
		}
	}

}
