/// <summary>
/// Two request kinds, QUERY and UPDATE, as plain enum values.
/// </summary>
public enum CloudPostType
{
	QUERY,
	UPDATE
}
