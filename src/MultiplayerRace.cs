/// <summary>
/// Describes one multiplayer race listing. The constructor copies its arguments into fields
/// inherited from Race plus a few of its own. TempRaces builds a fixed set of 19 sample listings
/// and allocates new objects on every call, unlike a cached catalogue, so a caller can change one
/// listing without affecting later calls.
/// </summary>
public class MultiplayerRace: Race
{
	public MultiplayerRaceType multiplayerRaceType;
	/// <summary>
	/// All sample listings from TempRaces pass string.Empty here.
	/// </summary>
	public string password;
	public int hostLane;
	public string tires;
	/// <summary>
	/// hostedByMember, opponentPlayerId and raceId are not set by the constructor, so they stay
	/// false and 0 until assigned elsewhere.
	/// </summary>
	public bool hostedByMember;
	public int opponentPlayerId;
	public int raceId;

	//new rep stuff
	public string opponentRep;

	/// <summary>
	/// Copies payout into calculatedPayout as well, so both start equal. It keeps the tires name
	/// string and the numeric tireType separately. When omitted, tireType, comboType and blockType
	/// stay 0 and opponentRep becomes "". type is set to MULTIPLAYER both through the base call and
	/// directly.
	/// </summary>
	public MultiplayerRace(string opponentName, float opponentDialIn, int payout, string powerAdder, string tires, MultiplayerRaceType multiplayerRaceType, string password, TreeType treeType,int hostLane, int tireType = 0, int comboType = 0, int blockType = 0, string rep = "") : base(RaceType.MULTIPLAYER)
	{

		this.opponentName = opponentName;
		this.opponentDialIn = opponentDialIn;
		this.payout = payout;
		this.calculatedPayout = payout;
		this.type = RaceType.MULTIPLAYER;
		this.multiplayerRaceType = multiplayerRaceType;
		this.password = password;
		this.opponentPoweradder = powerAdder;
		this.treeType = treeType;
		this.hostLane = hostLane;
		this.tires = tires;
		this.tireType = tireType;
		this.comboType = comboType;
		this.blockType = blockType;
		this.opponentRep = rep;
	}

	public static MultiplayerRace[] TempRaces()
	{
		// The length must match the 19 assignments below. The index advances through races[id++],
		// so a twentieth entry would throw IndexOutOfRangeException.
		MultiplayerRace[] races = new MultiplayerRace[19];

		int id = 0;

		// Every sample uses dial-in 14.4, an empty password, a FULL tree and host lane 1. They
		// differ in name, payout (1000, 500 or 0), power adder, tires and race type.
		races[id++] = new MultiplayerRace("Sam Rivers", 14.4f, 1000, "Naturally Aspirated", "ET Streets", MultiplayerRaceType.GRUDGE, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Alex Carter", 14.4f, 0, "Blown", "Full Slicks", MultiplayerRaceType.GRUDGE, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Jordan Miles", 14.4f, 1000, "Turbo", "10.5 Slicks", MultiplayerRaceType.GRUDGE, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Casey Nolan", 14.4f, 500, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.GRUDGE, string.Empty, TreeType.FULL,1);

		// The remaining 15 entries are identical apart from payout and race type. They run as two
		// GRUDGE, eight BRACKET, three HEADS_UP, then two more GRUDGE.
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 1000, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.GRUDGE, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 1000, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.GRUDGE, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 1000, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.BRACKET, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 0, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.BRACKET, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 1000, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.BRACKET, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 1000, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.BRACKET, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 1000, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.BRACKET, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 1000, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.BRACKET, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 0, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.BRACKET, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 1000, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.BRACKET, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 1000, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.HEADS_UP, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 0, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.HEADS_UP, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 1000, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.HEADS_UP, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 0, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.GRUDGE, string.Empty, TreeType.FULL,1);
		races[id++] = new MultiplayerRace("Testing Race", 14.4f, 1000, "Naturally Aspirated", "Full Slicks", MultiplayerRaceType.GRUDGE, string.Empty, TreeType.FULL,1);

		return races;
	}
}
