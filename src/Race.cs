/*
 * Models a single drag race, including its opponent, payout, car requirements and distance. It
 * also keeps a static career catalog that is built on first read. The `CareerRaces` getter fills
 * `_careerRaces` once with 116 races through the full constructor, and `GroupRaces`, `RandomRaces`
 * and the lock check all work from that catalog or from race ids. The full constructor turns the
 * payout into its absolute value, maps a power-adder code to a label, and attaches sponsor data
 * chosen by id. The tire, combo and block requirements are compared with
 * `GameState.CurrentVehicle`, where 0 means no restriction. Distance is stored in meters and is
 * snapped back to one of four standard lengths in feet when displayed.
 */
using System;
using UnityEngine;

public class Race
{
	/// <summary>
	/// Career race number. In catalog entries it equals the array index plus one. It drives
	/// `IsLocked`, sponsor selection in the constructor, and the lookup in `GetRaceMessage`.
	/// </summary>
	public int id;
	/// <summary>
	/// Group that `GroupRaces` filters on. The catalog uses groups 1 through 7, and the lightweight
	/// constructor puts races in group 1.
	/// </summary>
	public int groupID;
	public string name;
	/// <summary>
	/// The full constructor stores the absolute value, so a negative argument still gives a
	/// positive payout.
	/// </summary>
	public int payout;
	public RaceType type;
	public string opponentName;
	public float opponentSkill;
	public float opponentPowerBase;
	public float opponentPowerRange;
	/// <summary>
	/// For bracket races, `OpponentTires` looks up the tune table with this value instead of the
	/// player's power.
	/// </summary>
	public float opponentPowerMin;
	public Vehicle opponentVehicle;
	public Color opponentColor;
	/// <summary>
	/// Holds a label for power-adder codes 0 to 3 only; any other code leaves it null.
	/// </summary>
	public string opponentPoweradder;
	public string opponentResourceName;
	public string opponentComboString;
	public float opponentDialIn;
	public int unlockCount;
	public TreeType treeType;
	public bool defaultLocked = true;
	public bool isTutorial;
	public int sponsorBonus;
	public string sponsorName;
	/// <summary>
	/// Defaults to 1, the first name `Location` knows. Ids outside 1 to 8 produce an empty location
	/// name.
	/// </summary>
	public int locationID = 1;
	/// <summary>
	/// The full constructor and `RandomRaces` both start this equal to `payout`.
	/// </summary>
	public int calculatedPayout;
	/// <summary>
	/// Stored in meters, not feet. Write it with `SetDistanceInFeet` and read it back with
	/// `DistanceInFeet` so the stored value and the display agree.
	/// </summary>
	public float distance;
	/// <summary>
	/// For `tireType`, `comboType` and `blockType`, 0 means any value is accepted. A non-zero value
	/// must match the current vehicle's value exactly in `CurrentCarValidForRace`.
	/// </summary>
	public int tireType;
	public int comboType;
	public int blockType;
	/// <summary>
	/// Chooses whose power `OpponentTires` uses to pick a tire label. `RandomRaces` sets it at
	/// random.
	/// </summary>
	public bool isBracket;

	/// <summary>
	/// Catalog cache. It is null until `CareerRaces` is first read, and setting it back to null
	/// makes the next read rebuild all 116 races.
	/// </summary>
	public static Race[] _careerRaces = null;
	
	/// <summary>
	/// Maps codes 1 to 5 to tire names. 0 and any other code fall through to "Any Tire".
	/// </summary>
	public string RequiredTire() {
		if (tireType == 1) {
			return "Street Tires";
		} else if (tireType == 2) {
			return "Radials";
		} else if (tireType == 3) {
			return "ET Streets";
		} else if (tireType == 4) {
			return "10.5s";
		} else if (tireType == 5) {
			return "Full Slicks";
		}
		return "Any Tire";
	}

	/// <summary>
	/// Code 1 and code 2 have their own labels; 0 and any other code read as "Any Combo".
	/// </summary>
	public string RequiredCombo() {
		if (comboType == 1) {
			return "All Motor";
		} else if (comboType == 2) {
			return "Forced Induction";
		}
		return "Any Combo";
	}

	/// <summary>
	/// Same pattern as the other requirement labels: codes 1 and 2 are named, everything else reads
	/// "Any Block".
	/// </summary>
	public string RequiredBlock() {
		if (blockType == 1) {
			return "Small Block";
		} else if (blockType == 2) {
			return "Big Block";
		}
		return "Any Block";
	}

	/// <summary>
	/// Checks the three requirements independently, and a failure in any one makes the result
	/// false. For example, a race with comboType 2, tireType 0 and blockType 1 against a vehicle
	/// with combo 2 and block 2 passes the combo check, skips the tire check, and fails on block,
	/// so it returns false. The values are logged before the comparison.
	/// </summary>
	public bool CurrentCarValidForRace() {
		bool isValid = true;
		Debug.Log (comboType);
		Debug.Log (GameState.CurrentVehicle.ComboType());
		Debug.Log(tireType);
		Debug.Log(GameState.CurrentVehicle.TireType());
		// Each check is skipped when the race's code is 0, so a race with all three codes at 0
		// accepts any vehicle.
		if (comboType != 0 && comboType != GameState.CurrentVehicle.ComboType()) {
			isValid = false;
		}
		if (tireType != 0 && tireType != GameState.CurrentVehicle.TireType()) {
			isValid = false;
		}
		if (blockType != 0 && blockType != GameState.CurrentVehicle.BlockType()) {
			isValid = false;
		}
		Debug.Log ("Is valid: "+isValid);
		return isValid;
	}

	/// <summary>
	/// Lightweight constructor, used by `RandomRaces`. It sets only a quarter mile and group 1; id
	/// stays 0, `locationID` stays 1, and opponent data is left for the caller to fill.
	/// </summary>
	public Race(RaceType type) {
		SetDistanceInFeet(1320);
		groupID = 1; 
		this.type = type;
	}
	
