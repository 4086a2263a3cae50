/*
 * Describes one car: its base stats, the modifications it owns, its tune table and its visual
 * flags, all kept in sync with DataStore under keys prefixed by resourceName. A static catalog of
 * 25 vehicles is built once, and every constructor immediately loads the saved data for its
 * vehicle. Modifications live in two parallel arrays, IDs and status (1 installed, 0 owned only).
 * Each mutator edits those arrays and then calls Save, which writes and then reloads, so flags
 * derived from installed mod names, such as tires, power adder and wheel colors, are rebuilt. The
 * Total* members compound percentage modifiers from the Modification table. The *Excluded variants
 * leave out mods that share a group with a given mod.
 */
using UnityEngine;
using System;
using System.Globalization;

public class Vehicle {
    /// <summary>
    /// Index i of this array pairs with index i of modificationStatus. The two arrays must stay the
    /// same length, because every loop indexes modificationStatus with modifications' bounds.
    /// </summary>
    public int[] modifications = new int[0];
    public int[] modificationStatus = new int[0];
    public int basePower = 300;
    public int baseWeight = 800;
    public int baseStrength = 50;
	public int cost = 20000;
    public float baseGrip = 1.5f;
	public float dialIn = 0;
    /// <summary>
    /// Replaced by a fresh TuneTable built from the stored string on every LoadUserData.
    /// </summary>
    public TuneTable tune = new TuneTable();

    public string displayName;
    public string resourceName;
    public bool isOwned;
    public Color color;

    ///// visual data ////
    public bool hasBlower;
    public bool hasNitrous;
    public bool hasTurbo;
    public bool hasZoomies;
    public bool hasSideExit;
    public bool hasWheelieBar;
    public string block = "Small Block";
    public string wrapData = string.Empty;

    public bool comingSoon;
    public int powerAdderStage = 0;
	public bool hidden;
    public bool hasParachutes;

    public bool hasPurge;
    public bool hasDoublePurge;
    public bool hasSingleWheelieBar;
    public bool canHaveWrap;
    public bool hasWraps;
    public bool hasWrapSecondLayer;
    public bool hasMattePaint;
    public bool hasChromePaint;
    public bool hasBlackWheels;
    public string tires;

    public string beadLockColor = string.Empty;
    public string frontWheelColor = string.Empty;
    public string rearWheelColor = string.Empty;

    /// <summary>
    /// Shared catalog. GetByResourceName and Vehicles hand out these same instances, so a change
    /// made through one reference is seen everywhere.
    /// </summary>
    private static Vehicle[] vehicles;

    /// <summary>
    /// Runs on first use of the class. Each constructor calls LoadUserData, so DataStore must be
    /// usable at that point. Only entry 22 differs in stats, and it is built with comingSoon true
    /// and canHaveWrap left false. All the others use canHaveWrap true.
    /// </summary>
    static Vehicle(){
        vehicles = new Vehicle[25];

        vehicles[0] = new Vehicle("Backwoods", "Backwoods", 350, 1200, 2.0f, false, false, true);
        vehicles[1] = new Vehicle("Bite", "Bite", 350, 1200, 2.0f, false, false, true);
        vehicles[2] = new Vehicle("GreyHair", "GreyHair", 350, 1200, 2.0f, false, false, true);
        vehicles[3] = new Vehicle("Mullet", "Mullet", 350, 1200, 2.0f, false, false, true);
        vehicles[4] = new Vehicle("WorkingMan", "WorkingMan", 350, 1200, 2.0f, false, false, true);
        vehicles[5] = new Vehicle("Thoroughbred", "Thoroughbred", 350, 1200, 2.0f, false, false, true);
        vehicles[6] = new Vehicle("Turbo80s", "Turbo80s", 350, 1200, 2.0f, false, false, true);
        vehicles[7] = new Vehicle("Super", "Super", 350, 1200, 2.0f, false, false, true);
        vehicles[8] = new Vehicle("HarlanStock", "HarlanStock", 350, 1200, 2.0f, false, false, true);
        vehicles[9] = new Vehicle("Pacific", "Pacific", 350, 1200, 2.0f, false, false, true);
        vehicles[10] = new Vehicle("Euro", "Euro", 350, 1200, 2.0f, false, false, true);
        vehicles[11] = new Vehicle("Rotor", "Rotor", 350, 1200, 2.0f, false, false, true);
        vehicles[12] = new Vehicle("Fox", "Fox", 350, 1200, 2.0f, false, false, true);
        vehicles[13] = new Vehicle("14", "14", 350, 1200, 2.0f, false, false, true);
        vehicles[14] = new Vehicle("15", "15", 350, 1200, 2.0f, false, false, true);
        vehicles[15] = new Vehicle("16", "16", 350, 1200, 2.0f, false, false, true);
        vehicles[16] = new Vehicle("17", "17", 350, 1200, 2.0f, false, false, true);
        vehicles[17] = new Vehicle("18", "18", 350, 1200, 2.0f, false, false, true);
        vehicles[18] = new Vehicle("19", "19", 350, 1200, 2.0f, false, false, true);
        vehicles[19] = new Vehicle("20", "20", 350, 1200, 2.0f, false, false, true);
        vehicles[20] = new Vehicle("21", "21", 350, 1200, 2.0f, false, false, true);
        vehicles[21] = new Vehicle("ThirtyTwo", "ThirtyTwo", 350, 1200, 2.0f, false, false, true);
        vehicles[22] = new Vehicle("FunnyCar", "FunnyCar", 2000, 500, 5.0f, false, true);
        vehicles[23] = new Vehicle("Notch", "Notch", 350, 1200, 2.0f, false, false, true);
        vehicles[24] = new Vehicle("NII", "NII", 350, 1200, 2.0f, false, false, true);
    }

