/*
 * One treasure row: its category (the attribute that opens it), its id within the category and
 * the texts shown for the obstacle and for a success or failure.
 */
public class TreasureEntry
{
	public TreasureData.eTreasureTypes mCategory;
	public int mTreasureId;
	public string mObstacleText;
	public string mSuccessText;
	public string mFailureText;

	public TreasureEntry(TreasureData.eTreasureTypes aCategory, int aTreasureId)
	{
		mCategory = aCategory;
		mTreasureId = aTreasureId;
		mObstacleText = string.Empty;
		mSuccessText = string.Empty;
		mFailureText = string.Empty;
	}
}
