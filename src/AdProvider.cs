/// <summary>
/// Enumerates three provider options, Unity, Admob and Amazon, as plain values.
/// </summary>
public enum AdProvider
{
	Unity,
	Admob,
	Amazon
}
