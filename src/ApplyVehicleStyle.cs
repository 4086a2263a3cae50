/*
 * Dresses a vehicle model from a Style. It collects hood, spoiler, wrap, wheel-holder and
 * exhaust-flame objects from the model's child hierarchy, then shows or hides parts to match the
 * style's options. It also swaps in wheel prefabs loaded by name from Resources and recolors the
 * body, hood and spoiler materials. SetAccessories is the entry point: it stores the style,
 * rescans the hierarchy, applies visibility and wheels, deserializes wrap data and optionally
 * recolors. The public SetColor reads and writes the stored style, so SetAccessories must run
 * before it. mainMaterial is shared state, and each recolor path updates it before the hood and
 * spoiler helpers read its color.
 */
using UnityEngine;
using System;

public class ApplyVehicleStyle : MonoBehaviour 
{
    /// <summary>
    /// Body paint material. Hoods and the stock spoiler copy its color, and the recolor paths
    /// replace it with whichever material ends up in the body slot.
    /// </summary>
    public Material mainMaterial;
    public Material alternativeMaterial;
    /// <summary>
    /// When true, recoloring clones mainMaterial into a fresh material for the body slot instead of
    /// editing the material already there.
    /// </summary>
    public bool useAlternativeMaterial = false;
    /// <summary>
    /// Name of a Resources texture that is loaded onto the stock hood and stock spoiler in place of
    /// their own texture.
    /// </summary>
    public string noTextureReplacementColor = "White";
    public MeshRenderer bodyRenderer;
    /// <summary>
    /// Slot in bodyRenderer's material array that holds the paint; it must be within that array's
    /// length.
    /// </summary>
    public int materialIndex;

    public bool showScoop;
    public bool showWheelieBars;
    public bool showParachutes;

    /// <summary>
    /// Copied from the style in SetAccessories; matte wins over extra gloss when both are set.
    /// </summary>
    public bool isMatte = false;
    public bool isExtraGloss = false;

    /// <summary>
    /// Not taken from the style here; when true, SetupWheels darkens all four wheels.
    /// </summary>
    public bool isBlackWheels = false;
    public GameObject wheelieBars;
    public GameObject singleWheelieBar;

    /// <summary>
    /// Rebuilt on each LoadStyleComponents call from children of the Car object whose names contain
    /// Hood or Spoiler.
    /// </summary>
    public GameObject[] hoods;
    public GameObject[] spoilers;

    /// <summary>
    /// Two entries each, filled by LoadStyleComponents; an entry stays null if its path is not
    /// found.
    /// </summary>
    public ParticleSystem[] zoomieFlames;
	public ParticleSystem[] sideExitFlames;

    public GameObject leftFront;
    public GameObject rightFront;
    public GameObject leftRear;
    public GameObject rightRear;

    /// <summary>
    /// Wheel holder objects; each holder's first child is the wheel model that SetupWheels
    /// replaces.
    /// </summary>
    public GameObject leftFrontHolder;
    public GameObject rightFrontHolder;
    public GameObject leftRearHolder;
    public GameObject rightRearHolder;

    /// <summary>
    /// Only toggled by SetAccessories when already assigned; LoadStyleComponents does not look
    /// these two up.
    /// </summary>
    public GameObject zoomies;
    public GameObject sideExit;
    public GameObject parachutes;

    /// <summary>
    /// Hood meshes created on first use under Hood_Scoop and Hood_Cowl and cached so that later
    /// calls reuse them.
    /// </summary>
    public GameObject tempHoodScoop;
	public GameObject tempHoodCowl;
    public TextureScaler scoopHoodWrapControl;
	public TextureScaler cowlHoodWrapControl;
    public TextureScaler hoodWrapControl;

    public GameObject wrapMesh;
    public TextureScaler wrapControl;

    public Vehicle parentVehicle;
    /// <summary>
    /// Extra renderers that take the body color through SetBodyPartColors; each must carry a
    /// MeshRenderer.
    /// </summary>
    public GameObject[] bodyParts;
    public Style style;

    void Start()
    {
    }

