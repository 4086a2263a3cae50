/*
 * Holds the measured times, trap speeds and outcome of one run, and converts them to and from a
 * string of 27 semicolon-separated fields. Serialize writes the fields in a fixed order with the
 * two booleans last, and the string constructor reads them back by the same positions, so both
 * lists must change together. Both use the invariant culture, so decimals always use a dot.
 */
using System.Globalization;

public class Timeslip
{
	public float startTime;
	public float reactionTime;
	public float sixtyFootTime;
	public float trap330Time;
	public float threeThirtyFootTime;
	public float trap330MPH;
	public float trap660Time;
	public float sixSixtyFootTime;
	public float trap660MPH;
	public float trap1000Time;
	public float thousandFootTime;
	public float trap1000MPH;
	public float trap1Time;
	public float trapHalfMileTime;
	public float trapMileTime;
	public float realTimeFinish;
	public float finishTime;
	public float quarterMileTime;
	public float trap1320MPH;
	public float halfMileTime;
	public float trapHalfMileMPH;
	public float runFPS;
	public float overUnderTime;
	public float margin;
	public float dialTime;
	public bool won;
	public bool disqualified;

	/// <summary>
	/// For building a slip field by field; every value starts at zero or false.
	/// </summary>
	public Timeslip()
	{
	}

	/// <summary>
	/// Expects at least 27 pieces; fewer throw IndexOutOfRangeException and a non-number throws
	/// FormatException, so no object is made.
	/// </summary>
	public Timeslip(string serialized)
	{
		// Split keeps empty pieces, so an empty field fails to parse instead of shifting later
		// fields.
		string[] pieces = serialized.Split(';');
		startTime = float.Parse(pieces[0], CultureInfo.InvariantCulture);
		reactionTime = float.Parse(pieces[1], CultureInfo.InvariantCulture);
		sixtyFootTime = float.Parse(pieces[2], CultureInfo.InvariantCulture);
		trap330Time = float.Parse(pieces[3], CultureInfo.InvariantCulture);
		threeThirtyFootTime = float.Parse(pieces[4], CultureInfo.InvariantCulture);
		trap330MPH = float.Parse(pieces[5], CultureInfo.InvariantCulture);
		trap660Time = float.Parse(pieces[6], CultureInfo.InvariantCulture);
		sixSixtyFootTime = float.Parse(pieces[7], CultureInfo.InvariantCulture);
		trap660MPH = float.Parse(pieces[8], CultureInfo.InvariantCulture);
		trap1000Time = float.Parse(pieces[9], CultureInfo.InvariantCulture);
		thousandFootTime = float.Parse(pieces[10], CultureInfo.InvariantCulture);
		trap1000MPH = float.Parse(pieces[11], CultureInfo.InvariantCulture);
		trap1Time = float.Parse(pieces[12], CultureInfo.InvariantCulture);
		trapHalfMileTime = float.Parse(pieces[13], CultureInfo.InvariantCulture);
		trapMileTime = float.Parse(pieces[14], CultureInfo.InvariantCulture);
		realTimeFinish = float.Parse(pieces[15], CultureInfo.InvariantCulture);
		finishTime = float.Parse(pieces[16], CultureInfo.InvariantCulture);
		quarterMileTime = float.Parse(pieces[17], CultureInfo.InvariantCulture);
		trap1320MPH = float.Parse(pieces[18], CultureInfo.InvariantCulture);
		halfMileTime = float.Parse(pieces[19], CultureInfo.InvariantCulture);
		trapHalfMileMPH = float.Parse(pieces[20], CultureInfo.InvariantCulture);
		runFPS = float.Parse(pieces[21], CultureInfo.InvariantCulture);
		overUnderTime = float.Parse(pieces[22], CultureInfo.InvariantCulture);
		margin = float.Parse(pieces[23], CultureInfo.InvariantCulture);
		dialTime = float.Parse(pieces[24], CultureInfo.InvariantCulture);
		// bool.Parse accepts True and False in any letter case, matching what Format writes for
		// booleans.
		won = bool.Parse(pieces[25]);
		disqualified = bool.Parse(pieces[26]);
	}

	public string Serialize()
	{
		object[] values = new object[] {
			startTime, reactionTime, sixtyFootTime, trap330Time, threeThirtyFootTime,
			trap330MPH, trap660Time, sixSixtyFootTime, trap660MPH, trap1000Time,
			thousandFootTime, trap1000MPH, trap1Time, trapHalfMileTime, trapMileTime,
			realTimeFinish, finishTime, quarterMileTime, trap1320MPH, halfMileTime,
			trapHalfMileMPH, runFPS, overUnderTime, margin, dialTime,
			won, disqualified
		};
		string[] pieces = new string[values.Length];
		for (int i = 0; i < values.Length; i++) {
			// Formats each boxed value with the invariant culture, e.g. 1.5f becomes 1.5 and true
			// becomes True.
			pieces[i] = string.Format(CultureInfo.InvariantCulture, "{0}", values[i]);
		}
		return string.Join(";", pieces);
	}
}