    /// <summary>
    /// Returns the catalog array itself, not a copy.
    /// </summary>
    public static Vehicle[] Vehicles {
        get {
            return vehicles;
        }


    }

    /// <summary>
    /// Leaves comingSoon and canHaveWrap at false and baseStrength at its default of 50.
    /// </summary>
    public Vehicle(string resourceName, string displayName, int basePower, int baseWeight, float baseGrip){
        this.resourceName = resourceName;
        this.displayName = displayName;
        this.basePower = basePower;
        this.baseWeight = baseWeight;
        this.baseGrip = baseGrip;
        this.hidden = false;
        LoadUserData(this);
    }

    public Vehicle(string resourceName, string displayName, int basePower, int baseWeight, float baseGrip, bool hidden, bool comingSoon = false, bool canHaveWrap = false){
        this.resourceName = resourceName;
        this.displayName = displayName;
        this.basePower = basePower;
        this.baseWeight = baseWeight;
        this.baseGrip = baseGrip;
        this.hidden = hidden;
        this.comingSoon = comingSoon;
        this.canHaveWrap = canHaveWrap;
        LoadUserData(this);
    }

    /// <summary>
    /// Maps strength onto 7500–9000 revs at 30 revs per strength point above the base. With
    /// baseStrength 50 and TotalStrength 75, difference = 25, giving 7500 + 1500 * 0.5 = 8250. At
    /// the 96 strength cap the result is 7500 + 1500 * 0.92 = 8880. The fixed strength of 100
    /// reached by resourceName "FunnyCar" gives 9000.
    /// </summary>
    public float MaxRevs(){
        float difference = TotalStrength - baseStrength;

        // When strength is unchanged from the base, the difference is measured from 50 instead of
        // from baseStrength.
        if( TotalStrength == baseStrength)
        {
            difference = TotalStrength - 50;
        }

        float range = 9000f; // highest max revs
        float min = 7500f; // lowest max revs
        float newRange = range - min;

        return min + (newRange * (difference / 50f));
    }

    /// <summary>
    /// Saving also rewrites HoodName, SpoilerName and the wheelset IDs. The reload that follows
    /// then recomputes every flag derived from installed mods.
    /// </summary>
    public void Save(){
        SaveUserData(this);
        LoadUserData();
    }


    /// <summary>
    /// Computes power as if no mod from modificationID's group were installed, leaving room to add
    /// a candidate from that group. A mod in group NONE returns TotalPower unchanged. Unlike
    /// TotalPower, no FunnyCar override or 1450 cap is applied here.
    /// </summary>
    public float TotalPowerExcluded(int modificationID){
        if (Modification.Modifications[modificationID].group == ModificationGroup.NONE) {
            return TotalPower;
        }

        float total = basePower;

        for (int i = 0; i < modifications.Length; i++) {
            if( modificationStatus[i] == 1){
                if (Modification.Modifications[modifications[i]].group != Modification.Modifications[modificationID].group) {
                    total += total * (Modification.Modifications[modifications[i]].power / 100f);
                }
            }
        }

        return total;
    }

    /// <summary>
    /// Each installed mod multiplies the running total by (1 + power/100). Base 300 with +10% and
    /// +20% gives 300 → 330 → 396. Because this is a product, mod order does not change the result.
    /// Owned but uninstalled mods are ignored.
    /// </summary>
    public float TotalPower{
        get {
            if (resourceName == "FunnyCar") {
                return 4500f;
            }

            float total = basePower;

            for (int i = 0; i < modifications.Length; i++) {
                if( modificationStatus[i] == 1){
                    total += total * (Modification.Modifications[modifications[i]].power / 100f);
                }
            }

            // Upper limit of 1450 for every vehicle except resourceName "FunnyCar".
            return Mathf.Min(1450f,total);
        }
    }

    public float TotalPowerTuned{
        get {
            if (resourceName == "FunnyCar") {
                return 4500f;
            }

            float total = basePower;

            for (int i = 0; i < modifications.Length; i++) {
                if( modificationStatus[i] == 1){
                    total += total * (Modification.Modifications[modifications[i]].power / 100f);
                }
            }

            // Scales the compounded power by FuelTunePercentage / 100 and caps it at 1550. For
            // example, 1000 with a factor of 109 gives 1090.
            return Mathf.Min(1550f,total * (FuelTunePercentage() * 0.01f));
        }
    }