    /// <summary>
    /// Reports the current paint color, which follows whichever material the last recolor stored in
    /// mainMaterial.
    /// </summary>
    public Color Color
    {
        get
        {
            return mainMaterial.color;
        }
    }

    /// <summary>
    /// Rescans the hierarchy on every call so arrays and references match the current model. It
    /// requires children named Car, wheelFL, wheelFR, wheelRL and wheelRR, because Find returns
    /// null for a missing child and the following member access would throw.
    /// </summary>
    public void LoadStyleComponents()
    {
        hoods = new GameObject[] { };
        spoilers = new GameObject[] { };

        // A child whose name contains both Hood and Spoiler lands in both arrays.
        foreach (Transform child in transform.Find("Car"))
        {
            if (child.name.Contains("Hood"))
            {
                hoods = Utility.AddToGameObjectArray(child.gameObject, hoods);
            }

            if (child.name.Contains("Spoiler"))
            {
                spoilers = Utility.AddToGameObjectArray(child.gameObject, spoilers);
            }
        }
    
        wrapMesh = Utility.FindChild(gameObject, "_Wrap", true, true);
        if (wrapMesh != null)
        {
            wrapControl = wrapMesh.GetComponent<TextureScaler>();
        }
        
        // A wrap mesh without its own TextureScaler gets one, and its renderer receives a copy of
        // its first material so wrap edits do not change the material it started with.
        if (wrapControl == null && wrapMesh != null)
        {
            wrapControl = wrapMesh.AddComponent<TextureScaler>();
            Material cloneMat = new Material(wrapControl.rend.materials[0]);
            wrapControl.rend.material = cloneMat;
            Debug.Log("SET CLONE MATERIAL");
        }

        if (wrapMesh)
        {
            Debug.Log("WRAP MESH!! " + wrapMesh.name);
        }
        else
        {
            Debug.Log("NO WRAP MESH!!");
        }

        // Parachutes are only picked up when present; otherwise the field keeps its previous
        // value.
        if (transform.Find("ParachuteSystem"))
        {
            parachutes =  transform.Find("ParachuteSystem").gameObject;
        }

        leftFrontHolder = transform.Find("wheelFL").gameObject;
        rightFrontHolder = transform.Find("wheelFR").gameObject;
        leftRearHolder = transform.Find("wheelRL").gameObject;
        rightRearHolder = transform.Find("wheelRR").gameObject;

        // Reset to two nulls before the lookups, so a failed lookup leaves null entries rather
        // than ones from an earlier scan.
        zoomieFlames = new ParticleSystem[] { null, null };
		sideExitFlames = new ParticleSystem[] { null, null };

        // Each chain of Find calls throws NullReferenceException as soon as one step is missing.
        // The empty catch stops the scan there, so entries set before the failure stay filled and
        // later ones stay null.
        try
        {
			sideExitFlames[0] = transform.Find("Exhausts").Find("SideExit").Find("Flamethrower").Find("FlamethrowerFire").GetComponent<ParticleSystem>();
			// Each side-exit flame renderer gets its own copy of the loaded flame material.
			sideExitFlames[0].GetComponent<ParticleSystemRenderer>().material = new Material((Material)Resources.Load("FireParticleFlameSheetMaterialSideExit")); //<--patch flamesheet for particle
			sideExitFlames[1] = transform.Find("Exhausts").Find("SideExit").Find("SideExit").Find("Flamethrower").Find("FlamethrowerFire").GetComponent<ParticleSystem>();
			sideExitFlames[1].GetComponent<ParticleSystemRenderer>().material = new Material((Material)Resources.Load("FireParticleFlameSheetMaterialSideExit")); //<--patch flamesheet for particle
			zoomieFlames[0] = transform.Find("Exhausts").Find("Zoomies").Find("ZoomieDriver").Find("Flamethrower").Find("FlamethrowerFire").GetComponent<ParticleSystem>();
            zoomieFlames[1] = transform.Find("Exhausts").Find("Zoomies").Find("ZoomiePassenger").Find("Flamethrower").Find("FlamethrowerFire").GetComponent<ParticleSystem>();
        }
        catch
        {
        }
    }

    public void ApplyStyle()
    {

    }

