/*
 * Holds a vehicle tune and supplies presets by power level. A tune travels as a pipe-separated
 * string: the string constructor reads it and Serialized writes the same fields in the same order,
 * so a saved tune loads back. A static table of 21 presets backs GetTune, which picks the highest
 * preset not above a power and derives its final drive, and CalculateDialIn, which interpolates a
 * dial-in between presets.
 */
using UnityEngine;

public class TuneTable {
	
	public float wheelieBarHeight = 4f;
	
	public float powerLevel;
	public int launchRPM;
	public int shiftRPM;
	
	public float maxRPM;
	
	public float grip;
	public float reaction;
	
	public float weight;
	
	public float firstRatio;
	public float secondRatio;
	public float thirdRatio;
	public float fourthRatio;
	public float fifthRatio;
	public float sixthRatio;
	public float rearRatio;
	
	public float dialIn;
	
	
	public float rearRebound;
	public float rearCompression;
	public float rearTravel;
	public float rearStiffness;
	
	public int fuelRate;
	public int ignitionTiming;
	
	public float frontRebound;
	public float frontCompression;
	public float frontTravel;
	public float frontStiffness;
	public float antiRoll;
	
	public float tirePSI;
	
	public bool isUserTune;
	
	public float delayBox;
	
	public int shiftLight;
	
	public TuneTable ()
	{
	}
	
	/// <summary>
	/// Fewer than 21 parts gives defaults and isUserTune false. With 21 or 22 parts, fuel and
	/// ignition stay 0, and only 24 or more parts supply a delay box. powerLevel, shiftRPM, grip,
	/// reaction, weight and dialIn never come from the string.
	/// </summary>
	public TuneTable (string data) {
		string[] parts = data.Split('|');
		
		if (parts.Length >= 21) {
			this.firstRatio = float.Parse (parts[0]);
			this.secondRatio = float.Parse (parts[1]);
			this.thirdRatio = float.Parse (parts[2]);
			this.fourthRatio = float.Parse (parts[3]);
			this.fifthRatio = float.Parse (parts[4]);
			this.sixthRatio = float.Parse (parts[5]);
			this.rearRatio = float.Parse (parts[6]);
			
			this.rearRebound = float.Parse (parts[7]);
			this.rearCompression = float.Parse (parts[8]);
			this.rearTravel = float.Parse (parts[9]);
			this.rearStiffness = float.Parse (parts[10]);
			
			this.frontRebound = float.Parse (parts[11]);
			this.frontCompression = float.Parse (parts[12]);
			this.frontTravel = float.Parse (parts[13]);
			this.frontStiffness = float.Parse (parts[14]);
			this.antiRoll = float.Parse (parts[15]);
			
			this.tirePSI = float.Parse (parts[16]);
			
			this.launchRPM = int.Parse (parts[17]);
			this.maxRPM = float.Parse (parts[18]);
			this.shiftLight = int.Parse (parts[19]);
			
			this.wheelieBarHeight = float.Parse (parts[20]);
			
			if (parts.Length >= 23) {
				// Parsed as float and then truncated toward zero, so "12.7" stores 12.
				this.fuelRate = (int)float.Parse (parts[21]);
				this.ignitionTiming = (int)float.Parse (parts[22]);
			} else {
				this.fuelRate =0;
				this.ignitionTiming = 0;
			}
			
			if (parts.Length >= 24) {
				this.delayBox = float.Parse(parts[23]);
			} else {
				this.delayBox = 0;
			}
			
			
			this.isUserTune = true;
		} else {
			this.LoadDefaults();
			this.isUserTune = false;			
		}
	}
	
	private static TuneTable[] tables;
	
	// override fields
	private TuneTable (float powerLevel, int launchRPM, int shiftRPM, float maxRPM, float grip, float reaction, float weight, float dialIn) {
		// Defaults come first so the preset's own values override them, and fields the preset does
		// not set keep the defaults.
		LoadDefaults ();
		
		this.powerLevel = powerLevel;
		this.launchRPM = launchRPM;
		this.shiftRPM = shiftRPM;
		this.maxRPM = maxRPM;
		this.grip = grip;
		this.reaction = reaction;
		this.weight = weight;
		this.dialIn = dialIn;
		
	}
	