	/// <summary>
	/// Full constructor used for every catalog entry and for `Tutorial`. It copies the arguments
	/// and then derives three things: the absolute payout, the power-adder label from
	/// `poweradderType`, and sponsor bonus and name from `id`. The `opponentPowerMin` parameter is
	/// an int stored into a float field. Distance always starts at 1320 feet, because no argument
	/// changes it.
	/// </summary>
	public Race(int id, int groupID, int locationID, string name, int payout, RaceType type, string opponentName, float opponentSkill, float opponentPowerBase, float opponentPowerRange, int opponentPowerMin, Vehicle opponentVehicle, int unlockCount, bool defaultLocked, string resourceName, Color color, int poweradderType, TreeType treeType) {
		SetDistanceInFeet(1320);
		this.id = id;
		this.groupID = groupID;
		this.name = name;
		// `calculatedPayout` starts from the same absolute value, so the two fields agree until
		// other code changes one of them.
		this.payout = Mathf.Abs(payout);
		calculatedPayout = Mathf.Abs(payout);
		this.type = type;
		this.treeType = treeType;
		// A null name is passed through unchanged; only a non-null name goes through
		// `Utility.CleanString`.
		if (opponentName != null) {
			opponentName = Utility.CleanString(opponentName);
		}
		this.opponentName = opponentName;
		this.opponentSkill = opponentSkill;
		this.opponentPowerBase = opponentPowerBase;
		this.opponentPowerRange = opponentPowerRange;
		this.opponentPowerMin = opponentPowerMin;
		this.opponentVehicle = opponentVehicle;
		this.locationID = locationID;
		this.unlockCount = unlockCount;
		this.defaultLocked = defaultLocked;
		opponentResourceName = resourceName;
		// Codes 0 to 3 map to the four labels. Any other code leaves `opponentPoweradder` null
		// because the switch has no default.
		switch (poweradderType) {
		case 0: 
			this.opponentPoweradder = "Naturally Aspirated";
			break;
		case 1:
			this.opponentPoweradder = "Blown";
			break;
		case 2:
			this.opponentPoweradder = "Nitrous";
			break;
		case 3:
			this.opponentPoweradder = "Turbo";
			break;
		}
		this.opponentColor = color;

		// Only eight ids get a sponsor: 14, 24, 25, 39, 40, 57, 58 and 59. Every other race keeps
		// `sponsorBonus` at 0 and `sponsorName` null. This switch keys on the `id` argument, so
		// the race's id alone decides the sponsor.
		switch(id) {
		case 14:
			this.sponsorBonus = 50;
			this.sponsorName = "RaceIQ.com";
			break;
		case 24:
			this.sponsorBonus = 100;
			this.sponsorName = "YellowBullet.com";
			break;
		case 25:
			this.sponsorBonus = 100;
			this.sponsorName = "BangShift.com";
			break;
		case 39:
			this.sponsorBonus = 150;
			this.sponsorName = "BangShift.com";
			break;
		case 40:
			this.sponsorBonus = 150;
			this.sponsorName = "YellowBullet.com";
			break;
		case 57:
			this.sponsorBonus = 100;
			this.sponsorName = "RaceIQ";
			break;
		case 58:
			this.sponsorBonus = 200;
			this.sponsorName = "YellowBullet.com";
			break;
		case 59:
			this.sponsorBonus = 200;
			this.sponsorName = "BangShift.com";
			break;
		}
	}

	/// <summary>
	/// Converts feet to meters at 0.3048 per foot. For example, 1320 feet gives 402.336 meters.
	/// </summary>
	public void SetDistanceInFeet(int feet) {
		distance = feet * 0.3048f;
	}

	/// <summary>
	/// Converts meters back to feet by truncating, then snaps the result to a standard length
	/// within a window. Float rounding can make the cast land just below the exact value, such as
	/// 1319 instead of 1320; the 1300 to 1350 window still yields 1320. Any value outside the three
	/// windows, including values well away from 660, returns 660.
	/// </summary>
	public int DistanceInFeet() {
		int feet = (int)(distance / 0.3048f);
		if (feet > 5260 && feet < 5300) {
			return 5280;
		} else if (feet > 2600 && feet < 2660) {
			return 2640;
		} else if (feet > 1300 && feet < 1350) {
			return 1320;
		} else {
			return 660;
		}
	}

	/// <summary>
	/// Turns the snapped length into a fraction of a mile: 660 becomes "1/8", 1320 "1/4", and 5280
	/// "1". Every other result, which can only be 2640, becomes "1/2". `DistanceInFeet` may be
	/// evaluated up to three times, and each call gives the same result because `distance` does not
	/// change.
	/// </summary>
	public string DistanceShort() {
		if (DistanceInFeet() == 660) {
			return "1/8";
		} else if (DistanceInFeet() == 1320) {
			return "1/4";
		} else if (DistanceInFeet() == 5280) {
			return "1";
		} else {
			return "1/2";
		}
	}

	/// <summary>
	/// The text depends only on `id`, so races sharing an id show the same message.
	/// </summary>
	public string RaceMessage {
		get {
			return GetRaceMessage(id);
		}
	}

	/// <summary>
	/// Picks a tire label from the tune table's grip value. For a bracket race the lookup uses the
	/// opponent's minimum power. For any other race the first lookup is replaced by one using the
	/// current vehicle's `TotalPower`. The thresholds are strict, checked from high to low: grip
	/// 3.2 gives "10.5 Slicks", exactly 3.0 gives "ET Streets", and 2.0 or less stays "Street
	/// Tires".
	/// </summary>
	public string OpponentTires { 
		get {
			string tires = "Street Tires";
			TuneTable t = TuneTable.GetTune(opponentPowerMin);
			if (!isBracket) {
				t = TuneTable.GetTune(GameState.CurrentVehicle.TotalPower);
			}
			if (t.grip > 4f) {
				tires = "Full Slicks";
			} else if (t.grip > 3f) {
				tires = "10.5 Slicks";
			} else if (t.grip > 2.5) {
				tires = "ET Streets";
			} else if (t.grip > 2.0) {
				tires = "Drag Radials";
			}
			return tires;
		}
	}

	/// <summary>
	/// Builds `count` quick races, each a new object. Opponent identity, look and power are copied
	/// from a randomly chosen career race. Reading `CareerRaces` here builds the catalog if it does
	/// not exist yet. Skill, power range, tree type and id are not copied, so they keep the
	/// lightweight constructor's defaults, and distance stays at a quarter mile.
	/// </summary>
	public static Race[] RandomRaces(int count) {
		Race[] races = new Race[count];
		for (int i = 0; i < count; i++) {
			Race randomRace = new Race(RaceType.QUICK);
			// `Random.Range` with int arguments excludes the upper bound, so every index from 0 to
			// Length minus 1 can be chosen.
			Race template = CareerRaces[UnityEngine.Random.Range(0, CareerRaces.Length)];
			randomRace.opponentName = template.opponentName;
			randomRace.opponentResourceName = template.opponentResourceName;
			randomRace.opponentColor = template.opponentColor;
			randomRace.opponentPowerBase = template.opponentPowerBase;
			randomRace.opponentPowerMin = template.opponentPowerMin;
			randomRace.opponentPoweradder = template.opponentPoweradder;
			// The payout is a multiple of 100 that grows with the player's power. First n is
			// `TotalPower` divided by 120 and rounded. Then an int is drawn from 100 up to, but
			// not including, 100 times n, and the integer division and multiply by 100 drop the
			// last two digits. For example, `TotalPower` 600 gives n = 5, a draw of 100 to 499,
			// and a payout of 100, 200, 300 or 400. `TotalPower` 120 gives n = 1 and `Range(100,
			// 100)`, which returns 100, so the payout is 100.
			randomRace.payout = Mathf.RoundToInt((UnityEngine.Random.Range(100,100*Mathf.RoundToInt(GameState.CurrentVehicle.TotalPower/120.0f))/100)*100);
			randomRace.calculatedPayout = randomRace.payout;
			// `Range(0, 2)` returns 0 or 1, so about half of the generated races are brackets.
			randomRace.isBracket = UnityEngine.Random.Range(0,2) == 0 ? false : true;
			races[i] = randomRace;
		}
		return races;
	}

	/// <summary>
	/// A race is locked exactly when its id is greater than the career progress value.
	/// `defaultLocked` and `unlockCount` play no part in this check. Races built with the
	/// lightweight constructor have id 0.
	/// </summary>
	public bool IsLocked {
		get {
			return (id > GameState.CareerProgress);
		}
	}