    /// <summary>
    /// Applies a style and always recolors the body afterwards.
    /// </summary>
    public void SetAccessories(Style style)
    {
        SetAccessories(style, true);
    }

    /// <summary>
    /// Order matters here. All hoods and spoilers are hidden, then the stock hood, supercharger and
    /// chosen spoiler are shown and wrap data is loaded. SetHoodColor then shows the chosen hood
    /// and recolors it. The body color comes last and only when forceColor is true, so passing
    /// false keeps the current paint.
    /// </summary>
    public void SetAccessories(Style style, bool forceColor)
    {
        this.style = style;
        LoadStyleComponents();

        isMatte = style.isMatte;
        isExtraGloss = style.isExtraGloss;

        foreach (GameObject item in hoods)
        {
            item.SetActive(false);
        }
        foreach (GameObject item in spoilers)
        {
            item.SetActive(false);
        }
        // The stock hood is switched on here regardless of style.Hood; SetHoodColor later switches
        // on the hood named by style.Hood.
        foreach (GameObject item in hoods)
        {
            if (item.name.Contains("Stock"))
            {
                item.SetActive(true);
            }
        }

        // Wheels are only rebuilt when the style names a wheelset.
        if (style.Wheels != null)
        {
            SetupWheels();
        }

        if (zoomies != null)
        {
            zoomies.SetActive(false);
        }

        if (sideExit != null)
        {
            sideExit.SetActive(false);
        }

        if (style.HasZoomies && zoomies != null)
        {
            zoomies.SetActive(true);
        }

        if (style.HasSideExit && sideExit != null)
        {
            sideExit.SetActive(true);
        }

        // Null or empty spoiler and hood names are normalized to Stock and written back into the
        // style object.
        if (style.Spoiler == null || style.Spoiler.Length == 0)
        {
            style.Spoiler = "Stock";
        }

        if (style.Hood == null || style.Hood.Length == 0)
        {
            style.Hood = "Stock";
        }

        if (parachutes != null)
        {
            if (style.HasParachutes)
            {
                parachutes.SetActive(true);
            }
            else
            {
                parachutes.SetActive(false);
            }
        }

        // A supercharger is only shown with the stock hood; every hood child with Supercharger in
        // its name is switched on.
        if (style.Hood == "Stock" && style.HasSupercharger)
        {
            foreach (GameObject item in hoods)
            {
                if (item.name.Contains("Supercharger"))
                {
                    item.SetActive(true);
                }
            }
        }

        if (style.Spoiler != null)
        {
            foreach (GameObject item in spoilers)
            {
                // Spoiler children are matched by exact name: a style Spoiler of Wing selects the
                // child Spoiler_Wing, and with no match no spoiler is shown.
                if (item.name == "Spoiler_" + style.Spoiler)
                {

                    item.SetActive(true);
                }
            }
        }


        // Wrap data is only applied when both a wrap controller and non-empty data exist;
        // otherwise the wrap is left as it was.
        if (wrapControl != null && style.wrapData != null && style.wrapData.Length > 0)
        {
            wrapControl.Deserialize(style.wrapData);
            Debug.Log("Deserialized wrap in ApplyVehicleStyle: " + style.wrapData);
        }
        else
        {
            Debug.Log("Didn't deserialize: " + style.wrapData);
            if (wrapControl == null)
            {
                Debug.Log("WrapControl was null!");
            }
        }


        // Both helpers read mainMaterial, which still holds the previous paint at this point. When
        // forceColor is set, SetColor below updates mainMaterial and runs them again.
        SetHoodColor();
        SetSpoilerColor();

        // Either flag switches the bars on. The single bar is used only when the model has a
        // SingleWheelieParent child: the double bar's own mesh is hidden and that child shown.
        // Otherwise the double mesh is shown and the single child hidden.
        if (wheelieBars != null && (style.HasWheelieBar || style.HasSingleWheelieBar))
        {
            Debug.Log("Figuring out wheelie bars");
            wheelieBars.SetActive(style.HasWheelieBar || style.HasSingleWheelieBar);

            if (style.HasSingleWheelieBar && wheelieBars.gameObject.transform.FindChild("SingleWheelieParent"))
            {
                Debug.Log("Showing single");
                wheelieBars.GetComponent<MeshRenderer>().enabled = false;
                wheelieBars.gameObject.transform.FindChild("SingleWheelieParent").gameObject.SetActive(true);
            }
            else
            {
                Debug.Log("Showing double");
                wheelieBars.GetComponent<MeshRenderer>().enabled = true;
                if (wheelieBars.gameObject.transform.FindChild("SingleWheelieParent"))
                {
                    wheelieBars.gameObject.transform.FindChild("SingleWheelieParent").gameObject.SetActive(false);
                }
            }
        }
        else if (!style.HasWheelieBar && wheelieBars != null)
        {
            // With both flags off, the bars are hidden.
            wheelieBars.SetActive(false);
        }
        
        if (forceColor)
        {
            SetColor();
        }


    }

