using UnityEngine;

public class WrapButton : MonoBehaviour {
	
	public string wrapName;
	public UITexture wrapImage;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// The name is stored even if Resources.Load finds nothing and the image gets no texture.
	/// </summary>
	public void Initialize (string wrapName)
	{
		this.wrapName = wrapName;
		wrapImage.mainTexture = (Texture)Resources.Load(wrapName);
	}
	
	/// <summary>
	/// The stored name is taken from the texture itself.
	/// </summary>
	public void Initialize (Texture wrap)
	{
		wrapName = wrap.name;
		wrapImage.mainTexture = wrap;
	}
	
	public void SetAsTexture ()
	{
	}
}
