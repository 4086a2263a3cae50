/*
 * Drives the two wrap layers of one material slot: each frame it pushes both layers' scale and
 * offset to the material, and setters change the wrap textures and tint colours. It remembers the
 * textures and colours it sets, so Serialized can write everything as 18 semicolon-separated
 * fields, which Deserialize reads back. Prepare runs before each outside use because calls may
 * arrive before Awake.
 */
using System.Globalization;
using UnityEngine;

public class TextureScaler : MonoBehaviour
{
    public Renderer rend;
    public int materialIndex;

    /// <summary>
    /// Controls store the negated scale, so the default of -1 applies a scale of 1.
    /// </summary>
    public float layer1ScaleControlX = -1f;
    public float layer1ScaleControlY = -1f;
    public float layer1OffsetControlX;
    public float layer1OffsetControlY;
    public float layer2ScaleControlX = -1f;
    public float layer2ScaleControlY = -1f;
    public float layer2OffsetControlX;
    public float layer2OffsetControlY;

    /// <summary>
    /// Index 0 is layer 1 and index 1 is layer 2, so layer arguments must be 1 or 2.
    /// </summary>
    Texture[] textures = new Texture[2];
    Color[] colors = new Color[] { Color.white, Color.white };

    void Awake()
    {
        Prepare();
    }

    // A scaler added to a car that is not shown yet wakes only when the car is shown.
    void Prepare()
    {
        if (rend == null) rend = GetComponent<Renderer>();
        // Both layers start on the texture loaded as None, so Serialized has a name to write.
        if (textures[0] == null) textures[0] = textures[1] = LoadTexture("None");
    }

    void Update()
    {
        Material material = rend.materials[materialIndex];
        material.SetTextureScale("_Wrap1", new Vector2(-layer1ScaleControlX, -layer1ScaleControlY));
        material.SetTextureOffset("_Wrap1", new Vector2(layer1OffsetControlX, layer1OffsetControlY));
        material.SetTextureScale("_Wrap2", new Vector2(-layer2ScaleControlX, -layer2ScaleControlY));
        material.SetTextureOffset("_Wrap2", new Vector2(layer2OffsetControlX, layer2OffsetControlY));
    }

    public void SetWrapTexture(int layer, Texture texture)
    {
        Prepare();
        textures[layer - 1] = texture;
        // Property names are built from the layer number, e.g. layer 2 sets _Wrap2.
        rend.materials[materialIndex].SetTexture("_Wrap" + layer, texture);
    }

    public Texture GetTexture(int layer)
    {
        return textures[layer - 1];
    }

    public void SetColor(int layer, Color color)
    {
        SetColor(layer, color, materialIndex);
    }

    /// <summary>
    /// This overload can write the colour into another material slot while still recording it as
    /// this layer's colour.
    /// </summary>
    public void SetColor(int layer, Color color, int materialIndex)
    {
        Prepare();
        colors[layer - 1] = color;
        rend.materials[materialIndex].SetColor("_WrapColor" + layer, color);
    }

    public Color GetColor(int layer)
    {
        return colors[layer - 1];
    }

    public string Serialized()
    {
        Prepare();
        string[] values = new string[] {
            textures[0].name, Number(colors[0].r), Number(colors[0].g), Number(colors[0].b), Number(colors[0].a),
            Number(layer1ScaleControlX), Number(layer1ScaleControlY), Number(layer1OffsetControlX), Number(layer1OffsetControlY),
            textures[1].name, Number(colors[1].r), Number(colors[1].g), Number(colors[1].b), Number(colors[1].a),
            Number(layer2ScaleControlX), Number(layer2ScaleControlY), Number(layer2OffsetControlX), Number(layer2OffsetControlY)
        };
        return string.Join(";", values);
    }

    public void Deserialize(string data)
    {
        string[] values = (data ?? string.Empty).Split(';');
        // Fewer than 18 fields, including null or empty data, leaves everything unchanged.
        if (values.Length < 18)
        {
            return;
        }

        SetWrapTexture(1, LoadTexture(values[0]));
        // Fields follow the Serialized order: texture name at 0, RGBA at 1 to 4, scale X and Y at
        // 5 and 6, offset X and Y at 7 and 8; layer 2 repeats this from 9.
        SetColor(1, new Color(Number(values[1]), Number(values[2]), Number(values[3]), Number(values[4])));
        layer1ScaleControlX = Number(values[5]);
        layer1ScaleControlY = Number(values[6]);
        layer1OffsetControlX = Number(values[7]);
        layer1OffsetControlY = Number(values[8]);

        SetWrapTexture(2, LoadTexture(values[9]));
        SetColor(2, new Color(Number(values[10]), Number(values[11]), Number(values[12]), Number(values[13])));
        layer2ScaleControlX = Number(values[14]);
        layer2ScaleControlY = Number(values[15]);
        layer2OffsetControlX = Number(values[16]);
        layer2OffsetControlY = Number(values[17]);
    }

    Texture LoadTexture(string name)
    {
        // Resources.Load returns null for an unknown name, and the cast keeps that null.
        return (Texture)Resources.Load(name);
    }

    string Number(float value)
    {
        return value.ToString("0.###", CultureInfo.InvariantCulture);
    }

    float Number(string value)
    {
        return float.Parse(value, CultureInfo.InvariantCulture);
    }
}
