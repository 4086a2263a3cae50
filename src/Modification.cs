/*
 * Builds and serves a fixed catalogue of 103 vehicle modifications. Each entry is a plain record
 * of a name, a cost, four float stats, a category type, an optional group and subtype, an icon key
 * and a goldOnly flag. The static Modifications property fills the array lazily on its first read
 * and returns the same array on every later read, so all callers share one set of instances.
 * GetByName scans that shared array for an exact name match, and it also triggers the first fill
 * if nothing has read the catalogue yet. Each entry's id equals its index in the array, so code
 * holding an id can index Modifications directly.
 */
using UnityEngine;

/// <summary>
/// Data record for one catalogue entry. All fields are public and mutable, and the catalogue hands
/// out shared instances, so writing to a field here changes that entry for every caller.
/// </summary>
public class Modification
{
	/// <summary>
	/// Display name and the key GetByName matches on. The match is exact, so case and spacing must
	/// equal the literal used in the catalogue.
	/// </summary>
	public string name;
	/// <summary>
	/// Stats are stored exactly as passed in. In the catalogue, most performance parts carry power,
	/// the tires and the roll bar through Four-Link carry only grip, and the valvetrain and chassis
	/// weight entries carry weight. Every APPEARANCE entry, plus the wheelie bar and the adjustable
	/// entries, leaves all four at zero.
	/// </summary>
	public float power, grip, weight, strength;
	/// <summary>
	/// cost is the price as passed in. id comes from a running counter in the catalogue and always
	/// matches the entry's array index.
	/// </summary>
	public int cost, id;
	/// <summary>
	/// The short constructor leaves this false. In the catalogue, every APPEARANCE entry sets it
	/// true except Parachutes.
	/// </summary>
	public bool goldOnly;
	/// <summary>
	/// The short constructor forces NONE, but several entries also pass NONE explicitly, so a NONE
	/// group does not show which constructor built the entry.
	/// </summary>
	public ModificationGroup group;
	/// <summary>
	/// Second-level category. Only APPEARANCE entries in the catalogue set it to something other
	/// than NONE, such as WHEELS, BEAD_LOCKS or WHEEL_COLORS.
	/// </summary>
	public ModificationType subType;

	/// <summary>
	/// Top-level category. It is independent of group: the intakes are EXHAUST with group INTAKE,
	/// and the roll bar is TIRES with group CHASSIS, so filtering by type and filtering by group
	/// give different sets.
	/// </summary>
	public ModificationType type;
	/// <summary>
	/// Icon key stored as given. Several unrelated entries share one key, such as WeightReduction
	/// or WheelSet08, so it is not unique per entry.
	/// </summary>
	public string icon;

	/// <summary>
	/// Short form for ungrouped entries. It sets group and subType to NONE and leaves goldOnly at
	/// its default of false.
	/// </summary>
	public Modification(int id, string name, int cost, float power, float grip, float weight, float strength, ModificationType type, string icon)
	{
		this.id = id;
		this.name = name;
		this.power = power;
		this.grip = grip;
		this.weight = weight;
		this.type = type;
		this.icon = icon;
		this.cost = cost;
		this.strength = strength;
		group = ModificationGroup.NONE;
		subType = ModificationType.NONE;
	}

	/// <summary>
	/// Full form used by grouped and appearance entries. subType defaults to NONE and goldOnly to
	/// false when omitted, so a grouped performance part such as a blower needs only the group
	/// argument.
	/// </summary>
	public Modification(int id, string name, int cost, float power, float grip, float weight, float strength, ModificationType type, string icon, ModificationGroup group, ModificationType subType = ModificationType.NONE, bool goldOnly = false)
	{
		this.id = id;
		this.name = name;
		this.power = power;
		this.grip = grip;
		this.weight = weight;
		this.type = type;
		this.icon = icon;
		this.cost = cost;
		this.strength = strength;
		this.subType = subType;
		this.goldOnly = goldOnly;
		this.group = group;
	}

	/// <summary>
	/// Backing cache for Modifications. null means the catalogue has not been built yet; once set,
	/// nothing in this class resets it.
	/// </summary>
	static Modification[] modifications = null;

