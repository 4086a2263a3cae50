// The drag strip: the race's timing and setup, the start line with its beams, the tree and the
// timing boards beside the lanes, the tracks of each location, the race camera and its start.
using UnityEngine;
using static Wiring;

public static partial class Scene
{
    static readonly string[] TreeBulbs = { "PreStage", "Stage", "Amber1", "Amber2", "Amber3", "Green", "Red" };

    static void BuildStrip(UIController controller)
    {
        GameObject strip = controller.track = new GameObject("Track");
        GameObject carCamera = controller.carCamera = new GameObject("CarCamera");
        carCamera.AddComponent<Camera>();
        carCamera.AddComponent<AudioListener>();
        Single(carCamera.AddComponent<CarCameras>());
        RaceTiming timing = Single(strip.AddComponent<RaceTiming>());
        RaceSetup setup = Single(strip.AddComponent<RaceSetup>());
        setup.track = strip;
        timing.vehicleContact = new Transform[2];

        // The cars wait 4 m behind the line; the front wheels break the pre-stage beam half a metre
        // before it and the stage beam on it. Distances are measured from the line.
        timing.startingLine = At(strip, "StartingLine", -72f);
        timing.preStagedBeam = At(strip, "PreStageBeam", -72.5f);
        timing.stagedBeam = At(strip, "StageBeam", -72f);
        // The camera starts 12 m behind the line and 3 m up.
        setup.cameraStart = At(strip, "CameraStart", -84f);
        setup.cameraStart.localPosition += new Vector3(0f, 3f, 0f);

        GameObject tree = Child(strip, "Tree");
        // The bulb arrays follow TreeBulbs' order on both sides, so the same index is the same
        // bulb in each lane, e.g. 5 is Green. Reordering TreeBulbs reorders what every index
        // means.
        timing.leftLights = new GameObject[TreeBulbs.Length];
        timing.rightLights = new GameObject[TreeBulbs.Length];
        for (int i = 0; i < TreeBulbs.Length; i++)
        {
            timing.leftLights[i] = Child<MeshRenderer>(tree, "Left" + TreeBulbs[i]).gameObject;
            timing.rightLights[i] = Child<MeshRenderer>(tree, "Right" + TreeBulbs[i]).gameObject;
        }
        controller.leftTimingBoard = Child<UILabel>(strip, "LeftBoard");
        controller.rightTimingBoard = Child<UILabel>(strip, "RightBoard");

        // The dragways' scenery; the street, warehouse, world and airport scenery loads when a race there starts.
        setup.trackCity = Prefabs.Lod(Child(strip, "City"));
    }

    static Transform At(GameObject parent, string name, float z)
    {
        Transform t = Child(parent, name).transform;
        t.localPosition = new Vector3(0f, 0f, z);
        return t;
    }
}
