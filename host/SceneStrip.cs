// The drag strip: the race's timing and setup, the start line with its beams, the tree and the
// timing boards beside the lanes, the tracks of each location and the race camera's start.
using UnityEngine;
using static Wiring;

public static partial class Scene
{
    static readonly string[] TreeBulbs = { "PreStage", "Stage", "Amber1", "Amber2", "Amber3", "Green", "Red" };

    static void BuildStrip(UIController controller)
    {
        GameObject strip = controller.track;
        RaceTiming timing = Single(strip.AddComponent<RaceTiming>());
        controller.timing = timing;
        RaceSetup setup = Single(strip.AddComponent<RaceSetup>());
        controller.raceSetup = setup;
        setup.track = strip;
        timing.vehicleContact = new Transform[2];

        // The cars wait 4 m behind the line; the front wheels break the pre-stage beam half a metre
        // before it and the stage beam on it. Distances are measured from the line.
        timing.startingLine = At(strip, "StartingLine", -72f);
        timing.preStagedBeam = At(strip, "PreStageBeam", -72.4f);
        timing.stagedBeam = At(strip, "StageBeam", -71.9f);
        setup.cameraStart = At(strip, "CameraStart", -84f);
        setup.cameraStart.localPosition += new Vector3(0f, 3f, 0f);

        GameObject tree = Child(strip, "Tree");
        timing.leftLights = new GameObject[TreeBulbs.Length];
        timing.rightLights = new GameObject[TreeBulbs.Length];
        for (int i = 0; i < TreeBulbs.Length; i++)
        {
            timing.leftLights[i] = Child<MeshRenderer>(tree, "Left" + TreeBulbs[i]).gameObject;
            timing.rightLights[i] = Child<MeshRenderer>(tree, "Right" + TreeBulbs[i]).gameObject;
        }
        setup.redline = Child(controller.tachometer.gameObject, "Redline");
        controller.leftTimingBoard = Child<UILabel>(strip, "LeftBoard");
        controller.rightTimingBoard = Child<UILabel>(strip, "RightBoard");

        // The dragways' scenery; the street, warehouse, world and airport scenery loads when a race there starts.
        setup.trackCity = Child(strip, "City");
        setup.trackCity.AddComponent<LOD>().levels = new[] { Child(setup.trackCity, "Low"), Child(setup.trackCity, "Medium"), Child(setup.trackCity, "High") };
    }

    static Transform At(GameObject parent, string name, float z)
    {
        Transform t = Child(parent, name).transform;
        t.localPosition = new Vector3(0f, 0f, z);
        return t;
    }
}