	/// <summary>
	/// Returns the first entry whose name equals the argument under ordinal, case-sensitive
	/// comparison, or null when none matches. It scans up to 103 entries per call and builds the
	/// catalogue first if needed. For example, "Full Slicks" returns the entry with id 45, while
	/// "full slicks" returns null. A null argument also gives null, because every catalogue name is
	/// a non-null literal.
	/// </summary>
	public static Modification GetByName(string name)
	{
		foreach (Modification m in Modifications)
		{
			if (m.name == name)
			{
				return m;
			}
		}

		return null;
	}

	/// <summary>
	/// Lazily built catalogue. The first read allocates and fills the array; every later read
	/// returns that same array reference. Any code that relies on id equalling index must not
	/// replace or reorder its elements.
	/// </summary>
	public static Modification[] Modifications
	{
		get
		{
			// Cache hit. Skipping the rebuild keeps the entry instances the same objects across
			// reads.
			if (modifications != null)
			{
				return modifications;
			}

			// Running counter that supplies both the array slot and the id. In modifications[id] =
			// new Modification(id++, ...) the index is evaluated before the constructor arguments.
			// So the first entry lands in slot 0 with id 0, and the counter then moves to 1.
			int id = 0;

			// This length must equal the number of assignments below. There are exactly 103,
			// leaving the counter at 103. One extra entry without raising the size throws
			// IndexOutOfRangeException. One fewer leaves a null slot, and GetByName would then
			// fail when it reads that slot's name.
			modifications = new Modification[103];

			//block id 0 
			modifications[id] = new Modification(id++, "Stroked Stock Block", 1500, 5, 0, 0, 5, ModificationType.ENGINE, "BlockRed", ModificationGroup.BLOCK);
			modifications[id] = new Modification(id++, "Aluminum Small Block", 3000, 8, 0, 0, 10, ModificationType.ENGINE, "BlockBlue", ModificationGroup.BLOCK);
			modifications[id] = new Modification(id++, "Billet Big Block", 6000, 10, 0, 0, 20, ModificationType.ENGINE, "BlockLightGrey", ModificationGroup.BLOCK);
			modifications[id] = new Modification(id++, "Race Big Block", 8000, 15, 0, 0, 40, ModificationType.ENGINE, "BlockBlack", ModificationGroup.BLOCK);
			// The intakes are typed EXHAUST but grouped INTAKE, like the headers at ids 18 to 21
			// are typed EXHAUST and grouped HEADERS.
			modifications[id] = new Modification(id++, "Ported Intake", 500, 2, 0, 0, 0, ModificationType.EXHAUST, "IntakeDualPlane", ModificationGroup.INTAKE);
			modifications[id] = new Modification(id++, "Performance Intake", 1000, 5, 0, 0, 0, ModificationType.EXHAUST, "IntakeDualPlane", ModificationGroup.INTAKE);
			modifications[id] = new Modification(id++, "High Rise Intake", 2000, 8, 0, 0, 0, ModificationType.EXHAUST, "IntakeMidRise", ModificationGroup.INTAKE);
			modifications[id] = new Modification(id++, "Race Tuned Intake", 3000, 10, 0, 0, 0, ModificationType.EXHAUST, "IntakeHighRise", ModificationGroup.INTAKE);
			// Entries within one group form a ladder of rising cost and stats. For example, the
			// heads go from cost 1200 and power 10 up to cost 8000 and power 30.
			modifications[id] = new Modification(id++, "Street Ported Heads", 1200, 10, 0, 0, 5, ModificationType.ENGINE, "CylinderHeadOrange", ModificationGroup.HEAD);
			modifications[id] = new Modification(id++, "Race Ported Heads", 3000, 15, 0, 0, 10, ModificationType.ENGINE, "CylinderHeadBlue", ModificationGroup.HEAD);
			modifications[id] = new Modification(id++, "Billet Heads", 6000, 20, 0, 0, 15, ModificationType.ENGINE, "CylinderHeadRed", ModificationGroup.HEAD);
			modifications[id] = new Modification(id++, "Custom Race Heads", 8000, 30, 0, 0, 20, ModificationType.ENGINE, "CylinderHeadSilver", ModificationGroup.HEAD);
			// The valvetrain tiers are the only ENGINE entries with non-zero weight, at 2, 4 and
			// 6.
			modifications[id] = new Modification(id++, "Tuned Valvetrain", 1000, 5, 0, 2, 5, ModificationType.ENGINE, "ValveTrainGreen", ModificationGroup.VALVETRAIN);
			modifications[id] = new Modification(id++, "Lightweight Valvetrain", 1500, 8, 0, 4, 10, ModificationType.ENGINE, "ValveTrainBlue", ModificationGroup.VALVETRAIN);
			modifications[id] = new Modification(id++, "Race Valvetrain", 2000, 10, 0, 6, 15, ModificationType.ENGINE, "ValveTrainCopper", ModificationGroup.VALVETRAIN);
			modifications[id] = new Modification(id++, "Street Grind Cam", 1000, 8, 0, 0, 0, ModificationType.ENGINE, "Cam", ModificationGroup.CAM);
			modifications[id] = new Modification(id++, "Race Grind Cam", 1500, 12, 0, 0, 0, ModificationType.ENGINE, "Cam", ModificationGroup.CAM);
			modifications[id] = new Modification(id++, "Custom Grind Cam", 2000, 15, 0, 0, 0, ModificationType.ENGINE, "Cam", ModificationGroup.CAM);
			modifications[id] = new Modification(id++, "Shorty Headers", 600, 8, 0, 0, 0, ModificationType.EXHAUST, "ShortyHeaders", ModificationGroup.HEADERS);
			modifications[id] = new Modification(id++, "Equal Length Headers", 950, 10, 0, 0, 0, ModificationType.EXHAUST, "EqualLengthHeaders", ModificationGroup.HEADERS);
			modifications[id] = new Modification(id++, "Long Tube Headers", 1500, 12, 0, 0, 0, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS);
			modifications[id] = new Modification(id++, "Custom Tuned Headers", 2500, 15, 0, 0, 0, ModificationType.EXHAUST, "LongTubeHeaders", ModificationGroup.HEADERS);
			// These two exhaust entries use the short constructor, so their group is NONE.
			modifications[id] = new Modification(id++, "Dumps", 500, 2, 0, 0, 0, ModificationType.EXHAUST, "WeightReduction");
			modifications[id] = new Modification(id++, "Tuned mid-pipe", 1500, 10, 0, 0, 0, ModificationType.EXHAUST, "WeightReduction");
			
			// Blowers, nitrous and turbos (ids 24 to 35) all share group POWERADDER. They also
			// share identical cost and power steps: 3500/20, 5000/35, 7500/45 and 12000/50.
			modifications[id] = new Modification(id++, "Stage 1 Blower", 3500, 20, 0, 0, 0, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER);
			modifications[id] = new Modification(id++, "Stage 2 Blower", 5000, 35, 0, 0, 0, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER);
			modifications[id] = new Modification(id++, "Stage 3 Blower", 7500, 45, 0, 0, 0, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER);
			modifications[id] = new Modification(id++, "Stage 4 Blower", 12000, 50, 0, 0, 0, ModificationType.FORCEDINDUCTION, "Blower", ModificationGroup.POWERADDER);
			
			modifications[id] = new Modification(id++, "100 Shot Nitrous", 3500, 20, 0, 0, 0, ModificationType.FORCEDINDUCTION, "WeightReduction", ModificationGroup.POWERADDER);
			modifications[id] = new Modification(id++, "150 Shot Nitrous", 5000, 35, 0, 0, 0, ModificationType.FORCEDINDUCTION, "WeightReduction", ModificationGroup.POWERADDER);
			modifications[id] = new Modification(id++, "Two Stage Nitrous", 7500, 45, 0, 0, 0, ModificationType.FORCEDINDUCTION, "WeightReduction", ModificationGroup.POWERADDER);
			modifications[id] = new Modification(id++, "Three Stage Nitrous", 12000, 50, 0, 0, 0, ModificationType.FORCEDINDUCTION, "WeightReduction", ModificationGroup.POWERADDER);
			
			
			modifications[id] = new Modification(id++, "Stage 1 Turbo", 3500, 20, 0, 0, 0, ModificationType.FORCEDINDUCTION, "Turbo", ModificationGroup.POWERADDER);
			modifications[id] = new Modification(id++, "Stage 2 Turbo", 5000, 35, 0, 0, 0, ModificationType.FORCEDINDUCTION, "Turbo", ModificationGroup.POWERADDER);
			modifications[id] = new Modification(id++, "Stage 3 Turbo", 7500, 45, 0, 0, 0, ModificationType.FORCEDINDUCTION, "Turbo", ModificationGroup.POWERADDER);
			modifications[id] = new Modification(id++, "Stage 4 Turbo", 12000, 50, 0, 0, 0, ModificationType.FORCEDINDUCTION, "Turbo", ModificationGroup.POWERADDER);
			
			
			// Weight-only chassis entries, ids 36 to 41. They use the short constructor, so their
			// group is NONE.
			modifications[id] = new Modification(id++, "Lightweight Seats", 1000, 0, 0, 3, 0, ModificationType.CHASSIS, "WeightReduction");
			modifications[id] = new Modification(id++, "Lightweight Wheels", 1500, 0, 0, 5, 0, ModificationType.CHASSIS, "WeightReduction");
			modifications[id] = new Modification(id++, "Lightweight Battery", 350, 0, 0, 3, 0, ModificationType.CHASSIS, "WeightReduction");
			modifications[id] = new Modification(id++, "Driver diet", 300, 0, 0, 3, 0, ModificationType.CHASSIS, "WeightReduction");
			modifications[id] = new Modification(id++, "Lexan Windows", 1300, 0, 0, 5, 0, ModificationType.CHASSIS, "WeightReduction");
			modifications[id] = new Modification(id++, "Stripped Interior", 250, 0, 0, 5, 0, ModificationType.CHASSIS, "WeightReduction");
			
			// Tire tiers, ids 42 to 45. They carry grip only, rising from 20 to 50.
			modifications[id] = new Modification(id++, "Drag Radials", 1000, 0, 20, 0, 0, ModificationType.TIRES, "DragRadials", ModificationGroup.TIRES);
			modifications[id] = new Modification(id++, "ET Streets", 1500, 0, 30, 0, 0, ModificationType.TIRES, "ETStreets", ModificationGroup.TIRES);
			modifications[id] = new Modification(id++, "10.5 Slicks", 2000, 0, 40, 0, 0, ModificationType.TIRES, "Slicks", ModificationGroup.TIRES);
			modifications[id] = new Modification(id++, "Full Slicks", 5000, 0, 50, 0, 0, ModificationType.TIRES, "Slicks", ModificationGroup.TIRES);
			
			// The roll bar, cage and tube chassis are typed TIRES but grouped CHASSIS. Four-Link,
			// id 49, has the same type but no group.
			modifications[id] = new Modification(id++, "Roll bar", 800, 0, 5, 0, 0, ModificationType.TIRES, "WeightReduction", ModificationGroup.CHASSIS);
			modifications[id] = new Modification(id++, "Bolt-in cage", 1500, 0, 10, 0, 0, ModificationType.TIRES, "WeightReduction", ModificationGroup.CHASSIS);
			modifications[id] = new Modification(id++, "Tube chassis", 8000, 0, 40, 0, 0, ModificationType.TIRES, "WeightReduction", ModificationGroup.CHASSIS);
			modifications[id] = new Modification(id++, "Four-Link", 3000, 0, 20, 0, 0, ModificationType.TIRES, "WeightReduction");
			
			// Wheelie Bar (id 50) and the three adjustable DRIVELINE entries (ids 51 to 53) have
			// all four stats at zero.
			modifications[id] = new Modification(id++, "Wheelie Bar", 2000, 0, 0, 0, 0, ModificationType.TIRES, "WheelieBar");
			
			modifications[id] = new Modification(id++, "Adjustable Suspension", 1500, 0, 0, 0, 0, ModificationType.DRIVELINE, "CoilOver");
			modifications[id] = new Modification(id++, "Adjustable Computer", 2000, 0, 0, 0, 0, ModificationType.DRIVELINE, "ECU");
			modifications[id] = new Modification(id++, "Adjustable Transmission", 5000, 0, 0, 0, 0, ModificationType.DRIVELINE, "Transmission");

			// From here to the end, every entry is APPEARANCE with a non-NONE subType. The hood
			// and spoiler entries are ids 54 to 56.
			modifications[id] = new Modification(id++, "Cowl Hood", 3000, 0, 0, 0, 0, ModificationType.APPEARANCE, "HoodCowl", ModificationGroup.HOOD, ModificationType.BODY_ACCESSORIES, true);
			modifications[id] = new Modification(id++, "Pro Mod Scoop", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "HoodScoop", ModificationGroup.HOOD, ModificationType.BODY_ACCESSORIES, true);
			modifications[id] = new Modification(id++, "Drag Spoiler", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "SpoilerDrag", ModificationGroup.SPOILER, ModificationType.BODY_ACCESSORIES, true);

			// First wheel set, ids 57 to 62, each costing 4000. The second set, ids 80 to 86,
			// costs 8000 each.
			modifications[id] = new Modification(id++, "Wheel 1", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet02", ModificationGroup.WHEELS, ModificationType.WHEELS, true);
			modifications[id] = new Modification(id++, "Wheel 2", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet03", ModificationGroup.WHEELS, ModificationType.WHEELS, true);
			modifications[id] = new Modification(id++, "Wheel 3", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet04", ModificationGroup.WHEELS, ModificationType.WHEELS, true);
			modifications[id] = new Modification(id++, "Wheel 4", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet05", ModificationGroup.WHEELS, ModificationType.WHEELS, true);
			modifications[id] = new Modification(id++, "Wheel 5", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet06", ModificationGroup.WHEELS, ModificationType.WHEELS, true);
			modifications[id] = new Modification(id++, "Wheel 6", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet07", ModificationGroup.WHEELS, ModificationType.WHEELS, true);

			// Custom Paint passes group NONE explicitly with subType BODY_STYLE, while Matte Paint
			// and Chrome Paint share group PAINT_GLOSS.
			modifications[id] = new Modification(id++, "Custom Paint", 10000, 0, 0, 0, 0, ModificationType.APPEARANCE, "PaintShop", ModificationGroup.NONE, ModificationType.BODY_STYLE, true);
			modifications[id] = new Modification(id++, "Matte Paint", 10000, 0, 0, 0, 0, ModificationType.APPEARANCE, "PaintShop", ModificationGroup.PAINT_GLOSS, ModificationType.BODY_STYLE, true);
			// Black Wheels is grouped WHEEL_COLORS_FRONT, together with the front colour entries
			// at ids 87 to 94, not with the rear ones.
			modifications[id] = new Modification(id++, "Black Wheels", 10000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet02Black", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Zoomies", 10000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet02Black", ModificationGroup.EXHAUST_APPEARANCE, ModificationType.BODY_ACCESSORIES, true);
			modifications[id] = new Modification(id++, "Side Exit", 10000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet02Black", ModificationGroup.EXHAUST_APPEARANCE, ModificationType.BODY_ACCESSORIES, true);
			// Parachutes is the only APPEARANCE entry with goldOnly false.
			modifications[id] = new Modification(id++, "Parachutes", 10000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WeightReduction",ModificationGroup.NONE ,ModificationType.BODY_ACCESSORIES,false);
			modifications[id] = new Modification(id++, "Double Purge Kit", 10000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WeightReduction",ModificationGroup.NONE ,ModificationType.BODY_ACCESSORIES,true);
			modifications[id] = new Modification(id++, "Chrome Paint", 10000, 0, 0, 0, 0, ModificationType.APPEARANCE, "PaintShop",ModificationGroup.PAINT_GLOSS ,ModificationType.BODY_STYLE,true);
			modifications[id] = new Modification(id++, "Single Wheelie Bar", 10000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelieBarSingle",ModificationGroup.NONE ,ModificationType.BODY_ACCESSORIES,true);
			// The beadlock colours, ids 72 to 79, all reuse the icon BeadLockWhite, so the icon
			// alone cannot tell them apart.
			modifications[id] = new Modification(id++, "White Beadlocks", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "BeadLockWhite",ModificationGroup.BEAD_LOCKS ,ModificationType.BEAD_LOCKS,true);
			modifications[id] = new Modification(id++, "Black Beadlocks", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "BeadLockWhite",ModificationGroup.BEAD_LOCKS ,ModificationType.BEAD_LOCKS,true);
			modifications[id] = new Modification(id++, "Orange Beadlocks", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "BeadLockWhite",ModificationGroup.BEAD_LOCKS ,ModificationType.BEAD_LOCKS,true);
			modifications[id] = new Modification(id++, "Red Beadlocks", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "BeadLockWhite",ModificationGroup.BEAD_LOCKS ,ModificationType.BEAD_LOCKS,true);
			modifications[id] = new Modification(id++, "Blue Beadlocks", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "BeadLockWhite",ModificationGroup.BEAD_LOCKS ,ModificationType.BEAD_LOCKS,true);
			modifications[id] = new Modification(id++, "Yellow Beadlocks", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "BeadLockWhite",ModificationGroup.BEAD_LOCKS ,ModificationType.BEAD_LOCKS,true);
			modifications[id] = new Modification(id++, "Green Beadlocks", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "BeadLockWhite",ModificationGroup.BEAD_LOCKS ,ModificationType.BEAD_LOCKS,true);
			modifications[id] = new Modification(id++, "Gold Beadlocks", 4000, 0, 0, 0, 0, ModificationType.APPEARANCE, "BeadLockWhite",ModificationGroup.BEAD_LOCKS ,ModificationType.BEAD_LOCKS,true);
			
			modifications[id] = new Modification(id++, "Wheel 7", 8000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEELS, ModificationType.WHEELS, true);
			modifications[id] = new Modification(id++, "Wheel 8", 8000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet09", ModificationGroup.WHEELS, ModificationType.WHEELS, true);
			modifications[id] = new Modification(id++, "Wheel 9", 8000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet10", ModificationGroup.WHEELS, ModificationType.WHEELS, true);
			modifications[id] = new Modification(id++, "Wheel 10", 8000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet11", ModificationGroup.WHEELS, ModificationType.WHEELS, true);
			modifications[id] = new Modification(id++, "Wheel 11", 8000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet12", ModificationGroup.WHEELS, ModificationType.WHEELS, true);
			modifications[id] = new Modification(id++, "Wheel 12", 8000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet13", ModificationGroup.WHEELS, ModificationType.WHEELS, true);
			modifications[id] = new Modification(id++, "Wheel 13", 8000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet14", ModificationGroup.WHEELS, ModificationType.WHEELS, true);
			
			// Front colours (ids 87 to 94) and rear colours (ids 95 to 102) share subType
			// WHEEL_COLORS and differ only by group and name.
			modifications[id] = new Modification(id++, "White Fronts", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Black Fronts", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Orange Fronts", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Red Fronts", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Blue Fronts", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Yellow Fronts", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Green Fronts", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Gold Fronts", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_FRONT, ModificationType.WHEEL_COLORS, true);
		
			modifications[id] = new Modification(id++, "White Rears", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Black Rears", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Orange Rears", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Red Rears", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Blue Rears", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Yellow Rears", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Green Rears", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, true);
			modifications[id] = new Modification(id++, "Gold Rears", 5000, 0, 0, 0, 0, ModificationType.APPEARANCE, "WheelSet08", ModificationGroup.WHEEL_COLORS_REAR, ModificationType.WHEEL_COLORS, true);
			
			// Reached only on the first read, when the counter has reached 103, equal to the array
			// length.
			return modifications;
		}
	}
}
