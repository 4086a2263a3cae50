using UnityEngine;

/// <summary>
/// An empty MonoBehaviour component with no fields or behaviour.
/// </summary>
public class DynoRoomScreen : MonoBehaviour {

}