    /// <summary>
    /// Works like TotalPowerExcluded, but for strength, with no cap.
    /// </summary>
    public float TotalStrengthExcluded(int modificationID){
        if (Modification.Modifications[modificationID].group == ModificationGroup.NONE) {
            return TotalStrength;
        }

        float total = baseStrength;

        for (int i = 0; i < modifications.Length; i++) {
            if( modificationStatus[i] == 1){
                if (Modification.Modifications[modifications[i]].group != Modification.Modifications[modificationID].group) {
                    total += total * (Modification.Modifications[modifications[i]].strength / 100f);
                }
            }
        }

        return total;
    }

    public float TotalStrength{
        get {
            if (resourceName == "FunnyCar") {
                return 100f;
            }

            float total = baseStrength;

            for (int i = 0; i < modifications.Length; i++) {
                if( modificationStatus[i] == 1){
                    total += total * (Modification.Modifications[modifications[i]].strength / 100f);
                }
            }

            // Upper limit of 96, so only resourceName "FunnyCar" reaches the full 100 that MaxRevs
            // treats as its top.
            return Mathf.Min(96f, total);
        }
    }


    /// <summary>
    /// Works like TotalWeight, but leaves out mods sharing modificationID's group. There is no 880
    /// floor here.
    /// </summary>
    public float TotalWeightExcluded(int modificationID){
        if (Modification.Modifications[modificationID].group == ModificationGroup.NONE) {
            return TotalWeight;
        }

        float total = baseWeight;

        for (int i = 0; i < modifications.Length; i++) {
            if( modificationStatus[i] == 1){
                if (Modification.Modifications[modifications[i]].group != Modification.Modifications[modificationID].group) {
                    total -= total * (Modification.Modifications[modifications[i]].weight / 100f);
                }
            }
        }
        return total;
    }

    /// <summary>
    /// Each installed mod removes weight/100 of the running total. 1200 with 10% and then 5% gives
    /// 1200 → 1080 → 1026.
    /// </summary>
    public float TotalWeight{
        get {
            if (resourceName == "FunnyCar") {
                return 880f;
            }

            float total = baseWeight;

            for (int i = 0; i < modifications.Length; i++) {
                if( modificationStatus[i] == 1){
                    total -= total * (Modification.Modifications[modifications[i]].weight / 100f);
                }
            }
            // Weight never drops below 880. resourceName "FunnyCar" returns 880 directly, although
            // its base weight is 500.
            return Mathf.Max(total, 880f);
        }
    }

    /// <summary>
    /// Grip with the given group left out, clamped to 0–5. A negative mod percentage can pull the
    /// total down, but not below 0.
    /// </summary>
    public float TotalGripExcluded(int modificationID){
        if (Modification.Modifications[modificationID].group == ModificationGroup.NONE) {
            return TotalGrip;
        }

        float total = baseGrip;

        for (int i = 0; i < modifications.Length; i++) {
            if( modificationStatus[i] == 1){
                if (Modification.Modifications[modifications[i]].group != Modification.Modifications[modificationID].group) {
                    total += total * (Modification.Modifications[modifications[i]].grip / 100f);
                }
            }
        }

        return Mathf.Clamp(total,0f,5f);
    }

    public float TotalGrip{
        get {
            if (resourceName == "FunnyCar") {
                return 7f;
            }

            float total = baseGrip;

            for (int i = 0; i < modifications.Length; i++) {
                if( modificationStatus[i] == 1){
                    total += total * (Modification.Modifications[modifications[i]].grip / 100f);
                }
            }

            // Upper limit of 5, and no lower clamp, unlike the Excluded variant. resourceName
            // "FunnyCar" returns 7.
            return Mathf.Min(total, 5f);
        }
    }

    /// <summary>
    /// Appends one entry to both arrays and saves. It does no duplicate check: adding an ID already
    /// present creates a second entry, and the install and remove loops then change both entries.
    /// InstallModifications calls HasModification first to avoid this.
    /// </summary>
    public void AddModification(int id, bool installed){
        int[] newArray = new int[modifications.Length + 1];
        int[] newStatus = new int[modificationStatus.Length + 1];
        modifications.CopyTo(newArray, 0);
        modificationStatus.CopyTo(newStatus, 0);
        newArray[newArray.Length-1] = id;
        // Indexing with newArray's length is correct only because the two arrays always share a
        // length.
        newStatus[newArray.Length-1] = (installed) ? 1 : 0;
        modifications = newArray;
        modificationStatus = newStatus;
        Save();
    }

    /// <summary>
    /// Uninstalls without removing the entry, so the mod stays owned and can be reinstalled. Every
    /// matching entry is changed.
    /// </summary>
    public void RemoveModification(int id){
        for( int i = 0; i < modifications.Length; i++ ){
            if (modifications[i] == id) {
                modificationStatus[i] = 0;
            }
        }
        Save();
    }

