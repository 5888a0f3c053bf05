using UnityEngine;

/// <summary>
/// Timer host of the system controller object.
/// </summary>
public class TimerBehaviour : MonoBehaviour {
}
