/// <summary>
/// Holds a Mode enum whose only value is Default.
/// </summary>
public class UI_SequencerMode
{
	public enum Mode
	{
		Default
	}
}
