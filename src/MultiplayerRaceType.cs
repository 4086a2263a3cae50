/// <summary>
/// Six multiplayer race kinds, numbered 0 (HEADS_UP) to 5 (INDEX890) in order.
/// </summary>
public enum MultiplayerRaceType
{
	HEADS_UP,
	GRUDGE,
	BRACKET,
	INDEX1050,
	INDEX590,
	INDEX890
}
