using UnityEngine;

/// <summary>
/// Marks the shadow object of a championship row (champLider.shadow).
/// </summary>
public class pseuodo3D : MonoBehaviour {
}
