using UnityEngine;

public class ExpertModeMap : MonoBehaviour {
	// The script changes the end level points based if the corresponding key is unlocked and its level completed
	public string levelCompletedKey;
	// we define secondCompletedKey that is referenced to the same map
	public string secondCompletedKey;

	public Color goldColor;
	public Color silverColor;
	public GameObject endIcon;
	private SpriteRenderer endIconSR;
	public int completedResult;

	// defaults
	private Color defaultGoldColor = new Color(1f, 0.92f, 0.45f); // FFE871
	private Color cbGoldColor = new Color(1f, 0.85f, 0f); // FFD900
	private Color defaultSilverColor = new Color(0.77f, 0.94f, 1f); // C4F1FF
	private Color cbSilverColor = new Color(0.9f, 0.9f, 1f); // E5E5FF

    void Start () {
		goldColor = defaultGoldColor;
		silverColor = defaultSilverColor;

		completedResult = PlayerPrefs.HasKey(levelCompletedKey) ? PlayerPrefs.GetInt(levelCompletedKey) : 0;

		// if we define second level's completed key
		if(secondCompletedKey != "") {
			int secondCompletedResult = PlayerPrefs.HasKey(secondCompletedKey) ? PlayerPrefs.GetInt(secondCompletedKey) : 0;
			completedResult = (secondCompletedResult >= completedResult) ? secondCompletedResult : completedResult;
		}

		endIconSR = endIcon.GetComponent<SpriteRenderer>();
		// A result of 3 shows gold, and anything else shows silver.
		endIconSR.color = (completedResult == 3) ? goldColor : silverColor;

		// activate/deactivate end icon - it is child of the map object
		endIcon.transform.parent.gameObject.SetActive((completedResult > 1) ? true : false);
    }

	/// <summary>
	/// Needs Start to have run first, because endIconSR is assigned there.
	/// </summary>
	public void SetColorblindColor(bool colorblindEnabled) {
		goldColor = colorblindEnabled ? cbGoldColor : defaultGoldColor;
		silverColor = colorblindEnabled ? cbSilverColor : defaultSilverColor;

		endIconSR.color = (completedResult == 3) ? goldColor : silverColor;
	}
}