    /// <summary>
    /// For each ID, in order: uninstall the whole group, add the mod as owned if absent, then
    /// install it. Uninstalling first makes the new mod the only installed member of its group. If
    /// the mod was already installed, the group pass turns it off and the third step turns it back
    /// on. Every step saves, so one call can write DataStore many times.
    /// </summary>
    public void InstallModifications(int[] modificationIDs){
        foreach (int id in modificationIDs) {
            Modification mod = Modification.Modifications[id];
            if (mod.group != ModificationGroup.NONE) {
                UninstallGroup(mod.group);
            }
            if (!HasModification(id)) {
                AddModification(id, false);
            }
            if (!HasModificationInstalled(id)) {
                InstallModification(id);
            }
        }
    }

    public void UninstallGroup(ModificationGroup group){
        if (modifications != null) {
            for (int i = 0; i < modifications.Length; i++) {
                // Stored IDs beyond the Modification table are skipped rather than indexed.
                if (modifications[i] < Modification.Modifications.Length) {
                    Modification mod = Modification.Modifications[modifications[i]];
                    if (mod.group == group) {
                        // Each match triggers a full Save.
                        RemoveModification(mod.id);
                    }
                }
            }
        }
    }

    public void InstallModification(int id){
        for( int i = 0; i < modifications.Length; i++ ){
            if (modifications[i] == id) {
                modificationStatus[i] = 1;
            }
        }
        Save();
    }

    public bool HasModification(int id){
        for( int i = 0; i < modifications.Length; i++ ){
            if(modifications[i] == id){
                return true;
            }
        }
        return false;
    }

    public bool HasModificationInstalled(int id){
        for( int i = 0; i < modifications.Length; i++ ){
            if(modifications[i] == id){
                if (modificationStatus[i] == 1) {
                    return true;
                }
            }
        }
        return false;
    }

    public bool HasModificationInstalled(string name){
        // Relies on GetByName returning a non-null Modification for the name.
        int id = Modification.GetByName(name).id;
        return HasModificationInstalled(id);
    }

    /// <summary>
    /// A stored value of -100 means nothing is stored. The first call draws a magnitude from 3 to
    /// 19 with a random sign and stores it, so each vehicle keeps the same optimum from then on.
    /// Because zero is never produced, FuelTunePercentage can always divide by the optimum.
    /// </summary>
    public int OptimalFuelRate(){
        int value = 0;
        value = DataStore.GetInt(resourceName + "OFR", -100);
        if(value == -100){
            value = UnityEngine.Random.Range(3,20);
            if(UnityEngine.Random.Range(0,2) == 0){
                value *= -1;
            }
            DataStore.SetInt(resourceName + "OFR", value);
        }

        return value;
    }

    /// <summary>
    /// Uses the same scheme as OptimalFuelRate, with its own key. The fuel and timing optima are
    /// drawn independently.
    /// </summary>
    public int OptimalTiming(){
        int value = 0;
        value = DataStore.GetInt(resourceName + "OT", -100);
        if(value == -100){
            value = UnityEngine.Random.Range(3,20);
            if(UnityEngine.Random.Range(0,2) == 0){
                value *= -1;
            }
            DataStore.SetInt(resourceName + "OT", value);
        }

        return value;
    }