    /// <summary>
    /// Textures the stock spoiler with the replacement texture and paints it with mainMaterial's
    /// current color; other spoilers keep their look.
    /// </summary>
    private void SetSpoilerColor()
    {
        foreach (GameObject item in spoilers)
        {
            if (item.name == "Spoiler_Stock")
            {
                item.GetComponent<Renderer>().materials[0].mainTexture = (Texture2D)Resources.Load(noTextureReplacementColor);
                item.GetComponent<Renderer>().materials[0].color = mainMaterial.color;
            }
        }
    }

    /// <summary>
    /// Reflection is 0.3 by default, 0 for matte and 0.8 for extra gloss. Spoilers with a renderer
    /// get it as _Reflection. Each hood is treated by name: the stock hood is retextured and
    /// painted, while the scoop and cowl hoods get a cached extra mesh painted through
    /// _DiffuseColor and _ReflectionStrength and wrapped from style.wrapData.
    /// </summary>
    private void SetHoodColor()
    {
        float reflection = 0.3f;
        if (isMatte)
        {
            reflection = 0.0f;
        }
        else if (isExtraGloss)
        {
            reflection = 0.8f;
        }
        else
        {
            reflection = 0.3f;
        }

        for (int i = 0; i < spoilers.Length; i++)
        {
            GameObject item = spoilers[i];
            Renderer rend = item.GetComponent<Renderer>();

            if (rend)
            {
                if (reflection == 0.1f)
                {
                     rend.materials[0].SetFloat("_Reflection", 0.3f);
                }
                else
                {
                     rend.materials[0].SetFloat("_Reflection", reflection);
                }
            }
        }

        // Also switches on the hood named by style.Hood, so Scoop selects Hood_Scoop; no hood is
        // switched off here.
        for (int i = 0; i < hoods.Length; i++)
        {
            GameObject item = hoods[i];
            if (item.name == "Hood_" + style.Hood)
            {
                item.SetActive(true);
            }
         
            if (item.name == "Hood_Stock")
            {
                item.GetComponent<Renderer>().materials[0].mainTexture = (Texture2D)Resources.Load(noTextureReplacementColor);
                item.GetComponent<Renderer>().materials[0].color = mainMaterial.color;
                // The default 0.3 is lowered to 0.1 on the stock hood, while matte 0 and gloss 0.8
                // pass through unchanged.
                item.GetComponent<Renderer>().materials[0].SetFloat("_Reflection", reflection == 0.3f ? 0.1f : reflection);
            }
            else if (item.name == "Hood_Scoop")
            {
                // Created once and parented with an identity local transform, so it sits exactly
                // on the scoop hood and shares its layer; later calls skip straight to recoloring.
                if (tempHoodScoop == null)
                {
                    tempHoodScoop = (GameObject)Instantiate(Resources.Load("ScoopHoodMesh"));
                    tempHoodScoop.transform.parent = item.transform;
                    tempHoodScoop.transform.localScale = new Vector3(1, 1, 1);
                    tempHoodScoop.transform.localPosition = new Vector3(0, 0, 0);
                    tempHoodScoop.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    tempHoodScoop.layer = item.layer;
                    tempHoodScoop.AddComponent<TextureScaler>();
                }

                tempHoodScoop.GetComponent<Renderer>().materials[0].SetColor("_DiffuseColor", mainMaterial.color);
                tempHoodScoop.GetComponent<Renderer>().materials[0].SetFloat("_ReflectionStrength", reflection);
                scoopHoodWrapControl = tempHoodScoop.GetComponent<TextureScaler>();
                scoopHoodWrapControl.materialIndex = 0;
                // The scoop mesh paints and wraps material slot 0.
                scoopHoodWrapControl.Deserialize(style.wrapData);
            }
			else if(item.name == "Hood_Cowl")
			{
                if (tempHoodCowl == null)
				{
					tempHoodCowl = (GameObject)Instantiate(Resources.Load("CowlHoodMesh"));
					tempHoodCowl.transform.parent = item.transform;
					tempHoodCowl.transform.localScale = new Vector3(1, 1, 1);
					tempHoodCowl.transform.localPosition = new Vector3(0, 0, 0);
					tempHoodCowl.transform.localRotation = Quaternion.Euler(0, 0, 0);
					tempHoodCowl.layer = item.layer;
					tempHoodCowl.AddComponent<TextureScaler>();
					// The cowl mesh paints and wraps material slot 1, so its renderer must have at
					// least two materials.
					tempHoodCowl.GetComponent<TextureScaler>().materialIndex = 1;
				}

				tempHoodCowl.GetComponent<Renderer>().materials[1].SetColor("_DiffuseColor", mainMaterial.color);
				tempHoodCowl.GetComponent<Renderer>().materials[1].SetFloat("_ReflectionStrength", reflection);
				cowlHoodWrapControl = tempHoodCowl.GetComponent<TextureScaler>();
				cowlHoodWrapControl.materialIndex = 1;
				cowlHoodWrapControl.Deserialize(style.wrapData);
			}
        }
    }

