/// <summary>
/// Two enums label sound effect types and music phases; no logic.
/// </summary>
public enum AudioState
{
	COLLECT, POWERUP, HURT, ROCKET, FIREWORK
}

public enum MusicState
{
	MENU, GAME, END, HIGHSCORE
}
