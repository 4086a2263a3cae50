/*
 * Holds a snapshot of a vehicle's looks: paint, body parts, add-ons and wheel options. FromVehicle
 * copies these from a Vehicle and resolves the optional bead lock and wheel colours from their
 * names. Translate builds a Style from an ApplyVehicleStyle, starting from the vehicle when one is
 * given.
 */
using UnityEngine;

public class Style {
	
	public Vehicle parentVehicle;
	
	public Color Color {get; set;}
	public string Spoiler {get; set;}
	public string Hood {get; set;}
	public string Wheels {get; set;}
	public string newWheels {get; set;}
	
	public bool HasWheelieBar {get;set;}
	public bool HasSupercharger {get;set;}
	public bool HasZoomies{get;set;}
	public bool HasSideExit {get;set;}
	public bool HasParachutes{get;set;}
	public bool isMatte { get; set; }
	public bool isExtraGloss { get; set; }
	public bool HasDoublePurge { get; set; }
	public bool HasSingleWheelieBar { get; set; }
	
	public string wrapData { get; set; }
	public bool HasBlackWheels { get; set; }
	public bool hasSlicks { get; set; }
	public bool hasBeadLocks { get; set; }
	public Color beadLockColor { get; set; }
	public bool hasColoredFronts { get; set; }
	public bool hasColoredRears { get; set; }
	public Color frontWheelColor { get; set; }
	public Color rearWheelColor { get; set; }
	
	public static Style Translate(ApplyVehicleStyle oldStyle, Vehicle vehicle) {
		Style style;
		// Without a vehicle every field keeps its default. Either way the wheelie bar flag comes
		// from oldStyle, and FromVehicle never sets it.
		if (vehicle == null) {
			style = new Style();
		} else {
			style = Style.FromVehicle(vehicle);
		}
		style.HasWheelieBar = oldStyle.showWheelieBars;
		return style;
	}
	
	public static Style FromVehicle(Vehicle vehicle) {
		Style style = new Style();
		style.Hood = vehicle.HoodName;
		style.Spoiler = vehicle.SpoilerName;
		// Wheels and newWheels come from two separate wheelset ids on the vehicle.
		style.Wheels = vehicle.WheelsetID;
		style.Color = vehicle.color;
		style.HasSupercharger = vehicle.hasBlower;
		style.HasZoomies = vehicle.hasZoomies;
		style.HasSideExit = vehicle.hasSideExit;
		style.HasParachutes = vehicle.hasParachutes;
		style.HasDoublePurge = vehicle.hasDoublePurge;
		style.HasSingleWheelieBar = vehicle.hasSingleWheelieBar;
		style.parentVehicle = vehicle;
		style.HasBlackWheels = vehicle.hasBlackWheels;
		style.isMatte = vehicle.hasMattePaint;
		// isExtraGloss is fed from the chrome paint flag.
		style.isExtraGloss = vehicle.hasChromePaint;
		
		style.hasSlicks = vehicle.HasSlicks;
		style.hasBeadLocks = vehicle.HasBeadLocks;
		style.hasColoredFronts = vehicle.HasColoredFronts;
		style.hasColoredRears = vehicle.HasColoredRears;
		
		// Colours are looked up only when their option is on; otherwise they stay at
		// default(Color), with all components zero.
		if (style.hasBeadLocks) {
			style.beadLockColor = Utility.GetColorFromName(vehicle.beadLockColor);
		}
		
		if (style.hasColoredFronts) {
			style.frontWheelColor = Utility.GetColorFromName(vehicle.frontWheelColor);
		}
		
		if (style.hasColoredRears) {
			style.rearWheelColor = Utility.GetColorFromName(vehicle.rearWheelColor);
		}
		
		if (vehicle != null) {
			style.wrapData = vehicle.wrapData;
		}
		
		style.newWheels = vehicle.NewWheelsetID;
		
		return style;
	}
}