    /// <summary>
    /// Replaces all four wheel models with prefabs named from the wheelset ID and keeps each old
    /// model's local position and rotation. It then applies bead locks, slicks and black or colored
    /// rims, and hands the new models to each holder's Wheel component.
    /// </summary>
    private void SetupWheels()
    {
        string wheelset = style.Wheels;
        // One-digit IDs are zero-padded, so 3 becomes 03 and loads 03Whl Drag FL. A non-empty
        // newWheels overrides Wheels and is padded the same way.
        wheelset = wheelset.Length == 1 ? "0" + wheelset : wheelset;
        Debug.Log("Wheelset ID: " + wheelset);
        if (wheelset == string.Empty)
        {
            wheelset = "01";
        }

        if(style.newWheels != string.Empty && style.newWheels != null)
        {
            Debug.Log("NEW WHEELS: " + style.newWheels);
            wheelset = style.newWheels;
            wheelset = wheelset.Length == 1 ? "0" + wheelset : wheelset;
        }

        // IDs above 7 use the wide wheel scales below, so 08 gives true and 07 gives false; a
        // non-numeric ID makes int.Parse throw FormatException.
        bool onFatty = int.Parse(wheelset) > 7 ? true : false;

        // Old transforms are captured before Destroy so the new models can take over the same
        // local pose.
        Vector3 oldLeftFrontScale = leftFrontHolder.transform.GetChild(0).localScale;
        Vector3 oldLeftFrontLocalPosition = leftFrontHolder.transform.GetChild(0).localPosition;
        Quaternion oldLeftFrontRotation = leftFrontHolder.transform.GetChild(0).localRotation;

        Vector3 oldRigthFrontScale = rightFrontHolder.transform.GetChild(0).localScale;
        Vector3 oldRigthFrontLocalPosition = rightFrontHolder.transform.GetChild(0).localPosition;
        Quaternion oldRightFrontRotation = rightFrontHolder.transform.GetChild(0).localRotation;

        Vector3 oldLeftRearScale = leftRearHolder.transform.GetChild(0).localScale;
        Vector3 oldLeftRearLocalPosition = leftRearHolder.transform.GetChild(0).localPosition;
        Quaternion oldLeftRearRotation = leftRearHolder.transform.GetChild(0).localRotation;

        Vector3 oldRightRearScale = rightRearHolder.transform.GetChild(0).localScale;
        Vector3 oldRightRearLocalPosition = rightRearHolder.transform.GetChild(0).localPosition;
        Quaternion oldRightRearRotation = rightRearHolder.transform.GetChild(0).localRotation;

        // Unity defers Destroy to the end of the frame, but the values needed were already copied
        // above.
        Destroy(leftFrontHolder.transform.GetChild(0).gameObject);
        Destroy(rightFrontHolder.transform.GetChild(0).gameObject);
        Destroy(leftRearHolder.transform.GetChild(0).gameObject);
        Destroy(rightRearHolder.transform.GetChild(0).gameObject);

        GameObject leftFrontWheel = (GameObject)Instantiate(Resources.Load(wheelset + "Whl Drag FL"));
        GameObject rightFrontWheel = (GameObject)Instantiate(Resources.Load(wheelset + "Whl Drag FR"));
        GameObject leftRearWheel = (GameObject)Instantiate(Resources.Load(wheelset + "Whl Drag RL"));
        GameObject rightRearWheel = (GameObject)Instantiate(Resources.Load(wheelset + "Whl Drag RR"));

        leftFrontWheel.transform.parent = leftFrontHolder.transform;
        rightFrontWheel.transform.parent = rightFrontHolder.transform;
        leftRearWheel.transform.parent = leftRearHolder.transform;
        rightRearWheel.transform.parent = rightRearHolder.transform;
       

        // Wide front wheels are stretched mostly on x (2.175 against 1.26), and wide rears less
        // so; regular wheels use a uniform 1.5.
        if (onFatty)
        {
            leftFrontWheel.transform.localScale = new Vector3(2.175f, 1.26f, 1.26f); ;
            rightFrontWheel.transform.localScale = new Vector3(2.175f, 1.26f, 1.26f); ;

            leftRearWheel.transform.localScale = new Vector3(1.065f, 1.308f, 1.308f);
            rightRearWheel.transform.localScale = new Vector3(1.065f, 1.308f, 1.308f);
        }
        else
        {
            leftFrontWheel.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f); ;
            rightFrontWheel.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f); ;

