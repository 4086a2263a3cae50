// The prefabs that the game loads with Resources.Load: the cars, their wheels, hoods and accessories,
// and the track accessories. Art is a blank placeholder: renderers carry blank materials.
using UnityEngine;
using static Wiring;

public static class Prefabs
{
    /// <summary>
    /// The order matters: Car takes each wheel's side and axle from its index here, with even
    /// indices on the left and the first two at the front, and the drag wheel asset names use the
    /// same four suffixes.
    /// </summary>
    static readonly string[] Corners = { "FL", "FR", "RL", "RR" };

    public static void Register()
    {
        Engine.MakingAssets = true;
        // One prefab for each entry of Vehicle.Vehicles, named by its resourceName so that
        // Resources.Load finds it by that name.
        foreach (Vehicle v in Vehicle.Vehicles) Car(v.resourceName, v.basePower, v.baseWeight, v.baseGrip, v.canHaveWrap);
        // Opponents' cars that are not for sale.
        Car("Brandon", 775, 1000, 4f, false);
        Car("BrandonStock", 350, 1200, 2f, false);

        // Fourteen sets times four corners gives 56 wheel assets; the "00" format pads the set
        // number, so set 3's front left is "03Whl Drag FL".
        for (int set = 1; set <= 14; set++)
        {
            foreach (string corner in Corners) Asset(set.ToString("00") + "Whl Drag " + corner, 2);
        }
        Asset("ScoopHoodMesh", 2);
        Asset("CowlHoodMesh", 2);
        Asset("BeadLock", 1);
        foreach (string art in new[] { "FireParticleFlameSheetMaterialSideExit", "DragWheel_Striped" })
        {
            Engine.RegisterResource(art, new Material { name = art });
        }
        foreach (string place in new[] { "Warehouse", "World", "CityStreet", "Airport" })
        {
            // Each place gets a root named TrackAccessories_ plus the place, which Lod gives its
            // Low, Medium and High children.
            Engine.RegisterResource("TrackAccessories_" + place, Lod(new GameObject("TrackAccessories_" + place)));
        }
        Engine.MakingAssets = false;
    }

    // A track's scenery in three levels of detail.
    public static GameObject Lod(GameObject scenery)
    {
        // The levels array holds the new children from low to high, and the same object is
        // returned so it can be registered inline.
        scenery.AddComponent<LOD>().levels = new[] { Child(scenery, "Low"), Child(scenery, "Medium"), Child(scenery, "High") };
        return scenery;
    }

    static void Asset(string name, int materials)
    {
        Engine.RegisterResource(name, Mesh(null, name, materials));
    }

    static GameObject Mesh(GameObject parent, string name, int materials)
    {
        GameObject mesh = parent == null ? new GameObject(name) : Child(parent, name);
        Material[] blank = new Material[materials];
        // Each material is named after the mesh plus its index, so a two-material "ScoopHoodMesh"
        // gets "ScoopHoodMesh0" and "ScoopHoodMesh1".
        for (int i = 0; i < materials; i++) blank[i] = new Material { name = name + i };
        mesh.AddComponent<MeshRenderer>().sharedMaterials = blank;
        return mesh;
    }

    static ParticleSystem Particles(GameObject parent, string path)
    {
        GameObject at = parent;
        // Each segment reuses an existing direct child of that name before making one, so a flame
        // path goes down through the Exhausts and SideExit objects Car already built.
        foreach (string name in path.Split('/')) at = at.transform.Find(name) != null ? at.transform.Find(name).gameObject : Child(at, name);
        at.AddComponent<ParticleSystemRenderer>();
        return at.AddComponent<ParticleSystem>();
    }

