using UnityEngine;

/// <summary>
/// Only named by an unused field of ExpertMode.
/// </summary>
public class LevelCameraRatioResize : MonoBehaviour
{
}