    /// <summary>
    /// Stores mods as "id,status" pairs joined by "|". For example, IDs [4, 7] with status [1, 0]
    /// become "4,1|7,0", and no mods give an empty string. Ownership is stored as 1 or 0 under the
    /// bare resourceName key, which OwnsVehicle reads.
    /// </summary>
    public static void SaveUserData(Vehicle vehicle){
        string modificationData = string.Empty;
        for(int i = 0; i < vehicle.modifications.Length; i++){
            modificationData += vehicle.modifications[i].ToString();
            modificationData += "," + vehicle.modificationStatus[i].ToString();
            if( i < vehicle.modifications.Length - 1){
                modificationData += "|";
            }
        }
        DataStore.SetInt(vehicle.resourceName, (vehicle.isOwned) ? 1 : 0);
        DataStore.SetString(vehicle.resourceName + "Modifications", modificationData);
        DataStore.SetString(vehicle.resourceName + "Color", vehicle.color.r + "|" + vehicle.color.g + "|" + vehicle.color.b);
        DataStore.SetString(vehicle.resourceName + "Tune", vehicle.tune.Serialized);
        DataStore.SetString(vehicle.resourceName + "Dial", vehicle.dialIn.ToString());
        DataStore.SetString(vehicle.resourceName + "Wrap", vehicle.wrapData);

        // Hood and spoiler names are derived from installed mods just before being written. When
        // both hood mods are installed, "Cowl Hood" takes precedence.
        if( vehicle.HasModificationInstalled("Cowl Hood") ){
            vehicle.HoodName = "Cowl";
        } else if( vehicle.HasModificationInstalled("Pro Mod Scoop") ){
            vehicle.HoodName = "Scoop";
        } else {
            vehicle.HoodName = null;
        }

        if( vehicle.HasModificationInstalled("Drag Spoiler") ){
            vehicle.SpoilerName = "Drag";
        } else {
            vehicle.SpoilerName = "Stock";
        }

        // Both IDs are cleared first, so at most one is set. "Wheel 1" to "Wheel 6" map to
        // WheelsetID "2" to "7", and "Wheel 7" to "Wheel 13" map to NewWheelsetID "8" to "14". The
        // lowest-numbered installed wheel wins.
        vehicle.WheelsetID = string.Empty;
        vehicle.NewWheelsetID = string.Empty;
        if ( vehicle.HasModificationInstalled("Wheel 1") ){
            vehicle.WheelsetID = "2";
        } else if ( vehicle.HasModificationInstalled("Wheel 2") ){
            vehicle.WheelsetID = "3";
        } else if ( vehicle.HasModificationInstalled("Wheel 3") ){
            vehicle.WheelsetID = "4";
        } else if ( vehicle.HasModificationInstalled("Wheel 4") ){
            vehicle.WheelsetID = "5";
        } else if ( vehicle.HasModificationInstalled("Wheel 5") ){
            vehicle.WheelsetID = "6";
        } else if ( vehicle.HasModificationInstalled("Wheel 6") ){
            vehicle.WheelsetID = "7";
        } else if ( vehicle.HasModificationInstalled("Wheel 7") ){
            vehicle.NewWheelsetID = "8";
        } else if ( vehicle.HasModificationInstalled("Wheel 8") ){
            vehicle.NewWheelsetID = "9";
        } else if ( vehicle.HasModificationInstalled("Wheel 9") ){
            vehicle.NewWheelsetID = "10";
        } else if ( vehicle.HasModificationInstalled("Wheel 10") ){
            vehicle.NewWheelsetID = "11";
        } else if ( vehicle.HasModificationInstalled("Wheel 11") ){
            vehicle.NewWheelsetID = "12";
        } else if ( vehicle.HasModificationInstalled("Wheel 12") ){
            vehicle.NewWheelsetID = "13";
        } else if ( vehicle.HasModificationInstalled("Wheel 13") ){
            vehicle.NewWheelsetID = "14";
        } else {
            vehicle.WheelsetID = string.Empty;
        }

        DataStore.SetString(vehicle.resourceName + "Hood", vehicle.HoodName);
        DataStore.SetString(vehicle.resourceName + "Spoiler", vehicle.SpoilerName);
        DataStore.SetString(vehicle.resourceName + "Wheelset", vehicle.WheelsetID);
        DataStore.SetString(vehicle.resourceName + "NewWheelset", vehicle.NewWheelsetID);
        DataStore.SetString(vehicle.resourceName + "HasWraps", vehicle.hasWraps.ToString());
        DataStore.SetString(vehicle.resourceName + "HasWrapSecondLayer", vehicle.hasWrapSecondLayer.ToString());
    }

    /// <summary>
    /// For example, "Turbo Small Block on Street Tires".
    /// </summary>
    public string FullComboString(){
        return PowerAdder + " " + block + " on " + tires;
    }

    public void LoadUserData(){
        LoadUserData(this);
    }

    /// <summary>
    /// With both tune values at 0, the result is 100, meaning no effect. Otherwise each parameter
    /// scores 10 - 10 * |optimum - value| / |optimum|. For a timing optimum of 10 and a value of 8,
    /// the score is 10 - 2 = 8. For a fuel optimum of -5 and a value of -5, the score is 10. The
    /// factor is then 100 + (10 + 8) / 2 = 109. The maximum is 110, a value of 0 scores 0, and
    /// values far from the optimum go negative with no lower bound.
    /// </summary>
    public float FuelTunePercentage(){
        if ( tune.fuelRate == 0 && tune.ignitionTiming == 0 ){
            return 100f;
        }

        float value = tune.ignitionTiming;
        float optimum = OptimalTiming();
        float timingRange = 10f - 10f * Mathf.Abs( (Mathf.Abs(optimum-value) / optimum) );

        value = tune.fuelRate;
        optimum = OptimalFuelRate();
        float rateRange = 10f - 10f * Mathf.Abs( (Mathf.Abs(optimum-value) / optimum) );

        float factor = 100f + (rateRange + timingRange) / 2;

        return factor;
    }