    static void Car(string name, float power, float weight, float grip, bool wrap)
    {
        GameObject car = new GameObject(name);
        GameObject cameras = Child(car, "Cameras");
        foreach (string view in new[] { "CameraHood", "CameraRoof", "CameraDriversAway", "CameraPassengers", "CameraPassengerAway", "CameraDrivers" })
        {
            Child<Camera>(cameras, view, false);
        }
        // Its z of 1.4 matches the front wheels; Racer.Tick subtracts this local z from the
        // starting line to place a remote car with its front wheels on the line.
        Transform contact = Child(car, "FrontWheelContact").transform;
        contact.localPosition = new Vector3(0f, -0.5f, 1.4f);

        GameObject body = Child(car, "Car");
        ApplyVehicleStyle style = car.AddComponent<ApplyVehicleStyle>();
        style.bodyRenderer = Mesh(body, "Body", 1).GetComponent<MeshRenderer>();
        // The main material is the body renderer's own blank material.
        style.mainMaterial = style.bodyRenderer.sharedMaterials[0];
        foreach (string part in new[] { "Hood_Stock", "Hood_Scoop", "Hood_Cowl", "Hood_Supercharger", "Spoiler_Stock", "Spoiler_Drag" })
        {
            Mesh(body, part, 1);
        }
        // Only cars flagged for wraps get the extra Body_Wrap mesh, with its TextureScaler pointed
        // at that mesh's renderer.
        if (wrap)
        {
            GameObject wrapMesh = Mesh(body, "Body_Wrap", 1);
            wrapMesh.AddComponent<TextureScaler>().rend = wrapMesh.GetComponent<MeshRenderer>();
        }

        Wheel[] wheels = new Wheel[4];
        for (int i = 0; i < 4; i++)
        {
            wheels[i] = Child<Wheel>(car, "wheel" + Corners[i]);
            // Index parity picks the side and an index below 2 the front axle: i = 0 (FL) sits at
            // (-0.8, -0.2, 1.4), i = 3 (RR) at (0.8, -0.2, -1.3).
            wheels[i].transform.localPosition = new Vector3(i % 2 == 0 ? -0.8f : 0.8f, -0.2f, i < 2 ? 1.4f : -1.3f);
            // Every wheel gets the same grip; Racer.Car reads it back through Axles.rearAxle as a
            // remote car's default grip.
            wheels[i].forwardGripFactor = grip;
            wheels[i].model = Mesh(wheels[i].gameObject, "Model", 2);
        }

        GameObject parachutes = Child(car, "ParachuteSystem", false);
        Child<ChuteDeployer>(Mesh(parachutes, "Parachutes", 1), "ChuteContainer", false);
        GameObject purge = Child(car, "PurgeSystem");
        Particles(purge, "Purge1");
        Particles(purge, "Purge2");
        // The exhaust pipes (side exits, zoomies) and their flames.
        GameObject exhausts = Child(car, "Exhausts"), zoomies = Child(exhausts, "Zoomies");
        // An inner SideExit mesh nests inside the outer one, which is why the flame paths below
        // address both "SideExit/Flamethrower" and "SideExit/SideExit/Flamethrower".
        Mesh(Mesh(exhausts, "SideExit", 1), "SideExit", 1);
        Mesh(zoomies, "ZoomieDriver", 1);
        Mesh(zoomies, "ZoomiePassenger", 1);
        foreach (string flame in new[] { "SideExit/Flamethrower", "SideExit/SideExit/Flamethrower", "Zoomies/ZoomieDriver/Flamethrower", "Zoomies/ZoomiePassenger/Flamethrower" })
        {
            Particles(car, "Exhausts/" + flame + "/FlamethrowerFire");
        }
        style.zoomies = car.transform.Find("Exhausts/Zoomies").gameObject;
        style.sideExit = car.transform.Find("Exhausts/SideExit").gameObject;
        style.wheelieBars = Mesh(car, "WheelieBars", 1);
        style.wheelieBars.SetActive(false);
        style.singleWheelieBar = Child(style.wheelieBars, "SingleWheelieParent", false);
        Mesh(style.singleWheelieBar, "SingleWheelieBar", 1);

        Rigidbody rigidbody = car.AddComponent<Rigidbody>();
        // Mass, maxPower and the rear grip are the numbers Racer.Car falls back on when a remote
        // car command gives none; power also sets maxTorque.
        rigidbody.mass = weight;
        Drivetrain drivetrain = car.AddComponent<Drivetrain>();
        drivetrain.maxPower = power;
        drivetrain.maxTorque = power;
        car.AddComponent<Axles>().allWheels = wheels;
        AxisCarController controls = car.AddComponent<AxisCarController>();
        car.AddComponent<CarDynamics>();
        car.AddComponent<SoundController>();
        car.AddComponent<AudioSource>().clip = new AudioClip { name = "purge" };
        MobileCarControllerProxy proxy = car.AddComponent<MobileCarControllerProxy>();
        proxy.car = body;
        proxy.contactPoint = contact;
        car.AddComponent<WheelieBar>().bar = style.wheelieBars.transform;
        car.AddComponent<PhotonView>();

        Dashboard dashboard = Child<Dashboard>(car, "Dashboard");
        dashboard.carController = controls;
        dashboard.drivetrain = drivetrain;
        dashboard.controllerProxy = proxy;

        // Wiring runs once the whole hierarchy and all its components exist, and the car is
        // registered last under its resource name.
        WireAll(car, false);
        Engine.RegisterResource(name, car);
    }
}