	/// <summary>
	/// Each call returns a new hired-gun race flagged as the tutorial; it is not stored in the
	/// catalog. Because it uses id 36, the id-keyed lookups such as `GetRaceMessage` and
	/// `HiredGunVehicle` treat it like catalog race 36. Its payout is 0.
	/// </summary>
	public static Race Tutorial() {
		return new Race (36,2,1,"Hired Gun Race",0,RaceType.HIREDGUN,"Thora Troxler  ",0.95f,0.83f,.05f,395,null,1,true,"Thoroughbred",new Color(0,0.62f,0f),3,TreeType.FULL) { isTutorial = true};
	}

	public string LocationName
	{
		get {
			return Location(locationID);
		}
	}

	/// <summary>
	/// Maps ids 1 to 8 to location names. Any other id returns an empty string, not null.
	/// </summary>
	public static string Location(int locationID) {
		string locationString = string.Empty;
		switch (locationID) {
		case 1:
			locationString = "City Dragway";
			break;
		case 2:
			locationString = "County Dragway";
			break;
		case 3:
			locationString = "State Dragway";
			break;
		case 4:
			locationString = "Regional Dragway";
			break;
		case 5:
			locationString = "National Dragway";
			break;
		case 6:
			locationString = "World Dragway";
			break;
		case 7:
			locationString = "City Center";
			break;
		case 8:
			locationString = "Warehouse District";
			break;
		}
		return locationString;
	}

	/// <summary>
	/// Returns a new vehicle for a race id. The ids handled are exactly the ids of the HIREDGUN
	/// races in the catalog. Each case builds a `Vehicle` from the listed constructor arguments and
	/// then sets its `baseStrength`. `baseStrength` rises from 60 for id 6 to 100 for id 79 and the
	/// races after it. Because each call builds a new object, changes to a returned vehicle do not
	/// carry over to the next call.
	/// </summary>
	public static Vehicle HiredGunVehicle(int raceIndex) {
		Debug.Log ("Race Index: "+raceIndex);
		Vehicle hiredVehicle = null;
		switch(raceIndex) {
		case 6:
			hiredVehicle = new Vehicle("Backwoods","Backwoods",500,1150,3f);
			hiredVehicle.baseStrength = 60;
			break;
		case 13:
			hiredVehicle = new Vehicle("Turbo80s","Backwoods",550,1100,3.5f);
			hiredVehicle.baseStrength = 65;
			break;
		case 22:
			hiredVehicle = new Vehicle("GreyHair","Backwoods",600,1050,3.8f);
			hiredVehicle.baseStrength = 70;
			break;
		case 23:
			hiredVehicle = new Vehicle("Brandon","Brandon",775,1000,4.0f);
			hiredVehicle.baseStrength = 72;
			break;
		case 36:
			hiredVehicle = new Vehicle("Thoroughbred","Backwoods",800,980,4.0f);
			hiredVehicle.baseStrength = 73;
			break;
		case 37:
			hiredVehicle = new Vehicle("Bite","Backwoods",850,990,4.0f);
			hiredVehicle.baseStrength = 75;
			break;
		case 38:
			hiredVehicle = new Vehicle("WorkingMan","Backwoods",950,980,4.0f);
			hiredVehicle.baseStrength = 77;
			break;
		case 53:
			hiredVehicle = new Vehicle("Turbo80s","Backwoods",1000,960,4.0f);
			hiredVehicle.baseStrength = 80;
			break;
		case 54:
			hiredVehicle = new Vehicle("Bite","Backwoods",1100,950,4.3f);
			hiredVehicle.baseStrength = 85;
			break;
		case 55:
			hiredVehicle = new Vehicle("Backwoods","Backwoods",1150,930,4.4f);
			hiredVehicle.baseStrength = 87;
			break;
		case 56:
			hiredVehicle = new Vehicle("Thoroughbred","Backwoods",1200,920,4.5f);
			hiredVehicle.baseStrength = 90;
			break;
		case 77:
			hiredVehicle = new Vehicle("Turbo80s","Backwoods",1350,900,5.0f);
			hiredVehicle.baseStrength = 93;
			break;
		case 78:
			hiredVehicle = new Vehicle("GreyHair","Backwoods",1400,900,5.0f);
			hiredVehicle.baseStrength = 95;
			break;
		case 79:
			hiredVehicle = new Vehicle("Bite","Backwoods",1650,900,5.0f);
			hiredVehicle.baseStrength = 100;
			break;
		case 80:
			hiredVehicle = new Vehicle("GreyHair","Backwoods",1650,900,5.0f);
			hiredVehicle.baseStrength = 100;
			break;
		case 81:
			hiredVehicle = new Vehicle("Backwoods","Backwoods",1650,850,5.0f);
			hiredVehicle.baseStrength = 100;
			break;
		case 82:
			hiredVehicle = new Vehicle("Turbo80s","Backwoods",1650,800,5.0f);
			hiredVehicle.baseStrength = 100;
			break;
		case 101:
			hiredVehicle = new Vehicle("Fox","Backwoods",1550,800,5.0f);
			hiredVehicle.baseStrength = 100;
			break;
		case 102:
			hiredVehicle = new Vehicle("Euro","Backwoods",1450,800,5.0f);
			hiredVehicle.baseStrength = 100;
			break;
		case 103:
			hiredVehicle = new Vehicle("14","Backwoods",1650,800,5.0f);
			hiredVehicle.baseStrength = 100;
			break;
		case 104:
			hiredVehicle = new Vehicle("Fox","Backwoods",1450,800,5.0f);
			hiredVehicle.baseStrength = 100;
			break;
		case 105:
			hiredVehicle = new Vehicle("Turbo80s","Backwoods",1800,800,5.0f);
			hiredVehicle.baseStrength = 100;
			break;
		case 106:
			hiredVehicle = new Vehicle("17","Backwoods",1450,800,5.0f);
			hiredVehicle.baseStrength = 100;
			break;
		}
		Debug.Log ("Hired Gun Vehicle: "+hiredVehicle.resourceName);
		return hiredVehicle;
	}

	/// <summary>
	/// Collects the catalog races of one group in catalog order. The result array is grown by one
	/// element and recopied for each match, so it is never null: it is empty when nothing matches.
	/// For example, group 1 returns the nine races with ids 1 to 9. The elements are the catalog's
	/// own objects, not copies, so changing them changes the catalog.
	/// </summary>
	public static Race[] GroupRaces(int groupID) {
		Race[] races = new Race[0];
		for (int i = 0; i < CareerRaces.Length; i++) {
			if (CareerRaces[i].groupID == groupID) {
				Race[] tempRaces = new Race[races.Length+1];
				races.CopyTo(tempRaces,0);
				tempRaces[tempRaces.Length-1] = CareerRaces[i];
				races = tempRaces;
			}
		}
		return races;
	}