    public static bool OwnsVehicle(string resourceName){
        int state = DataStore.GetInt(resourceName, 0);
        if (state == 1) {
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Reads every stored key with a default, then rebuilds the derived flags from installed mod
    /// names. Before parsing, all flags, tires, powerAdderStage and wheel colors are reset, so
    /// uninstalled parts leave nothing behind. block is not reset: it keeps its prior value unless
    /// an installed mod names a block.
    /// </summary>
    public static void LoadUserData(Vehicle vehicle){
        int owned = DataStore.GetInt(vehicle.resourceName, 0);
        string modificationData = DataStore.GetString(vehicle.resourceName + "Modifications", string.Empty);
        string colorData = DataStore.GetString(vehicle.resourceName + "Color", .5f + "|" + .5f + "|" + .5f);
        float dialIn = float.Parse(DataStore.GetString(vehicle.resourceName + "Dial", "0"));
        vehicle.HoodName = DataStore.GetString(vehicle.resourceName + "Hood", "Stock");
        vehicle.SpoilerName = DataStore.GetString(vehicle.resourceName + "Spoiler", "Stock");
        vehicle.WheelsetID = DataStore.GetString(vehicle.resourceName + "Wheelset", string.Empty);
        vehicle.NewWheelsetID = DataStore.GetString(vehicle.resourceName + "NewWheelset", string.Empty);
        vehicle.wrapData = DataStore.GetString(vehicle.resourceName + "Wrap", string.Empty);
        vehicle.hasWraps = bool.Parse(DataStore.GetString(vehicle.resourceName + "HasWraps", "false"));
        vehicle.hasWrapSecondLayer = bool.Parse(DataStore.GetString(vehicle.resourceName + "HasWrapSecondLayer", "false"));

        vehicle.tires = "Street Tires";
        vehicle.hasBlower = false;
        vehicle.hasNitrous = false;
        vehicle.hasTurbo = false;
        vehicle.hasWheelieBar = false;
        vehicle.hasZoomies = false;
        vehicle.hasParachutes = false;
        vehicle.hasSingleWheelieBar = false;
        vehicle.hasPurge = false;
        vehicle.hasDoublePurge = false;
        vehicle.hasSideExit = false;
        vehicle.powerAdderStage = 0;

        vehicle.hasMattePaint = false;
        vehicle.hasChromePaint = false;
        vehicle.hasBlackWheels = false;

        vehicle.beadLockColor = string.Empty;
        vehicle.frontWheelColor = string.Empty;
        vehicle.rearWheelColor = string.Empty;

        vehicle.isOwned = (owned == 1) ? true : false;
        vehicle.tune.LoadDefaults();
        // The tune is rebuilt from its stored string. An empty string is passed when nothing has
        // been saved.
        vehicle.tune = new TuneTable(DataStore.GetString(vehicle.resourceName + "Tune", string.Empty));
        vehicle.dialIn = dialIn;

        string[] cData = colorData.Split('|');
        // The color is applied only when exactly three parts are present. Otherwise the previous
        // color is kept.
        if (cData.Length == 3) {
            vehicle.color = new Color(float.Parse(cData[0]), float.Parse(cData[1]), float.Parse(cData[2]));
        }

        // With no stored mods, the arrays are left as they were and the paint and black-wheel
        // flags stay false.
        if( modificationData != string.Empty){
            string[] mData = modificationData.Split('|');
            vehicle.modifications = new int[mData.Length];
            vehicle.modificationStatus = new int[mData.Length];
            for(int i = 0; i < mData.Length; i++){
                // The shortest valid entry, such as "0,1", has three characters, so shorter
                // entries are skipped. Those slots keep ID 0 and status 0 from the fresh arrays.
                if(mData[i].Length > 2){
                    string[] mdData = mData[i].Split(',');
                    int mID = int.Parse(mdData[0]);
                    vehicle.modifications[i] = mID;
                    // Status stays 0 unless the entry was saved as "1" and its ID is inside the
                    // Modification table. An out-of-range ID saved as installed therefore loads as
                    // uninstalled.
                    if (mdData[1] == "1") {
                        if(mID < Modification.Modifications.Length){
                            string value = Modification.Modifications[mID].name.ToUpper();
                            // These are independent substring tests on the uppercased name, so one
                            // name can set several flags. "DOUBLE PURGE" also matches "PURGE", and
                            // "SINGLE WHEELIE" also matches "WHEELIE". For tires, stage and block,
                            // the mod latest in array order overwrites earlier ones.
                            if( value.Contains("BLOWER") ){
                                vehicle.hasBlower = true;
                            } if( value.Contains("NITROUS") ){
                                vehicle.hasNitrous = true;
                            } if( value.Contains("TURBO")){
                                vehicle.hasTurbo = true;
                            } if (value.Contains("ZOOMIES")) {
                                vehicle.hasZoomies = true;
                            } if (value.Contains("SIDE EXIT")) {
                                vehicle.hasSideExit = true;
                            } if( value.Contains("WHEELIE") ){
                                vehicle.hasWheelieBar = true;
                            } if( value.Contains("PURGE") ){
                                vehicle.hasPurge = true;
                            } if( value.Contains("DOUBLE PURGE") ){
                                vehicle.hasDoublePurge = true;
                            } if( value.Contains("PARACHUTES") ){
                                vehicle.hasParachutes = true;
                            } if( value.Contains("SINGLE WHEELIE") ){
                                vehicle.hasSingleWheelieBar = true;
                            } if( value.Contains("RADIALS") ) {
                                vehicle.tires = "Drag Radials";
                            } if( value.Contains("ET STREETS") ) {
                                vehicle.tires = "ET Streets";
                            } if( value.Contains("10.5") ) {
                                vehicle.tires = "10.5 Slicks";
                            } if( value.Contains("FULL SLICKS")) {
                                vehicle.tires = "Full Slicks";
                            } if( value.Contains("STAGE 1") ) {
                                vehicle.powerAdderStage = 1;
                            } if( value.Contains("STAGE 2") ) {
                                vehicle.powerAdderStage = 2;
                            } if( value.Contains("STAGE 3") ) {
                                vehicle.powerAdderStage = 3;
                            } if( value.Contains("STAGE 4") ) {
                                vehicle.powerAdderStage = 4;
                            } if( value.Contains("100 SHOT") ){
                                vehicle.powerAdderStage = 1;
                            } if( value.Contains("150 SHOT") ) {
                                vehicle.powerAdderStage = 2;
                            } if( value.Contains("TWO") ) {
                                vehicle.powerAdderStage = 3;
                            } if( value.Contains("THREE") ) {
                                vehicle.powerAdderStage = 4;
                            } if( value.Contains("STOCK BLOCK") || value.Contains("SMALL BLOCK") ) {
                                vehicle.block = "Small Block";
                            } if( value.Contains("BIG BLOCK") ) {
                                vehicle.block = "Big Block";
                            } if( value.ToUpper().Contains("ORANGE BEADLOCKS") ){
								vehicle.beadLockColor = "ORANGE";
                            } else if ( value.ToUpper().Contains("BLUE BEADLOCKS") ){
                                vehicle.beadLockColor = "BLUE";
                            } else if( value.ToUpper().Contains("YELLOW BEADLOCKS") ){
								vehicle.beadLockColor = "YELLOW";
                            } else if( value.ToUpper().Contains("RED BEADLOCKS") ){
                                vehicle.beadLockColor = "RED";
                            } else if( value.ToUpper().Contains("WHITE BEADLOCKS") ){
                                vehicle.beadLockColor = "WHITE";
                            } else if( value.ToUpper().Contains("BLACK BEADLOCKS") ){
                                vehicle.beadLockColor = "BLACK";
                            } else if( value.ToUpper().Contains("GREEN BEADLOCKS") ){
                                vehicle.beadLockColor = "GREEN";
                            } else if( value.ToUpper().Contains("GOLD BEADLOCKS") ){
								vehicle.beadLockColor = "GOLD";
                            } if( value.ToUpper().Contains("ORANGE FRONTS") ) {
								vehicle.frontWheelColor = "ORANGE";
                            } else if( value.ToUpper().Contains("BLUE FRONTS") ) {
                                vehicle.frontWheelColor = "BLUE";
                            } else if( value.ToUpper().Contains("YELLOW FRONTS") ) {
								vehicle.frontWheelColor = "YELLOW";
                            } else if( value.ToUpper().Contains("RED FRONTS") ) {
                                vehicle.frontWheelColor = "RED";
                            } else if( value.ToUpper().Contains("WHITE FRONTS") ) {
                                vehicle.frontWheelColor = "WHITE";
                            } else if( value.ToUpper().Contains("BLACK FRONTS") ) {
                                vehicle.frontWheelColor = "BLACK";
                            } else if( value.ToUpper().Contains("GREEN FRONTS") ) {
                                vehicle.frontWheelColor = "GREEN";
                            } else if( value.ToUpper().Contains("GOLD FRONTS") ) {
								vehicle.frontWheelColor = "GOLD";
							} if( value.ToUpper().Contains("ORANGE REARS") ) {
								vehicle.rearWheelColor = "ORANGE";
							} else if( value.ToUpper().Contains("BLUE REARS") ) {
								vehicle.rearWheelColor = "BLUE";
							} else if( value.ToUpper().Contains("YELLOW REARS") ) {
								vehicle.rearWheelColor = "YELLOW";
							} else if( value.ToUpper().Contains("RED REARS") ) {
								vehicle.rearWheelColor = "RED";
							} else if( value.ToUpper().Contains("WHITE REARS") ) {
								vehicle.rearWheelColor = "WHITE";
							} else if( value.ToUpper().Contains("BLACK REARS") ) {
								vehicle.rearWheelColor = "BLACK";
							} else if( value.ToUpper().Contains("GREEN REARS") ) {
								vehicle.rearWheelColor = "GREEN";
							} else if( value.ToUpper().Contains("GOLD REARS") ) {
								vehicle.rearWheelColor = "GOLD";
							}
                            vehicle.modificationStatus[i] = 1;
                        }
                    } else {
                        vehicle.modificationStatus[i] = 0;
                    }
                }
            }

            // Checked by mod name after the arrays are fully built, so only installed entries
            // count.
            if( vehicle.HasModificationInstalled("Black Wheels") ){
                vehicle.hasBlackWheels = true;
            } if( vehicle.HasModificationInstalled("Chrome Paint") ){
                vehicle.hasChromePaint = true;
            } if( vehicle.HasModificationInstalled("Matte Paint") ){
                vehicle.hasMattePaint = true;
            }

        }
    }

    /// <summary>
    /// Anything other than the four named tires, including "Street Tires", maps to 1.
    /// </summary>
    public int TireType(){
        if( tires == "Drag Radials" ) {
            return 2;
        } else if( tires == "ET Streets" ) {
            return 3;
        } else if( tires == "10.5 Slicks" ) {
            return 4;
        } else if( tires == "Full Slicks" ) {
            return 5;
        }
        return 1;
    }

    public bool HasBeadLocks{
        get {
            return (beadLockColor != string.Empty);
        }
    }

    public bool HasColoredFronts{
        get {
            return (frontWheelColor != string.Empty);
        }
    }

    public bool HasColoredRears{
        get {
            return (rearWheelColor != string.Empty);
        }
    }

    /// <summary>
    /// Only "Full Slicks" counts here, not "10.5 Slicks". Every other tire writes a debug log line.
    /// </summary>
    public bool HasSlicks {
        get {
            if (tires.ToUpper().Contains("FULL SLICKS")) {
                return true;
            } else {
                Debug.Log("NO SLICKS");
            }
            return false;
        }
    }

    /// <summary>
    /// Any block value other than "Small Block" maps to 2.
    /// </summary>
    public int BlockType(){
        if( block == "Small Block" ){
            return 1;
        } else {
            return 2;
        }
    }

    public int ComboType(){
        if( PowerAdder == "Naturally Aspirated" ){
            return 1;
        } else {
            return 2;
        }
    }

    /// <summary>
    /// Reloads first, so the string reflects stored data rather than unsaved in-memory changes. It
    /// produces 25 fields joined by "|" in a fixed order, and readers must parse by position. The
    /// color uses commas and invariant-culture numbers so it stays one field. wrapData is inserted
    /// as-is, so field positions assume it contains no "|".
    /// </summary>
    public string Serialized(){
        LoadUserData();
        string combo = string.Empty;
        combo = color.r.ToString(CultureInfo.InvariantCulture) + "," + color.g.ToString(CultureInfo.InvariantCulture) + "," + color.b.ToString(CultureInfo.InvariantCulture);
        combo += "|";
        combo += hasBlower.ToString();
        combo += "|";
        combo += hasNitrous.ToString();
        combo += "|";
        combo += hasTurbo.ToString();
        combo += "|";
        combo += hasWheelieBar.ToString();
        combo += "|";
        combo += tires;
        combo += "|";
        combo += PowerAdder;
        combo += "|";
        combo += HoodName;
        combo += "|";
        combo += WheelsetID;
        combo += "|";
        combo += SpoilerName;
        combo += "|";
        combo += hasZoomies.ToString();
        combo += "|";
        combo += hasSideExit.ToString();
        combo += "|";
        combo += BlockType().ToString();
        combo += "|";
        combo += hasParachutes.ToString();
        combo += "|";
        combo += hasPurge.ToString();
        combo += "|";
        combo += hasDoublePurge.ToString();
        combo += "|";
        combo += hasSingleWheelieBar.ToString();
        combo += "|";
        combo += wrapData;
        combo += "|";
        combo += hasBlackWheels.ToString();
        combo += "|";
        combo += hasMattePaint.ToString();
        combo += "|";
        combo += hasChromePaint.ToString();
        combo += "|";
        combo += beadLockColor.ToString();
        combo += "|";
        combo += frontWheelColor.ToString();
        combo += "|";
        combo += rearWheelColor.ToString();
        combo += "|";
        combo += NewWheelsetID;
        Debug.Log("Serialized: " + combo);
        return combo;
    }

    /// <summary>
    /// Set from DataStore in LoadUserData, with "Stock" as the default, and rederived from
    /// installed mods in SaveUserData.
    /// </summary>
    public string HoodName {
        get;
        set;
    }

    public string WheelsetID {
        get;
        set;
    }

    public string NewWheelsetID {
        get;
        set;
    }

    public string SpoilerName {
        get;
        set;
    }

    /// <summary>
    /// Later checks overwrite earlier ones, giving the precedence Turbo over Nitrous over Blown.
    /// "Naturally Aspirated" is returned only when all three flags are false.
    /// </summary>
    public string PowerAdder{
        get {
            string value = "Naturally Aspirated";
            if (hasBlower) {
                value = "Blown";
            }
            if (hasNitrous) {
                value = "Nitrous";
            }
            if (hasTurbo) {
                value = "Turbo";
            }
            return value;
        }
    }

    /// <summary>
    /// Matches resourceName case-insensitively and reloads that vehicle from DataStore before
    /// returning the shared catalog instance. Returns null when nothing matches.
    /// </summary>
    public static Vehicle GetByResourceName(string resourceName){
        foreach (Vehicle vehicle in vehicles) {
            if (vehicle.resourceName.ToLower() == resourceName.ToLower()) {
                LoadUserData(vehicle);
                return vehicle;
            }
        }
        return null;
    }

}
