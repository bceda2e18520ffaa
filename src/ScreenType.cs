/// <summary>
/// Three values whose names match the three screen objects that the start builds.
/// </summary>
public enum ScreenType
{
	FirstScreen,
	SearchScreen,
	ResultsScreen
}
