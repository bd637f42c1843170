/*
 * Carries a section name and level id into the game view, or leaves both unset.
 */
using Pelvavik;

public class GameContext : BaseContext
{
	public string SectionName;
	public int LevelId;

	public GameContext() : base(UIType.GameView)
	{
	}

	public GameContext(string sectionName, int levelId) : base(UIType.GameView)
	{
		SectionName = sectionName;
		LevelId = levelId;
	}
}
