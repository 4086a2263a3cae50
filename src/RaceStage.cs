/// <summary>
/// Three staging states; NONE is 0, the value a new field starts with.
/// </summary>
public enum RaceStage
{
	NONE,
	STAGED,
	PENDING
}
