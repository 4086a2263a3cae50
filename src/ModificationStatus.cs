/// <summary>
/// Names the integer status value 1 as INSTALLED for comparisons.
/// </summary>
public static class ModificationStatus
{
	public const int INSTALLED = 1;
}
