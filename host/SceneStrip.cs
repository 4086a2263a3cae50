// The drag strip: the race's timing and setup, the tracks and the start line.
using UnityEngine;
using static Wiring;

public static partial class Scene
{
    static void BuildStrip(UIController controller)
    {
        GameObject strip = controller.track;
        RaceTiming timing = Single(strip.AddComponent<RaceTiming>());
        controller.timing = timing;
        RaceSetup setup = Single(strip.AddComponent<RaceSetup>());
        controller.raceSetup = setup;
        setup.track = strip;
        timing.startingLine = Child(strip, "StartingLine").transform;
        timing.vehicleContact = new Transform[2];
    }
}
