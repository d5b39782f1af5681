/*
 * Opens the exit confirmation box when Escape is pressed on a map scene and parks it again after
 * it fades out. The box's x position doubles as its state: -17 means parked and ready to open, and
 * 0 means shown. Update shifts it between these two positions.
 */
using UnityEngine;

public class ExitGameBox : MonoBehaviour
{
    private MenuBehaviour menuBehaviour;
    private HiddenStoryBehaviour hiddenStoryBehaviour;
    private FadeAndColliderSwitch exitGameBoxFACS;
    public Renderer alphaRefRenderer;
    [HideInInspector]
    public bool muted;

    void Start()
    {
        menuBehaviour = FindObjectOfType<MenuBehaviour>();
        hiddenStoryBehaviour = FindObjectOfType<HiddenStoryBehaviour>();
        exitGameBoxFACS = GetComponent<FadeAndColliderSwitch>();

        exitGameBoxFACS.isActive = false;
    }

    void Update()
    {
        // Once the reference renderer is fully transparent, a shown box is shifted back to the
        // parked position.
        if (alphaRefRenderer.material.color.a == 0.0f && transform.position.x == 0.0f)
        {
            transform.Translate(new Vector3(-17.0f, 0.0f, 0.0f));
        }

        if (Input.GetKeyDown(KeyCode.Escape) && menuBehaviour.sceneType == "map" && !exitGameBoxFACS.isActive && !muted 
            && !menuBehaviour.isOpen && !hiddenStoryBehaviour.isOpen && transform.position.x == -17.0f)
        {
            exitGameBoxFACS.isActive = true;
            transform.Translate(new Vector3(17.0f, 0.0f, 0.0f));
        }
    }
}
