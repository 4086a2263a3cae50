/// <summary>
/// Keeps required and forbidden modification ids parsed from comma-separated text and tests a
/// vehicle against them with HasModificationInstalled. VehicleMatches is true only when no required
/// id is absent and no forbidden id is present. Both lists start empty, so a new filter matches
/// every vehicle.
/// </summary>
public class RaceFilter {
	public int[] mustHaves;
	public int[]cannotHaves;
	
	public RaceFilter () {
		mustHaves = new int[0];
		cannotHaves = new int[0];
	}
	
	public void SetMustHaves(string data) {
		SetArray(data, ref mustHaves);
	}
	
	public void SetCannotHaves(string data) {
		SetArray(data, ref cannotHaves);
	}
	
	public bool VehicleMatches(Vehicle vehicle) {
		int[] missing = new int[0];
		int[] has = new int[0];
		foreach (int thisID in mustHaves) {
			if (!vehicle.HasModificationInstalled (thisID)) {
				missing = Utility.AddToIntArray(thisID, missing);
			}
		}
		
		foreach (int thisID in this.cannotHaves) {
			if (vehicle.HasModificationInstalled (thisID)) {
				has = Utility.AddToIntArray (thisID, missing);
			}
		}
		
		return !(missing.Length > 0 || has.Length > 0);
	}
	
	/// <summary>
	/// The list is replaced as a whole. Blank entries are skipped, so "3, 7,,12" gives three ids,
	/// while a non-numeric entry makes int.Parse throw.
	/// </summary>
	private void SetArray(string data, ref int[] array) {
		string[] parts = data.Split (',');
		
		array = new int [0];
		
		foreach (string part in parts) {
			if (part != null && part.Trim().Length > 0) {
				array = Utility.AddToIntArray(int.Parse(part), array);
			}
		}
	}
}
