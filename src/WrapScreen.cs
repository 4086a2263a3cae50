/*
 * Runs the vehicle wrap editor, starting by filling a grid with one button per wrap texture. The
 * player steps through thumbnails for a top layer (1) and a bottom layer (2), and the chosen
 * textures, colors and slider values go to the controller on wrapControl; the top layer also goes
 * to the hood controls. On enable, the vehicle's saved wrap data is loaded into the controllers
 * and shown in the thumbnails. On disable, the controller is serialized back to the vehicle and
 * saved.
 */
using System;
using UnityEngine;

public class WrapScreen : MonoBehaviour {
	
	public SetWrapProperties wrapControl;
	
	/// <summary>
	/// Names of the thumbnails currently shown; the Next and Previous methods step from these.
	/// </summary>
	public string currentTop = "None_thumb";
	public string currentBottom = "None_thumb";
	
	public GameObject topHighlight;
	public GameObject bottomHighlight;
	
	/// <summary>
	/// The last color applied to a layer. SetColor skips the picker color when it equals this
	/// value, so picking white before any other color applies nothing.
	/// </summary>
	Color currentColor = Color.white;
	
	public static WrapScreen Instance;
	
	public Texture[] wraps;

	public GameObject wrapGrid;
	public GameObject wrapInstancePrefab;
	
	public UITexture topImage;
	public UITexture bottomImage;
	
	public TuningSlider xOffset;
	public TuningSlider yOffset;
	public TuningSlider xScale;
	public TuningSlider yScale;
	
	public GameObject buyPanel;
	public GameObject buySecondLayerPanel;
	
	public GameObject [] controls;
	
	public GameObject layerPicker;
	
	bool isEditing;
	
	// Use this for initialization
	void Start ()
	{
		if (Instance == null)
		{
			Instance = this;
		}
		
		foreach (Texture wrap in wraps)
		{
			GameObject wrapInstance = (GameObject)Instantiate(wrapInstancePrefab);
			wrapInstance.GetComponent<WrapButton>().Initialize(wrap);
			wrapInstance.transform.parent = wrapGrid.transform;
			wrapInstance.transform.localScale = new Vector3(1,1,1);
			wrapInstance.transform.localPosition = new Vector3(0,0,0);
		}
		
		// Reposition lays out the new children now, and repositionNow asks the grid to lay them
		// out again on its next update.
		wrapGrid.GetComponent<UIGrid>().Reposition();
		wrapGrid.GetComponent<UIGrid>().repositionNow = true;
		
		ShowThumb(currentTop, topImage);
		ShowThumb(currentBottom, bottomImage);
		
		topHighlight.GetComponent<UISprite>().color = (new Color((float)255/255,0,0));
		bottomHighlight.GetComponent<UISprite>().color = (new Color((float)255/255,0,0));
		
	}
	
	/// <summary>
	/// Finds the thumbnail at name shifted by offset. If one is found, it shows it, records its
	/// name, applies the full texture to that layer and selects the layer on wrapControl; the
	/// active layer's highlight turns green and the other one red. Only the top layer updates the
	/// hood controls. If no texture is found, nothing changes.
	/// </summary>
	void ShowThumb (string name, UITexture image, int offset = 0)
	{
		name = (name == string.Empty) ? "None_thumb" : name;
		
		Texture texture = FindByName(name, offset);
		if (texture)
		{
			
			image.mainTexture = texture;
			if (image == topImage) 
			{
				currentTop = texture.name;
				SetWrapTexture(texture,1);
				SetHoodWrapTexture(texture,1);
				wrapControl.layer = 1;
				topHighlight.GetComponent<UISprite>().color = (new Color(0,(float)255/255,0));
				bottomHighlight.GetComponent<UISprite>().color = (new Color((float)255/255,0,0));
			}
			else if (image == bottomImage) 
			{ 
				currentBottom = texture.name;
				SetWrapTexture(texture,2);
				wrapControl.layer = 2;
				topHighlight.GetComponent<UISprite>().color = (new Color((float)255/255,0,0));
				bottomHighlight.GetComponent<UISprite>().color = (new Color(0,(float)255/255,0));
			}
		}
	}
	