	static TuneTable () {
		// Presets must stay sorted by rising powerLevel: GetTune stops at the first one above the
		// requested power, and CalculateDialIn keeps the last one at or below it.
		TuneTable.tables = new TuneTable[21];
		tables[0] = new TuneTable(300, 3500, 6800, 7600, 2.00f, 0.25f, 1200, 13.0f);
		tables[1] = new TuneTable(350, 3600, 7200,  7650, 2.30f, 0.05f, 1175, 13.0f);
		tables[2] = new TuneTable( 400, 3700, 7300, 7700, 2.60f, 0.00f, 1150, 12.55f);
		tables[3] = new TuneTable( 450, 3800, 7400, 7750, 2.80f, 0.00f, 1150, 12.1f);
		tables[4] = new TuneTable( 500, 4000, 7500, 7800, 3.00f, 0.00f, 1125, 11.7f);
		tables[5] = new TuneTable( 550, 4100, 7600, 7850, 3.20f, -0.02f, 1125, 10.7f);
		tables[6] = new TuneTable( 600, 4200, 7600, 7900, 3.40f, -0.02f, 1125, 10.2f);
		tables[7] = new TuneTable(650, 4300, 7600, 7950, 3.60f, -0.04f, 1100, 9.9f);
		tables[8] = new TuneTable(700, 4400, 7650, 8000, 3.80f, -0.06f, 1075, 9.5f);
		tables[9] = new TuneTable( 750, 4500, 7650, 8050, 4.00f, -0.06f, 1055, 8.8f);
		tables[10] = new TuneTable(800, 4500, 7700, 8100, 4.20f, -0.06f, 1035, 8.7f);
		tables[11] = new TuneTable(850, 4500, 7700, 8150, 4.50f, -0.06f, 1015, 8.5f);
		tables[12] = new TuneTable(900, 4600, 7750, 8200, 4.80f, -0.04f, 1000, 8.3f);
		tables[13] = new TuneTable(950, 4700, 7750, 8250, 5.00f, -0.04f, 1000, 7.7f);
		tables[14] = new TuneTable(1000, 4800, 7800, 8300, 5.00f, -0.02f, 1000, 7.6f);
		tables[15] = new TuneTable(1100, 4900, 7800, 8350, 5.00f, -0.02f, 1000, 7.2f);
		tables[16] = new TuneTable(1200, 5000, 7850, 8400, 5.00f, -0.005f, 950, 7.0f);
		tables[17] = new TuneTable(1300, 5100, 7900, 8600, 5.00f, 0.00f, 900, 6.6f);
		tables[18] = new TuneTable(1400, 5200, 7900, 8800, 5.00f, 0.00f, 900, 6.1f);
		tables[19] = new TuneTable(1500, 5300, 8000, 8900, 5.00f, 0.00f, 880, 6.0f);
		tables[20] = new TuneTable(1600, 5400, 8000, 9000, 5.00f, 0.00f, 870, 5.6f);
	}
	
	/// <summary>
	/// Linear and unclamped, running from 5.2 at power 350 down to 2.9 at power 1600. Power 975
	/// gives 5.2 - 2.3 × 625/1250 = 4.05, and power 300 gives about 5.29.
	/// </summary>
	public float FinalRatio () {
		float high = 5.2f;
		float low = 2.9f;
		
		float powerHigh = 1600;
		float powerLow = 350; 
		return (high - (high - low) * ((this.powerLevel - (powerLow)) / (powerHigh - powerLow)));
	}
	
