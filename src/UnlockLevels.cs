/*
 * Toggles a saved "levelsUnlocked" setting from a menu button. Start reads it from PlayerPrefs,
 * where a missing key reads as 0 (locked), and shows it through the sprite's alpha (1 unlocked,
 * 0.5 locked) and the label text. Each click calls SoundHapticFeedback with "ImpactLight", flips
 * and saves the value, and repeats that display update. It then calls setParams on every
 * PathBehaviour in the scene.
 */
using UnityEngine;

public class UnlockLevels : MonoBehaviour
{
	public SpriteRenderer toggleSprite;
	public TextMesh label;
	Collider2D col;
	MenuBehaviour menuBehaviour;
    bool levelsUnlocked;

	void Start()
	{
		menuBehaviour = FindObjectOfType<MenuBehaviour>();
		col = GetComponent<Collider2D>();
		
        levelsUnlocked = PlayerPrefs.GetInt("levelsUnlocked") != 0;

        if (toggleSprite)
        {
            Color newColor = toggleSprite.color;
            newColor.a = levelsUnlocked ? 1.0f : 0.5f;
            toggleSprite.color = newColor;
        }

        if (label)
        {
            label.text = levelsUnlocked ? "L E V E L S\nU N L O C K E D" : "U N L O C K\nL E V E L S";
        }
	}

	void OnMouseDown()
	{
		menuBehaviour.SoundHapticFeedback("ImpactLight");
		levelsUnlocked = !levelsUnlocked;
        PlayerPrefs.SetInt("levelsUnlocked", levelsUnlocked ? 1 : 0);
        PlayerPrefs.Save();

        if (toggleSprite)
        {
            Color newColor = toggleSprite.color;
            newColor.a = levelsUnlocked ? 1.0f : 0.5f;
            toggleSprite.color = newColor;
        }

        if(label)
        {
            label.text = levelsUnlocked ? "L E V E L S\nU N L O C K E D" : "U N L O C K\nL E V E L S";
        }

        foreach (PathBehaviour path in FindObjectsOfType<PathBehaviour>())
        {
            path.setParams();
        }
    }
}
