/// <summary>
/// Settings shared across the game as static fields; each holds its C# default (0 or false) until
/// assigned.
/// </summary>
public static class GameVars
{
	public static int playerSkinIndex;
	public static bool isTitleScreen;
	public static float controlTiltSensitivity; // 0..1
	public static bool useFinalMode;
	public static bool usingTiltControls;
	public static int currentZoneIndex;
	public static bool recordRun;
	public static bool doAIGenerator;
	public static int playerCarIndex;
}
