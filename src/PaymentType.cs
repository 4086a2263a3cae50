/// <summary>
/// Two payment currencies; CASH is 0, so it is the default.
/// </summary>
public enum PaymentType
{
	CASH,
	GOLD
}
