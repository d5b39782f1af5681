using UnityEngine;

/// <summary>
/// On the hidden story button. MenuButtons raises newGameStarted on a new game and on a progress
/// reset.
/// </summary>
public class HiddenStoryButtonBehaviour : MonoBehaviour
{
    public bool newGameStarted;
}
