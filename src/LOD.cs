/*
 * Activates only the first quality entries of levels, e.g. 2 keeps indexes 0 and 1.
 */
using UnityEngine;

public class LOD : MonoBehaviour {

    public GameObject[] levels;

    public void SetLOD(int quality) {
        for (int i = 0; i < levels.Length; i++)
        {
            levels[i].SetActive(i < quality);
        }
    }
}
