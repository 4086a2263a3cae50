/// <summary>
/// Two start-tree kinds; FULL is 0, the default, PRO is 1.
/// </summary>
public enum TreeType
{
	FULL,
	PRO
}