	/// <summary>
	/// dialInLow ends at the last preset at or below power and dialInHigh at the first preset at or
	/// above it. The value 5.6 doubles as the not-yet-set mark and matches the top preset's
	/// dial-in.
	/// </summary>
	public static float CalculateDialIn (float power) {
		int powerLow = 350;
		int powerHigh=1800;
		
		float dialInLow = 13.5f;
		float dialInHigh = 5.6f;
		
		foreach (TuneTable table in tables) {
			if (table.powerLevel <= power) {
				dialInLow = table.dialIn;
				powerLow = (int)table.powerLevel;
			}
			
			if (table.powerLevel >= power && dialInHigh == 5.6f) {
				dialInHigh = table.dialIn;
				powerHigh = (int)table.powerLevel;
			}
		}
		
		if (dialInLow == dialInHigh) {
			return dialInLow;
		} else {
			// Power 425 gives 12.1 + 0.45 × (1 - 25/50) = 12.325. Power 500 hits a preset exactly,
			// so both ends are 11.7 and that is returned. Above 1600 both ends are 5.6.
			return dialInHigh + (dialInLow - dialInHigh - (dialInLow - dialInHigh) * ((power - powerLow) / (powerHigh - powerLow)));
		}
	}
	
	public string Serialized {
		get {
			// Writes all 24 fields, including the three optional trailing ones, in the current
			// culture's number format, the same one float.Parse uses in the string constructor.
			return this.firstRatio.ToString () + "|" +
				this.secondRatio.ToString () + "|" + 
				this.thirdRatio.ToString () + "|" +
				this.fourthRatio.ToString () + "|" +
				this.fifthRatio.ToString () + "|" +
				this.sixthRatio.ToString () + "|" +
				this.rearRatio.ToString () + "|" +
				this.rearRebound.ToString () + "|" +
				this.rearCompression.ToString () + "|" +
				this.rearTravel.ToString () + "|" + 
				this.rearStiffness.ToString () + "|" +
				this.frontRebound.ToString () + "|" +
				this.frontCompression.ToString () + "|" +
				this.frontTravel.ToString () + "|" +
				this.frontStiffness.ToString () + "|" +
				this.antiRoll.ToString () + "|" +
				this.tirePSI.ToString () + "|" +
				this.launchRPM.ToString () + "|" +
				this.maxRPM.ToString () + "|" +
				this.shiftLight.ToString () + "|" +
				this.wheelieBarHeight.ToString() + "|" +
				this.fuelRate.ToString () + "|" +
				this.ignitionTiming.ToString () + "|" +
				this.delayBox.ToString ();
		}
	}
	
	/// <summary>
	/// Resets only gearing, rear suspension, launch and max RPM, wheelie bar height, delay box and
	/// shift light. Front suspension, tire pressure, fuel rate, ignition timing, shiftRPM and
	/// powerLevel keep whatever they held.
	/// </summary>
	public void LoadDefaults () {
		maxRPM = 7500;
		launchRPM = 3500;
		firstRatio = 3.664f;
		secondRatio = 2.583f;
		thirdRatio = 2.000f;
		fourthRatio = 1.700f;
		fifthRatio = 1.300f;
		sixthRatio = 1.000f;
		rearRatio = 6.09f;
		
		rearRebound = 1.0f;
		rearCompression = 1.1f;
		rearStiffness = 17.8f;
		rearTravel = 0.23f;
		
		wheelieBarHeight = 4.000f;
		
		delayBox = 0;
		shiftLight = 7000;
		
	}
	
	public static TuneTable GetTune(float power) {
		// Starts from a copy of the lowest preset with defaults reloaded, so a power below 300
		// gets the default launch and max RPM but that preset's shift RPM. Every field here is a
		// value type, so the clones leave the presets unchanged.
		TuneTable best = (TuneTable)TuneTable.tables[0].MemberwiseClone ();
		best.LoadDefaults ();

		foreach (TuneTable table in TuneTable.tables) {
			if (table.powerLevel > power) {
				break;
			}
			
			best = (TuneTable)table.MemberwiseClone ();
		}
		
		// Power 620 stops at the 650 preset and keeps the 600 one, setting shiftLight to 7600 and
		// rearRatio to 5.2 - 2.3 × 270/1250 ≈ 4.70.
		best.shiftLight = best.shiftRPM;
		best.powerLevel = power;
		best.rearRatio = best.FinalRatio();
		return best;
	}
}
