/// <summary>
/// Three purchase outcomes; COMPLETE is 0 and therefore the default value.
/// </summary>
public enum PurchaseStatus
{
	COMPLETE,
	INSUFFICIENT_FUNDS,
	ERROR
}
