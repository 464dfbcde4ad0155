using UnityEngine;

/// <summary>
/// The studio's MonoBehaviour base. The legacy renderer and collider shortcuts it was used for
/// are on the engine stand-in's Component.
/// </summary>
public class MBehaviour : MonoBehaviour {
}
