/*
 * Declares a component type with no members beyond those MonoBehaviour provides.
 */
using UnityEngine;

class FacebookManager : MonoBehaviour {
}