	/// <summary>
	/// Only ids 6, 9, 14, 24 and 25 have a message. Every other id returns an empty string, so
	/// callers can test for emptiness rather than null.
	/// </summary>
	public static string GetRaceMessage(int raceID) {
		switch (raceID) {
		case 6:
			return "Congrats! Your name is starting to make the rounds, and people are willing to pay for your talents. This is your first Hired Gun race. You will race someone else's car, and get a cut of the winnings. That is, if you win.";
		case 9:
			return "Win this race, and the championship is yours. Good luck!";
		case 14:
			return "Ready to get sponsored? You've attracted the attention of some local companies. Win this race and you'll win a sponsor who will pay you a bonus on all of your career wins from here on out.";
		case 24:
			return "YellowBullet.com wants you on their side. Win this race and they will become one of your sponsors.";
		case 25:
			return "BangShift.com is willing to pay you a bonus for all of your future career wins, as long as you can get past this race.";
		}
		return string.Empty;
	}

	/// <summary>
	/// Builds the catalog on the first read and returns the same array after that. Entry i always
	/// holds id i + 1. Groups occupy contiguous ranges: group 1 is ids 1 to 9, group 2 is 10 to 17,
	/// group 3 is 18 to 30, group 4 is 31 to 46, group 5 is 47 to 68, group 6 is 69 to 92, and
	/// group 7 is 93 to 116. Every entry passes a null vehicle, so `opponentVehicle` is null
	/// throughout the catalog.
	/// </summary>
	public static Race[] CareerRaces {
		get {
			if (_careerRaces != null) {
				return _careerRaces;
			}
			// The array size must equal the number of entries assigned below. Adding a race means
			// enlarging it and keeping id equal to index plus one, because `IsLocked` and the
			// id-keyed lookups depend on that numbering.
			_careerRaces = new Race[116];
			// The argument order follows the full constructor: id, group, location, name, payout,
			// type, opponent name, skill, power base, power range, power min, vehicle, unlock
			// count, `defaultLocked`, resource name, color, power-adder code and tree type. The
			// first race is the only one created with `defaultLocked` false.
			_careerRaces[0] = new Race(1,1,1,"Heads Up Race",300,RaceType.SINGLE,"Bobby Butterfield  ",0.92f,0.8f,.05f,300,null,1,false,"Fox",new Color(1,0.1f,0.1f),0,TreeType.FULL);
			_careerRaces[1] = new Race(2,1,1,"Heads Up Race",300,RaceType.SINGLE,"Buster Bailer  ",0.92f,0.8025f,.05f,310,null,1,true,"Backwoods",new Color(0.824f,0,0),0,TreeType.FULL);
			_careerRaces[2] = new Race(3,1,8,"Heads Up Race",300,RaceType.SINGLE,"Marlon Mazurek  ",0.92f,0.805f,.05f,320,null,1,true,"GreyHair",new Color(0,0.62f,0),0,TreeType.FULL);
			_careerRaces[3] = new Race(4,1,1,"Heads Up Race",300,RaceType.SINGLE,"Hai Hamlet  ",0.92f,0.8075f,.05f,360,null,1,true,"Thoroughbred",new Color(0,0.443f,0.822f),0,TreeType.FULL);
			_careerRaces[4] = new Race(5,1,8,"Heads Up Race",300,RaceType.SINGLE,"Yolanda Yocom  ",0.94f,0.9f,.05f,365,null,1,true,"Mullet",new Color(0.976f,0.973f,0.733f),0,TreeType.PRO);
			_careerRaces[5] = new Race(6,1,8,"Hired Gun Race",450,RaceType.HIREDGUN,"Rowdy Gatekeeper",0.94f,0.8125f,.05f,375,null,1,true,"BrandonStock",new Color(0.384f,0,0f),0,TreeType.FULL);
			_careerRaces[6] = new Race(7,1,1,"City Championship Round 1",450,RaceType.CHAMPIONSHIP,"Wade Pelletier",0.96f,0.815f,.05f,375,null,1,true,"Fox",new Color(0.976f,0.973f,0.733f),1,TreeType.FULL);
			_careerRaces[7] = new Race(8,1,1,"City Championship Semi-Finals",600,RaceType.CHAMPIONSHIP,"Chas Crosland  ",0.96f,0.8175f,.05f,380,null,1,true,"Backwoods",new Color(0.294f,0.294f,0.294f),0,TreeType.FULL);
			_careerRaces[8] = new Race(9,1,1,"City Championship Finals",800,RaceType.CHAMPIONSHIP,"Rafael Reeve  ",0.96f,0.96f,.05f,395,null,1,true,"18",new Color(0.169f,0.325f,0.169f),1,TreeType.FULL);
			
			// Group 2 starts here. Locations now include 2 alongside 1 and 7.
			_careerRaces[9] = new Race(10,2,2,"Heads Up Race",350,RaceType.SINGLE,"Emanuel Espinoza  ",0.94f,0.8225f,.05f,400,null,1,true,"Mullet",new Color(0.824f,0,0),0,TreeType.FULL);
			_careerRaces[10] = new Race(11,2,1,"Heads Up Race",350,RaceType.SINGLE,"Dewitt Draeger  ",0.94f,0.825f,.05f,385,null,1,true,"Thoroughbred",new Color(1,1,0),2,TreeType.PRO);
			_careerRaces[11] = new Race(12,2,2,"Heads Up Race",350,RaceType.SINGLE,"Alec Ahmad  ",0.94f,0.8275f,.05f,395,null,1,true,"Backwoods",new Color(1f,0.643f,0),1,TreeType.PRO);
			_careerRaces[12] = new Race(13,2,7,"Hired Gun Race",450,RaceType.HIREDGUN,"Thora Troxler  ",0.96f,0.83f,.05f,395,null,1,true,"Fox",new Color(0,0.62f,0),3,TreeType.FULL);
			_careerRaces[13] = new Race(14,2,1,"Sponsorship Qualifier",450,RaceType.SPONSORSHIP,"Billie Bennette  ",0.96f,0.8325f,.05f,400,null,1,true,"Euro",new Color(0.094f,0.094f,0.094f),0,TreeType.FULL);
			_careerRaces[14] = new Race(15,2,2,"County Championship Round 1",350,RaceType.CHAMPIONSHIP,"Darron Dickey  ",0.96f,0.835f,.05f,400,null,1,true,"Turbo80s",new Color(0.169f,0.325f,0.169f),1,TreeType.FULL);
			_careerRaces[15] = new Race(16,2,2,"County Championship Semi-Finals",450,RaceType.CHAMPIONSHIP,"Tomas Titus  ",0.98f,0.8375f,.05f,405,null,1,true,"Mullet",new Color(0.824f,0,0),2,TreeType.FULL);
			_careerRaces[16] = new Race(17,2,2,"County Championship Finals",850,RaceType.CHAMPIONSHIP,"Lane Leng  ",0.98f,0.98f,.05f,410,null,1,true,"WorkingMan",new Color(0.804f,0f,0.816f),1,TreeType.FULL);
			
			// Group 3 starts here, ending with the five-round state championship at location 3.
			_careerRaces[17] = new Race(18,3,3,"Heads Up Race",450,RaceType.SINGLE,"Dusty Dafoe  ",0.94f,0.8425f,.05f,419,null,1,true,"Fox",new Color(0.804f,0f,0.816f),2,TreeType.FULL);
			_careerRaces[18] = new Race(19,3,1,"Heads Up Race",450,RaceType.SINGLE,"Mose Mara  ",0.94f,0.845f,.05f,427,null,1,true,"Thoroughbred",new Color(0.804f,0f,0.816f),1,TreeType.PRO);
			_careerRaces[19] = new Race(20,3,2,"Heads Up Race",450,RaceType.SINGLE,"Darrell Demoura  ",0.95f,0.8475f,.05f,436,null,1,true,"Bite",new Color(0.804f,0f,0.816f),3,TreeType.FULL);
			_careerRaces[20] = new Race(21,3,8,"Heads Up Race",450,RaceType.SINGLE,"Garret Gualtieri  ",0.95f,0.85f,.05f,445,null,1,true,"Euro",new Color(0.624f,0.624f,0.624f),1,TreeType.FULL);
			_careerRaces[21] = new Race(22,3,7,"Hired Gun Race",450,RaceType.HIREDGUN,"Desmond Dash  ",0.95f,0.8525f,.05f,454,null,1,true,"Pacific",new Color(0.824f,0,0),1,TreeType.PRO);
			_careerRaces[22] = new Race(23,3,2,"Hired Gun Race",450,RaceType.HIREDGUN,"Cordell Corwin  ",0.95f,0.855f,.05f,463,null,1,true,"GreyHair",new Color(0.824f,0,0),3,TreeType.FULL);
			_careerRaces[23] = new Race(24,3,1,"Sponsorship Qualifier",500,RaceType.SPONSORSHIP,"Horace Hurrell  ",0.97f,0.8575f,.05f,472,null,1,true,"Mullet",new Color(0.294f,0.294f,0.294f),1,TreeType.FULL);
			_careerRaces[24] = new Race(25,3,3,"Sponsorship Qualifier",500,RaceType.SPONSORSHIP,"Brandon Bachelor  ",0.97f,0.86f,.05f,481,null,1,true,"WorkingMan",new Color(0.094f,0.094f,0.094f),1,TreeType.PRO);
			_careerRaces[25] = new Race(26,3,3,"State Championship Round 1",450,RaceType.CHAMPIONSHIP,"Jonathan Jackman  ",0.96f,0.8625f,.05f,491,null,1,true,"Turbo80s",new Color(0.384f,0,0),1,TreeType.FULL);
			_careerRaces[26] = new Race(27,3,3,"State Championship Round 2",500,RaceType.CHAMPIONSHIP,"Norah Quillen",0.97f,0.865f,.05f,501,null,1,true,"Thoroughbred",new Color(0.384f,0,0),2,TreeType.FULL);
			_careerRaces[27] = new Race(28,3,3,"State Championship Round 3",600,RaceType.CHAMPIONSHIP,"Hai Hamlet  ",0.98f,0.8675f,.05f,511,null,1,true,"Pacific",new Color(0.094f,0.094f,0.094f),1,TreeType.FULL);
			_careerRaces[28] = new Race(29,3,3,"State Championship Semi-Finals",700,RaceType.CHAMPIONSHIP,"Yolanda Yocom  ",0.99f,0.87f,.05f,521,null,1,true,"Mullet",new Color(0.624f,0.624f,0.624f),1,TreeType.FULL);
			// This finals entry has an unlock count of 5; apart from the regional finals with 6,
			// every catalog entry passes 1.
			_careerRaces[29] = new Race(30,3,3,"State Championship Finals",1000,RaceType.CHAMPIONSHIP,"Donovan Dones  ",1f,0.8725f,.05f,531,null,5,true,"Fox",new Color(0.294f,0.294f,0.294f),3,TreeType.FULL);
			
			// Group 4 starts here and contains the two sponsorship qualifiers with ids 39 and 40
			// that the constructor rewards.
			_careerRaces[30] = new Race(31,4,4,"Heads Up Race",500,RaceType.SINGLE,"Felipe Fernandez  ",0.96f,0.875f,.05f,542,null,1,true,"Thoroughbred",new Color(0.384f,0,0),2,TreeType.PRO);
			_careerRaces[31] = new Race(32,4,3,"Heads Up Race",500,RaceType.SINGLE,"German Goodrow  ",0.96f,0.8775f,.05f,553,null,1,true,"17",new Color(0,0.443f,0.822f),1,TreeType.PRO);
			_careerRaces[32] = new Race(33,4,2,"Heads Up Race",500,RaceType.SINGLE,"Cristopher Carr  ",0.98f,0.88f,.05f,564,null,1,true,"Backwoods",new Color(0,0.443f,0.822f),1,TreeType.FULL);
			_careerRaces[33] = new Race(34,4,1,"Heads Up Race",500,RaceType.SINGLE,"Leigh Lillard  ",0.99f,0.8825f,.05f,575,null,1,true,"Turbo80s",new Color(0.976f,0.973f,0.733f),3,TreeType.FULL);
			_careerRaces[34] = new Race(35,4,8,"Heads Up Race",500,RaceType.SINGLE,"Barney Brinson  ",1f,0.885f,.05f,587,null,1,true,"Bite",new Color(0.294f,0.294f,0.294f),2,TreeType.PRO);
			_careerRaces[35] = new Race(36,4,7,"Hired Gun Race",600,RaceType.HIREDGUN,"Carlos Crossan  ",0.96f,0.8875f,.05f,599,null,1,true,"GreyHair",new Color(0.624f,0.624f,0.624f),3,TreeType.PRO);
			_careerRaces[36] = new Race(37,4,7,"Hired Gun Race",600,RaceType.HIREDGUN,"Gregorio Gathings  ",0.97f,0.89f,.05f,611,null,1,true,"Thoroughbred",new Color(0.824f,0,0),3,TreeType.FULL);
			_careerRaces[37] = new Race(38,4,4,"Hired Gun Race",600,RaceType.HIREDGUN,"Prince Poage  ",0.98f,0.8925f,.05f,623,null,1,true,"GreyHair",new Color(0.824f,0,0),1,TreeType.FULL);
			_careerRaces[38] = new Race(39,4,1,"Sponsorship Qualifier",800,RaceType.SPONSORSHIP,"Curtis Varga",0.98f,0.895f,.05f,635,null,1,true,"16",new Color(0,0.443f,0.822f),1,TreeType.PRO);
			_careerRaces[39] = new Race(40,4,4,"Sponsorship Qualifier",800,RaceType.SPONSORSHIP,"Whitney Widrick  ",0.98f,0.8975f,.05f,648,null,1,true,"WorkingMan",new Color(0.384f,0,0),3,TreeType.PRO);
			_careerRaces[40] = new Race(41,4,4,"Regional Championship Round 1",500,RaceType.CHAMPIONSHIP,"Junior Journey  ",0.98f,0.9f,.05f,661,null,1,true,"Turbo80s",new Color(0.169f,0.325f,0.169f),2,TreeType.FULL);
			_careerRaces[41] = new Race(42,4,4,"Regional Championship Round 2",600,RaceType.CHAMPIONSHIP,"Sidney Stake  ",0.99f,0.9025f,.05f,674,null,1,true,"Backwoods",new Color(0,0.443f,0.822f),1,TreeType.FULL);
			_careerRaces[42] = new Race(43,4,4,"Regional Championship Round 3",700,RaceType.CHAMPIONSHIP,"Sergio Sklar  ",0.99f,0.905f,.05f,687,null,1,true,"Mullet",new Color(0.804f,0,0.816f),1,TreeType.FULL);
			_careerRaces[43] = new Race(44,4,4,"Regional Championship Round 4",900,RaceType.CHAMPIONSHIP,"Manual Mccue  ",1f,0.9075f,.05f,701,null,1,true,"Backwoods",new Color(0.624f,0.624f,0.624f),3,TreeType.FULL);
			_careerRaces[44] = new Race(45,4,4,"Regional Championship Semi-Finals",1100,RaceType.CHAMPIONSHIP,"Jc Jaquez  ",1f,0.91f,.05f,715,null,1,true,"Thoroughbred",new Color(1f,1f,0),2,TreeType.FULL);
			_careerRaces[45] = new Race(46,4,4,"Regional Championship Finals",1500,RaceType.CHAMPIONSHIP,"Gordon Godinez  ",1f,0.9125f,.05f,729,null,6,true,"14",new Color(0.094f,0.094f,0.094f),1,TreeType.FULL);
			
			// Group 5 starts here. Its three sponsorship qualifiers, ids 57 to 59, are the last
			// sponsored races.
			_careerRaces[46] = new Race(47,5,5,"Heads Up Race",600,RaceType.SINGLE,"Rollin Meeks",0.97f,0.915f,.05f,744,null,1,true,"Brandon",new Color(0.294f,0.294f,0.294f),2,TreeType.FULL);
			_careerRaces[47] = new Race(48,5,3,"Heads Up Race",600,RaceType.SINGLE,"Jeffrey Jeffreys  ",0.975f,0.9175f,.05f,759,null,1,true,"Bite",new Color(0.094f,0.094f,0.094f),3,TreeType.PRO);
			_careerRaces[48] = new Race(49,5,2,"Heads Up Race",600,RaceType.SINGLE,"Russ Rames  ",0.98f,0.92f,.05f,774,null,1,true,"WorkingMan",new Color(0.169f,0.325f,0.169f),2,TreeType.PRO);
			_careerRaces[49] = new Race(50,5,1,"Heads Up Race",600,RaceType.SINGLE,"Lacy Le  ",0.985f,0.9225f,.05f,789,null,1,true,"Mullet",new Color(0.169f,0.325f,0.169f),1,TreeType.PRO);
			_careerRaces[50] = new Race(51,5,4,"Heads Up Race",600,RaceType.SINGLE,"Andre Abbe  ",0.99f,0.925f,.05f,805,null,1,true,"Turbo80s",new Color(0.094f,0.094f,0.094f),2,TreeType.PRO);
			_careerRaces[51] = new Race(52,5,5,"Heads Up Race",600,RaceType.SINGLE,"Carrol Coale  ",1f,0.9275f,.05f,821,null,1,true,"GreyHair",new Color(0.624f,0.624f,0.624f),2,TreeType.FULL);
			_careerRaces[52] = new Race(53,5,7,"Hired Gun Race",700,RaceType.HIREDGUN,"Josiah Jenny  ",0.97f,0.93f,.05f,837,null,1,true,"Fox",new Color(1f,0.643f,0),3,TreeType.FULL);
			_careerRaces[53] = new Race(54,5,2,"Hired Gun Race",700,RaceType.HIREDGUN,"Andre Algarin  ",0.97f,0.9325f,.05f,854,null,1,true,"Euro",new Color(1f,0.643f,0),1,TreeType.PRO);
			_careerRaces[54] = new Race(55,5,5,"Hired Gun Race",700,RaceType.HIREDGUN,"Irving Ishee  ",1f,0.935f,.05f,871,null,1,true,"Bite",new Color(0.294f,0.294f,0.294f),3,TreeType.PRO);
			_careerRaces[55] = new Race(56,5,8,"Hired Gun Race",700,RaceType.HIREDGUN,"Alberto Alameda  ",0.97f,0.9375f,.05f,888,null,1,true,"Mullet",new Color(1,1,0),3,TreeType.FULL);
			_careerRaces[56] = new Race(57,5,5,"Sponsorship Qualifier",800,RaceType.SPONSORSHIP,"Louis Lockard  ",0.97f,0.94f,.05f,906,null,1,true,"17",new Color(0.624f,0.624f,0.624f),2,TreeType.FULL);
			_careerRaces[57] = new Race(58,5,5,"Sponsorship Qualifier",800,RaceType.SPONSORSHIP,"Marco Marten  ",0.98f,0.9425f,.05f,924,null,1,true,"Turbo80s",new Color(1,0.643f,0),1,TreeType.PRO);
			_careerRaces[58] = new Race(59,5,5,"Sponsorship Qualifier",800,RaceType.SPONSORSHIP,"Leandro Langhorne  ",1f,0.945f,.05f,942,null,1,true,"GreyHair",new Color(0.384f,0,0),2,TreeType.PRO);
			_careerRaces[59] = new Race(60,5,5,"National Championship Round 1",500,RaceType.CHAMPIONSHIP,"Santo Schulte  ",0.97f,0.9475f,.05f,961,null,1,true,"Bite",new Color(0,0.62f,0),2,TreeType.FULL);
			_careerRaces[60] = new Race(61,5,5,"National Championship Round 2",600,RaceType.CHAMPIONSHIP,"Tyson Teel  ",0.97f,0.98f,.05f,980,null,1,true,"Backwoods",new Color(0,0.62f,0),2,TreeType.FULL);
			_careerRaces[61] = new Race(62,5,5,"National Championship Round 3",700,RaceType.CHAMPIONSHIP,"Federico Fryar  ",0.99f,0.9525f,.05f,1000,null,1,true,"Thoroughbred",new Color(0,0.62f,0),1,TreeType.FULL);
			_careerRaces[62] = new Race(63,5,5,"National Championship Round 4",850,RaceType.CHAMPIONSHIP,"Adan Angel  ",0.99f,0.955f,.05f,1020,null,1,true,"Turbo80s",new Color(0.094f,0.094f,0.094f),1,TreeType.FULL);
			_careerRaces[63] = new Race(64,5,5,"National Championship Round 5",1000,RaceType.CHAMPIONSHIP,"Jasper Jager  ",0.995f,0.9575f,.05f,1040,null,1,true,"WorkingMan",new Color(0.976f,0.973f,0.733f),3,TreeType.FULL);
			_careerRaces[64] = new Race(65,5,5,"National Championship Round 6",1500,RaceType.CHAMPIONSHIP,"Nannie Neer  ",0.995f,0.96f,.05f,1061,null,1,true,"Mullet",new Color(0,0.62f,0),1,TreeType.FULL);
			_careerRaces[65] = new Race(66,5,5,"National Championship Round 7",2000,RaceType.CHAMPIONSHIP,"Jame Jess  ",0.995f,0.9625f,.05f,1082,null,1,true,"18",new Color(0.804f,0,0.816f),3,TreeType.FULL);
			_careerRaces[66] = new Race(67,5,5,"National Championship Semi-Finals",2500,RaceType.CHAMPIONSHIP,"Nathan Nolin  ",1f,0.965f,.05f,1104,null,1,true,"Thoroughbred",new Color(0.169f,0.325f,0.169f),3,TreeType.FULL);
			_careerRaces[67] = new Race(68,5,5,"National Championship Finals",3000,RaceType.CHAMPIONSHIP,"Kendall Kleiner  ",1f,0.9675f,.05f,1126,null,1,true,"Backwoods",new Color(0.804f,0,0.816f),3,TreeType.FULL);
			
			// Group 6 starts here. Minimum opponent power reaches 1600 in the championship rounds
			// and stays at that value through the finals.
			_careerRaces[68] = new Race(69,6,6,"Heads Up Race",800,RaceType.SINGLE,"Wilburn Whitely  ",0.975f,0.97f,.05f,1149,null,1,true,"Bite",new Color(0.976f,0.973f,0.733f),3,TreeType.PRO);
			_careerRaces[69] = new Race(70,6,1,"Heads Up Race",800,RaceType.SINGLE,"Hipolito Havens  ",0.975f,0.9725f,.05f,1172,null,1,true,"Mullet",new Color(0,0.62f,0),3,TreeType.PRO);
			_careerRaces[70] = new Race(71,6,3,"Heads Up Race",800,RaceType.SINGLE,"Hunter Holzer  ",0.975f,0.975f,.05f,1195,null,1,true,"Thoroughbred",new Color(0.624f,0.624f,0.624f),1,TreeType.FULL);
			_careerRaces[71] = new Race(72,6,4,"Heads Up Race",800,RaceType.SINGLE,"Judson Jackson  ",0.965f,0.9775f,.05f,1219,null,1,true,"GreyHair",new Color(0.169f,0.325f,0.169f),1,TreeType.PRO);
			_careerRaces[72] = new Race(73,6,2,"Heads Up Race",800,RaceType.SINGLE,"Julio Jennings  ",0.985f,0.98f,.05f,1243,null,1,true,"Fox",new Color(0.804f,0,0.816f),1,TreeType.PRO);
			_careerRaces[73] = new Race(74,6,8,"Heads Up Race",800,RaceType.SINGLE,"Sam Shearin  ",0.995f,0.9825f,.05f,1268,null,1,true,"Super",new Color(0.094f,0.094f,0.094f),2,TreeType.FULL);
			_careerRaces[74] = new Race(75,6,6,"Heads Up Race",800,RaceType.SINGLE,"Jamey Jeanbap  ",0.995f,0.985f,.05f,1293,null,1,true,"Bite",new Color(0.169f,0.325f,0.169f),3,TreeType.FULL);
			_careerRaces[75] = new Race(76,6,7,"Heads Up Race",800,RaceType.SINGLE,"Saul Short  ",0.995f,0.9875f,.05f,1319,null,1,true,"Turbo80s",new Color(0.824f,0,0),2,TreeType.FULL);
			_careerRaces[76] = new Race(77,6,6,"Hired Gun Race",1000,RaceType.HIREDGUN,"Jonathon Jumper  ",0.96f,0.99f,.05f,1345,null,1,true,"Thoroughbred",new Color(0.169f,0.325f,0.169f),3,TreeType.PRO);
			_careerRaces[77] = new Race(78,6,7,"Hired Gun Race",1000,RaceType.HIREDGUN,"Herschel Hilgen  ",0.96f,0.9925f,.05f,1372,null,1,true,"Super",new Color(0.976f,0.973f,0.733f),3,TreeType.FULL);
			_careerRaces[78] = new Race(79,6,8,"Hired Gun Race",1000,RaceType.HIREDGUN,"Francis Fuentes  ",0.92f,0.995f,.05f,1399,null,1,true,"Bite",new Color(0,0.62f,0),3,TreeType.PRO);
			_careerRaces[79] = new Race(80,6,1,"Hired Gun Race",1000,RaceType.HIREDGUN,"Ian Inglis  ",0.97f,0.9975f,.05f,1427,null,1,true,"Backwoods",new Color(1,0.643f,0),1,TreeType.FULL);
			_careerRaces[80] = new Race(81,6,1,"Hired Gun Race",1250,RaceType.HIREDGUN,"Dominick Dube  ",0.95f,1f,.05f,1456,null,1,true,"GreyHair",new Color(0,0.62f,0),3,TreeType.PRO);
			_careerRaces[81] = new Race(82,6,6,"Hired Gun Race",1500,RaceType.HIREDGUN,"Bernard Bolen  ",0.98f,1.0025f,.05f,1485,null,1,true,"Pacific",new Color(0.624f,0.624f,0.624f),1,TreeType.PRO);
			_careerRaces[82] = new Race(83,6,6,"World Championship Round 1",800,RaceType.CHAMPIONSHIP,"Trenton Treadaway  ",1f,1.005f,.05f,1515,null,1,true,"Mullet",new Color(1,1,0),1,TreeType.PRO);
			_careerRaces[83] = new Race(84,6,6,"World Championship Round 2",950,RaceType.CHAMPIONSHIP,"Hal Dempsey",1f,1.0075f,.05f,1545,null,1,true,"Thoroughbred",new Color(0.824f,0,0),2,TreeType.PRO);
			_careerRaces[84] = new Race(85,6,6,"World Championship Round 3",1100,RaceType.CHAMPIONSHIP,"Tod Tippett  ",1f,1.01f,.05f,1576,null,1,true,"Super",new Color(0.384f,0,0),2,TreeType.PRO);
			_careerRaces[85] = new Race(86,6,6,"World Championship Round 4",1300,RaceType.CHAMPIONSHIP,"Stefan Savell  ",1f,1.0125f,.05f,1600,null,1,true,"Bite",new Color(0.824f,0,0),1,TreeType.PRO);
			_careerRaces[86] = new Race(87,6,6,"World Championship Round 5",1500,RaceType.CHAMPIONSHIP,"Marshall Mejias  ",1f,1.015f,.05f,1600,null,1,true,"WorkingMan",new Color(0.294f,0.294f,0.294f),3,TreeType.PRO);
			_careerRaces[87] = new Race(88,6,6,"World Championship Round 6",1800,RaceType.CHAMPIONSHIP,"Chadwick Corney  ",1f,1.0175f,.05f,1600,null,1,true,"Turbo80s",new Color(0.804f,0f,0.816f),1,TreeType.PRO);
			_careerRaces[88] = new Race(89,6,6,"World Championship Round 7",2100,RaceType.CHAMPIONSHIP,"Duncan Devino  ",1f,1.02f,.05f,1600,null,1,true,"Backwoods",new Color(0f,0.443f,0.822f),1,TreeType.PRO);
			_careerRaces[89] = new Race(90,6,6,"World Championship Round 8",2500,RaceType.CHAMPIONSHIP,"Shane Shambaugh  ",1f,1.0225f,.05f,1600,null,1,true,"Bite",new Color(1,0.643f,0),1,TreeType.PRO);
			_careerRaces[90] = new Race(91,6,6,"World Championship Semi-Finals",5000,RaceType.CHAMPIONSHIP,"Isreal Iglesias  ",1f,1.025f,.05f,1600,null,1,true,"GreyHair",new Color(0f,0.443f,0.822f),2,TreeType.PRO);
			_careerRaces[91] = new Race(92,6,6,"World Championship Finals",10000,RaceType.CHAMPIONSHIP,"Jeromy Jenning  ",1f,1.0275f,.05f,1600,null,1,true,"14",new Color(1,0.643f,0),1,TreeType.PRO);

			//CHALLENGE TOURNEY
			_careerRaces[92] = new Race(93,7,6,"Heads Up Race",1200,RaceType.SINGLE,"Vince Harlan",1f,0.97f,.05f,1600,null,1,true,"16",new Color(0.976f,0.973f,0.733f),3,TreeType.PRO);
			// Group 7 continues with locations spread across the map. Each heads-up race sets its
			// own payout and power instead of following the steady rise of the earlier groups.
			_careerRaces[93] = new Race(94,7,1,"Heads Up Race",1000,RaceType.SINGLE,"Benny Calder",1f,0.9725f,.05f,1550,null,1,true,"Mullet",new Color(0,0.62f,0),3,TreeType.PRO);
			_careerRaces[94] = new Race(95,7,3,"Heads Up Race",950,RaceType.SINGLE,"Gil Ransome",1f,0.975f,.05f,1200,null,1,true,"Thoroughbred",new Color(0.624f,0.624f,0.624f),1,TreeType.FULL);
			_careerRaces[95] = new Race(96,7,4,"Heads Up Race",1150,RaceType.SINGLE,"Skip Morrow",1f,0.9775f,.05f,1600,null,1,true,"GreyHair",new Color(0.169f,0.325f,0.169f),1,TreeType.PRO);
			_careerRaces[96] = new Race(97,7,2,"Heads Up Race",1350,RaceType.SINGLE,"Lyle Bancroft",1f,0.98f,.05f,1600,null,1,true,"17",new Color(0.804f,0f,0.816f),1,TreeType.PRO);
			_careerRaces[97] = new Race(98,7,8,"Heads Up Race",1000,RaceType.SINGLE,"Dale Korvin",1f,0.9825f,.05f,1450,null,1,true,"Super",new Color(0.094f,0.094f,0.094f),2,TreeType.FULL);
			_careerRaces[98] = new Race(99,7,6,"Heads Up Race",1200,RaceType.SINGLE,"Roy Thackery",1f,0.985f,.05f,1700,null,1,true,"Bite",new Color(0.169f,0.325f,0.169f),3,TreeType.FULL);
			_careerRaces[99] = new Race(100,7,7,"Heads Up Race",1200,RaceType.SINGLE,"Nico Farrow",1f,0.9875f,.05f,1600,null,1,true,"Turbo80s",new Color(0.824f,0,0),2,TreeType.FULL);
			// Hired-gun ids 101 to 106 in this group each have a matching case in
			// `HiredGunVehicle`.
			_careerRaces[100] = new Race(101,7,6,"Hired Gun Race",1350,RaceType.HIREDGUN,"Cliff Abernathy",1f,0.99f,.05f,1600,null,1,true,"Fox",new Color(0.169f,0.325f,0.169f),3,TreeType.PRO);
			_careerRaces[101] = new Race(102,7,7,"Hired Gun Race",1000,RaceType.HIREDGUN,"Earl Winslow",1f,0.9925f,.05f,1600,null,1,true,"Super",new Color(0.976f,0.973f,0.733f),3,TreeType.FULL);
			_careerRaces[102] = new Race(103,7,8,"Hired Gun Race",1000,RaceType.HIREDGUN,"Grady Fenwick",1f,0.995f,.05f,1600,null,1,true,"14",new Color(0,0.62f,0),3,TreeType.PRO);
			_careerRaces[103] = new Race(104,7,1,"Hired Gun Race",1350,RaceType.HIREDGUN,"Boyd Kessler",1f,0.9975f,.05f,1500,null,1,true,"Backwoods",new Color(1,0.643f,0),1,TreeType.FULL);
			_careerRaces[104] = new Race(105,7,1,"Hired Gun Race",1250,RaceType.HIREDGUN,"Merle Tolliver",1f,1f,.05f,1600,null,1,true,"Pacific",new Color(0,0.62f,0),3,TreeType.PRO);
			_careerRaces[105] = new Race(106,7,6,"Hired Gun Race",1500,RaceType.HIREDGUN,"'Big Rig' Halvorsen",1f,1.0025f,.05f,1600,null,1,true,"Mullet",new Color(0.624f,0.624f,0.624f),1,TreeType.PRO);
			// The final eight rounds, semi-finals and finals of group 7 all run at location 6.
			// Minimum opponent power climbs from 1600 to 2200 across them.
			_careerRaces[106] = new Race(107,7,6,"Bragging Rights Round 1",1200,RaceType.CHAMPIONSHIP,"Ray Dunmore",1f,1.005f,.05f,1600,null,1,true,"Mullet",new Color(1,1,0),1,TreeType.PRO);
			_careerRaces[107] = new Race(108,7,6,"Bragging Rights Round 2",1350,RaceType.CHAMPIONSHIP,"Clint Ashby",1f,1.0075f,.05f,1600,null,1,true,"15",new Color(0.824f,0,0),2,TreeType.PRO);
			_careerRaces[108] = new Race(109,7,6,"Bragging Rights Round 3",1400,RaceType.CHAMPIONSHIP,"Lonnie Pembrook",1f,1.01f,.05f,1600,null,1,true,"Super",new Color(0.384f,0,0),2,TreeType.PRO);
			_careerRaces[109] = new Race(110,7,6,"Bragging Rights Round 4",1500,RaceType.CHAMPIONSHIP,"Arlo Prescott",1f,1.0125f,.05f,1900,null,1,true,"Bite",new Color(0.824f,0,0),1,TreeType.PRO);
			_careerRaces[110] = new Race(111,7,6,"Bragging Rights Round 5",1600,RaceType.CHAMPIONSHIP,"J.T. Marsh",1f,1.015f,.05f,1900,null,1,true,"WorkingMan",new Color(0.294f,0.294f,0.294f),3,TreeType.PRO);
			_careerRaces[111] = new Race(112,7,6,"Bragging Rights Round 6",1800,RaceType.CHAMPIONSHIP,"Dottie Halloway",1f,1.0175f,.05f,1950,null,1,true,"Euro",new Color(0.804f,0f,0.816f),1,TreeType.PRO);
			_careerRaces[112] = new Race(113,7,6,"Bragging Rights Round 7",2100,RaceType.CHAMPIONSHIP,"Owen Calder",1f,1.02f,.05f,1950,null,1,true,"Backwoods",new Color(0f,0.443f,0.822f),1,TreeType.PRO);
			_careerRaces[113] = new Race(114,7,6,"Bragging Rights Round 8",2500,RaceType.CHAMPIONSHIP,"Flora Halloway",1f,1.0225f,.05f,2000,null,1,true,"Pacific",new Color(1,0.643f,0),1,TreeType.PRO);
			_careerRaces[114] = new Race(115,7,6,"Bragging Rights Semi-Finals",5000,RaceType.CHAMPIONSHIP,"Ruth Calder",1f,1.025f,.05f,2100,null,1,true,"GreyHair",new Color(0f,0.443f,0.822f),2,TreeType.PRO);
			_careerRaces[115] = new Race(116,7,6,"Bragging Rights Finals",10000,RaceType.CHAMPIONSHIP,"Walt Calder",1f,1.0275f,.05f,2200,null,1,true,"Fox",new Color(1,0.643f,0),1,TreeType.PRO);
			
			// Later reads return this same array instance from the cache check at the top of the
			// getter.
			return _careerRaces;
		}
	}
}