	public void FixedUpdate () {
		SetColor();
	}
	void SetColor ()
	{
		// Runs every FixedUpdate but acts only when the picker reports a change, then clears that
		// flag even if the color was the same.
		if (wrapControl && wrapControl.wrapControl && UIController.Instance.wrapColorPicker.colorUpdated)
		{
			
			Color color = UIController.Instance.wrapColorPicker.value;
			if (color != currentColor)
			{
				wrapControl.wrapControl.SetColor(wrapControl.layer, color);
				
				// Hood controls follow only layer 1, matching ShowThumb's use of
				// SetHoodWrapTexture for the top layer.
				if (wrapControl.layer == 1 && wrapControl.hoodWrapControls != null)
				{
					for (int i = 0; i < wrapControl.hoodWrapControls.Length; i ++)
					{
						
					if (wrapControl.hoodWrapControls[i] != null) 
						{
							wrapControl.hoodWrapControls[i].SetColor(1,color, wrapControl.hoodWrapControls[i].materialIndex);
						}
					}
				}
				
				currentColor = color;
			}
			UIController.Instance.wrapColorPicker.colorUpdated = false;
		}
	}
	
	/// <summary>
	/// Searches case-insensitively in a linear pass, and stepping does not wrap around. With 5
	/// wraps, offset +1 from index 4 gives 5 and returns null, and so does -1 from index 0. A name
	/// that is not found leaves the index at -1, so offset +1 returns wraps[0] and offset 0 returns
	/// null.
	/// </summary>
	Texture FindByName (string name, int offset = 0)
	{
		Texture texture  = null;
		
		int index = -1;
		for (int i = 0; i < wraps.Length; i++)
		{
			if (wraps[i].name.ToUpper() == name.ToUpper())
			{
				index = i;
				break;
			}
		}
		
		if (index+offset >= 0 && index+offset < wraps.Length)
		{
			texture = (wraps[index + offset]);
		}
		else
		{
			Debug.Log("Could not find wrap: "+name+ " index "+(index + offset));	
		}
		
		return texture;
	}
	
	void OnDisable ()
	{
		Save();
	}
	
	/// <summary>
	/// Appends _thumb to the controller's texture names to find their thumbnails, and ShowThumb
	/// then reapplies each texture. The bottom layer runs last, so the active layer ends as 2; the
	/// editing controls are then hidden.
	/// </summary>
	void LoadFromControl ()
	{
		Debug.Log("Load from control");
		Debug.Log(wrapControl.wrapControl.GetTexture(1).name);
		Debug.Log(wrapControl.wrapControl.GetTexture(2).name);
		ShowThumb(wrapControl.wrapControl.GetTexture(1).name+"_thumb", topImage);
		ShowThumb(wrapControl.wrapControl.GetTexture(2).name+"_thumb", bottomImage);
		
		ShowControls(false);
	}
	
	/// <summary>
	/// Expects hoodWrapControls to have at least two entries. The data is deserialized before
	/// LoadFromControl so the thumbnails show the saved wraps. The highlights are reset to red
	/// afterwards, replacing the green that ShowThumb set.
	/// </summary>
	void OnEnable () {
		if (GameState.CurrentVehicle.hasWraps)
		{
			buyPanel.SetActive(false);
			layerPicker.SetActive(true);
			// Members get the second layer without buying it.
			if (GameState.CurrentVehicle.hasWrapSecondLayer || GameState.IsMember)
			{
				buySecondLayerPanel.SetActive(false);
			}
			else
			{
				buySecondLayerPanel.SetActive(true);
			}
		}
		else
		{
			ShowControls(false);
			layerPicker.SetActive(false);
			buyPanel.SetActive(true);
			buySecondLayerPanel.SetActive(false);
		}
		
		if (wrapControl && wrapControl.wrapControl)
		{
			wrapControl.wrapControl.Deserialize(GameState.CurrentVehicle.wrapData);
			if (wrapControl.hoodWrapControls[0] != null)
			{
				wrapControl.hoodWrapControls[0].Deserialize(GameState.CurrentVehicle.wrapData);
			}
			else
			{
				Debug.Log("0 HOODWRAP NULL");
			}
			
			if (wrapControl.hoodWrapControls[1] != null)
			{
				wrapControl.hoodWrapControls[1].Deserialize(GameState.CurrentVehicle.wrapData);
			}
			else
			{
				Debug.Log("1 HOODWRAP NULL");
			}
			
			
			LoadFromControl();
		}
		
		topHighlight.GetComponent<UISprite>().color = (new Color((float)255/255,0,0));
		bottomHighlight.GetComponent<UISprite>().color = (new Color((float)255/255,0,0));
	}
	
	public void BuySecondLayer()
	{
		// Only COMPLETE and INSUFFICIENT_FUNDS are handled; any other status leaves the panels as
		// they are.
		PurchaseStatus status = Purchase.Item(1000, true);
		if (status == PurchaseStatus.COMPLETE)
		{
			buySecondLayerPanel.SetActive(false);
			GameState.CurrentVehicle.hasWrapSecondLayer = true;
			GameState.CurrentVehicle.Save();
			UIController.Instance.cloudManager.SubmitBalanceSnapshot();
		}
		else if (status == PurchaseStatus.INSUFFICIENT_FUNDS)
		{
			UIController.Instance.BuyGold(true);
		}
	}
	