            leftRearWheel.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            rightRearWheel.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }

        leftFrontWheel.transform.localPosition = oldLeftFrontLocalPosition;
        rightFrontWheel.transform.localPosition = oldRigthFrontLocalPosition;

        leftRearWheel.transform.localPosition = oldLeftRearLocalPosition;
        rightRearWheel.transform.localPosition = oldRightRearLocalPosition;

        leftFrontWheel.transform.localRotation = oldLeftFrontRotation;
        rightFrontWheel.transform.localRotation = oldRightFrontRotation;

        leftRearWheel.transform.localRotation = oldLeftRearRotation;
        rightRearWheel.transform.localRotation = oldRightRearRotation;

        leftFrontWheel.layer = leftFrontHolder.layer;
        rightFrontWheel.layer = rightFrontHolder.layer;
        leftRearWheel.layer = leftRearHolder.layer;
        rightRearWheel.layer = rightRearHolder.layer;

        // Bead locks and slicks go on the rear pair only; black covers all four wheels, and
        // colored fronts and rears are set per pair.
        if (style.hasBeadLocks)
        {
            CreateBeadLock(leftRearWheel, -1, onFatty);
            CreateBeadLock(rightRearWheel, 1, onFatty);
        }

        if (style.hasSlicks)
        {
            MakeWheelSlick(leftRearWheel);
            MakeWheelSlick(rightRearWheel);
        }

        if (isBlackWheels)
        {
            MakeWheelBlack(leftFrontWheel);
            MakeWheelBlack(rightFrontWheel);
            MakeWheelBlack(leftRearWheel);
            MakeWheelBlack(rightRearWheel);
        }

        if (style.hasColoredFronts)
        {
            MakeWheelColored(leftFrontWheel, style.frontWheelColor);
            MakeWheelColored(rightFrontWheel, style.frontWheelColor);
        }

        if (style.hasColoredRears)
        {
            MakeWheelColored(leftRearWheel, style.rearWheelColor);
            MakeWheelColored(rightRearWheel, style.rearWheelColor);
        }

        // Only the left-front holder is checked; the other three holders are expected to carry a
        // Wheel component as well.
        if (leftFrontHolder.GetComponent<Wheel>() != null)
        {
            leftFrontHolder.GetComponent<Wheel>().model = leftFrontWheel;
            rightFrontHolder.GetComponent<Wheel>().model = rightFrontWheel;
            leftRearHolder.GetComponent<Wheel>().model = leftRearWheel;
            rightRearHolder.GetComponent<Wheel>().model = rightRearWheel;
        }
    }

    /// <summary>
    /// Sets slot 0 to dark gray with a mid-gray specular and no gloss. Renderer.materials returns a
    /// new array, so the edited array is assigned back.
    /// </summary>
    private void MakeWheelBlack(GameObject wheel)
    {
        Material[] mats = new Material[wheel.GetComponent<Renderer>().materials.Length];
        wheel.GetComponent<Renderer>().materials.CopyTo(mats, 0);

        mats[0].SetFloat("_Reflection", 0.4f);
        mats[0].SetColor("_Color", new Color(0.15f, 0.15f, 0.15f));
        mats[0].SetColor("_SpecColor", new Color(0.5f, 0.5f, 0.5f));
        mats[0].SetFloat("_Gloss", 0.0f);

        wheel.GetComponent<Renderer>().materials = mats;
    }

    /// <summary>
    /// Same as MakeWheelBlack but puts the given color in slot 0.
    /// </summary>
    private void MakeWheelColored(GameObject wheel, Color color)
    {
        Material[] mats = new Material[wheel.GetComponent<Renderer>().materials.Length];
        wheel.GetComponent<Renderer>().materials.CopyTo(mats, 0);

        mats[0].SetFloat("_Reflection", 0.4f);
        mats[0].SetColor("_Color", color);
        mats[0].SetColor("_SpecColor", new Color(0.5f, 0.5f, 0.5f));
        mats[0].SetFloat("_Gloss", 0.0f);

        wheel.GetComponent<Renderer>().materials = mats;
    }

    /// <summary>
    /// Replaces slot 1 with the DragWheel_Striped resource, so the wheel renderer must have at
    /// least two materials; assigning the array back is what makes the swap take effect.
    /// </summary>
    private void MakeWheelSlick(GameObject wheel)
    {
        Material[] mats = new Material[wheel.GetComponent<Renderer>().materials.Length];
        wheel.GetComponent<Renderer>().materials.CopyTo(mats, 0);
        Material newMat = (Material)Resources.Load("DragWheel_Striped");
        mats[1] = newMat;
        wheel.GetComponent<Renderer>().materials = mats;
    }

    /// <summary>
    /// modifier is -1 for the left wheel and 1 for the right, mirroring the lock across the hub. A
    /// regular wheel places it at x = ±0.175, and a wide one at ±0.251 with a smaller scale.
    /// </summary>
    private void CreateBeadLock(GameObject wheel, int modifier, bool onFatty)
    {
        GameObject lockObject = (GameObject)Instantiate(Resources.Load("BeadLock"));
        lockObject.GetComponent<Renderer>().material.color = style.beadLockColor;
        lockObject.transform.parent = wheel.transform;
        if (!onFatty)
        {
            lockObject.transform.localPosition = new Vector3(0.175f * modifier, 0.0f, 0.0f);
            lockObject.transform.localRotation = Quaternion.Euler(0, 90.0f, -180.0f);
            lockObject.transform.localScale = new Vector3(0.244f, 0.244f, 0.281144f);
        }
        else
        {
            lockObject.transform.localPosition = new Vector3(0.251f * modifier, 0.0f, 0.0f);
            lockObject.transform.localRotation = Quaternion.Euler(0, 90.0f, -180.0f);
            lockObject.transform.localScale = new Vector3(0.22f, 0.22f, 0.22f);
        }
        lockObject.layer = wheel.layer;
    }

    /// <summary>
    /// Stores the new color in the style, then recolors the wrap, body parts, body material slot,
    /// hood and spoiler; it needs a style already set by SetAccessories.
    /// </summary>
    public void SetColor(Color color)
    {
        style.Color = color;
        // Body reflection is 0.1 by default, 0 for matte and 0.8 for extra gloss, while the wrap
        // gets only 0 for matte and 0.2 otherwise.
        float reflection = 0.1f;

        if (isMatte)
        {
            reflection = 0.0f;
        }
        else if (isExtraGloss)
        {
            reflection = 0.8f;
        }
        else
        {
            reflection = 0.1f;
        }

        if (wrapControl != null && wrapControl.rend != null)
        {
            if (reflection == 0.0f)
            {
                wrapControl.rend.material.SetFloat("_ReflectionStrength", 0f);
            }
            else
            {
                wrapControl.rend.material.SetFloat("_ReflectionStrength", 0.2f);
            }
            
        }
        
        SetBodyPartColors(style.Color, reflection);

        // A fresh clone of mainMaterial goes into slot materialIndex and becomes mainMaterial, so
        // the Color property and the hood and spoiler helpers pick up the new paint.
        if (useAlternativeMaterial && bodyRenderer != null)
        {
            alternativeMaterial = new Material(mainMaterial);
            Material[] mats = new Material[bodyRenderer.materials.Length];
            bodyRenderer.materials.CopyTo(mats, 0);

            alternativeMaterial.color = color;

            mats[materialIndex] = alternativeMaterial;
            mainMaterial = alternativeMaterial;
            alternativeMaterial.SetFloat("_Reflection", reflection);

            bodyRenderer.materials = mats;
            SetHoodColor();
            SetSpoilerColor();
        }
        else
        {
            // Without the alternative material, the material already in the body slot is recolored
            // in place and adopted as mainMaterial.
            Material[] mats = new Material[bodyRenderer.materials.Length];
            bodyRenderer.materials.CopyTo(mats, 0);

            alternativeMaterial = mats[materialIndex];

            alternativeMaterial.color = color;
            alternativeMaterial.SetFloat("_Reflection", reflection);
            mats[materialIndex] = alternativeMaterial;

            mainMaterial = alternativeMaterial;
            bodyRenderer.materials = mats;

            // Hood and spoiler run after mainMaterial is updated, because they copy its color.
            SetHoodColor();
            SetSpoilerColor();
        }
    }

    /// <summary>
    /// Reapplies style.Color with the current finish. Unlike the public overload, the
    /// non-alternative path edits mainMaterial itself instead of the material in the body slot.
    /// </summary>
    private void SetColor()
    {
        float reflection = 0.1f;

        if (isMatte)
        {
            reflection = 0.0f;
        }
        else if (isExtraGloss)
        {
            reflection = 0.8f;
        }
        else
        {
            reflection = 0.1f;
        }

        if (wrapControl != null && wrapControl.rend != null)
        {
            if (reflection == 0.0f)
            {
                wrapControl.rend.material.SetFloat("_ReflectionStrength", 0f);
            }
            else
            {
                wrapControl.rend.material.SetFloat("_ReflectionStrength", 0.2f);
            }
           
        }

        SetBodyPartColors(style.Color, reflection);

       

        if (useAlternativeMaterial && bodyRenderer != null)
        {
            alternativeMaterial = new Material(mainMaterial);
            Material[] mats = new Material[bodyRenderer.materials.Length];
            bodyRenderer.materials.CopyTo(mats, 0);

            alternativeMaterial.color = style.Color;

            alternativeMaterial.SetFloat("_Reflection", reflection);

            mats[materialIndex] = alternativeMaterial;

            mainMaterial = alternativeMaterial;
            bodyRenderer.materials = mats;

            SetHoodColor();
            SetSpoilerColor();
        }
        else
        {
            mainMaterial.SetFloat("_Reflection", reflection);
            mainMaterial.color = style.Color;
            SetHoodColor();
            SetSpoilerColor();
        }
    }
    /// <summary>
    /// Each body part's MeshRenderer gets its own material instance through .material, colored and
    /// given the reflection as _ReflectionStrength; an empty array changes nothing.
    /// </summary>
    public void SetBodyPartColors(Color color, float reflection)
    {
        foreach (GameObject bodyPart in bodyParts)
        {
            Debug.Log("Setting body part color");
            bodyPart.GetComponent<MeshRenderer>().material.color = color;
            bodyPart.GetComponent<MeshRenderer>().material.SetFloat("_ReflectionStrength", reflection);
        }
    }
}
