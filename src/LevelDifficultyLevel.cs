/// <summary>
/// The per-level result of DoCalculateLevelDifficulty. It is kept only in the manager's
/// unserialized ldls list.
/// </summary>
public class LevelDifficultyLevel
{
	public string levelID;
	public string levelName;
	public float levelDifficulty;//the actual difficulty level
	public float lengthFactor; //multiplicator based on level time in minutes (the longer the level, the higher this value)
	public float timeOffset;//the amount to offset from the average level time
	public float minLevelTime;//the lower bound of the target level time
	public float maxLevelTime;//the upper bound of the target level time
}