	public void BuyWraps()
	{
		PurchaseStatus status = Purchase.Item(5000, false);
		if (status == PurchaseStatus.COMPLETE)
		{
			buyPanel.SetActive(false);
			layerPicker.SetActive(true);
			GameState.CurrentVehicle.hasWraps = true;
			GameState.CurrentVehicle.Save();
			UIController.Instance.cloudManager.SubmitBalanceSnapshot();
			if (GameState.CurrentVehicle.hasWrapSecondLayer || GameState.IsMember)
			{
				buySecondLayerPanel.SetActive(false);
			}
			else
			{
				buySecondLayerPanel.SetActive(true);
			}
		}
		else if (status == PurchaseStatus.INSUFFICIENT_FUNDS)
		{
			UIController.Instance.BuyGold(true);
		}
	}
	
	/// <summary>
	/// Steps the top layer one wrap forward from the current name and shows the editing controls
	/// even if the step found no texture.
	/// </summary>
	public void NextTop ()
	{
		ShowThumb(currentTop, topImage, 1);
		ShowControls(true);
	}
	
	public void PreviousTop ()
	{
		ShowThumb(currentTop, topImage, -1);
		ShowControls(true);
	}
	
	public void NextBottom ()
	{
		ShowThumb(currentBottom, bottomImage, 1);
		ShowControls(true);
	}
	
	public void PreviousBottom ()
	{
		ShowThumb(currentBottom, bottomImage, -1);
		ShowControls(true);
	}
	
	public void ShowControls (bool show)
	{
		isEditing = show;
		foreach (GameObject control in controls)
		{
			control.SetActive(show);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Reselects the top layer with offset 0, which reapplies its texture. It then loads that
	/// layer's color and transform into the picker and the sliders, giving the scale sliders the
	/// negated controller values.
	/// </summary>
	public void Layer1 ()
	{
		ShowThumb (currentTop, topImage);
		UIController.Instance.wrapColorPicker.value = wrapControl.wrapControl.GetColor(1);
		
		xScale.Value = -wrapControl.wrapControl.layer1ScaleControlX;
		yScale.Value = -wrapControl.wrapControl.layer1ScaleControlY;
		xOffset.Value = wrapControl.wrapControl.layer1OffsetControlX;
		yOffset.Value = wrapControl.wrapControl.layer1OffsetControlY;
		
		ShowControls(true);
	}
	
	public void Layer2 ()
	{
		ShowThumb (currentBottom, bottomImage);
		UIController.Instance.wrapColorPicker.value = wrapControl.wrapControl.GetColor(2);
		
		xScale.Value = -wrapControl.wrapControl.layer2ScaleControlX;
		yScale.Value = -wrapControl.wrapControl.layer2ScaleControlY;
		xOffset.Value = wrapControl.wrapControl.layer2OffsetControlX;
		yOffset.Value = wrapControl.wrapControl.layer2OffsetControlY;
		ShowControls(true);
	}
	
	public void Save ()
	{
		if (wrapControl && wrapControl.wrapControl)
		{
			string data = wrapControl.wrapControl.Serialized();
		
			GameState.CurrentVehicle.wrapData = data;
			GameState.CurrentVehicle.Save();
			Debug.Log("Saved wrap data");
		}
	}
	
	/// <summary>
	/// A thumbnail and its full texture differ only by the _thumb suffix, so a thumbnail named
	/// X_thumb loads resource X.
	/// </summary>
	public void SetWrapTexture (Texture texture, int layer)
	{
		if (wrapControl && wrapControl.wrapControl)
		{
			string name = texture.name.Replace("_thumb",string.Empty);
			Texture wrapTexture = (Texture)Resources.Load(name);
			wrapControl.wrapControl.SetWrapTexture(layer, wrapTexture);
		}
	}
	
	public void SetHoodWrapTexture (Texture texture, int layer)
	{
		if (wrapControl && wrapControl.hoodWrapControls != null)
		{
			
			string name = texture.name.Replace("_thumb",string.Empty);
			Texture wrapTexture = (Texture)Resources.Load(name);
			if (wrapControl.hoodWrapControls != null)
			{
				for (int i = 0; i < wrapControl.hoodWrapControls.Length;i++)
				{
					if (wrapControl.hoodWrapControls[i] != null)
					{
						wrapControl.hoodWrapControls[i].SetWrapTexture(layer, wrapTexture);						
					}	
				}
			}			
		}
	}
}
