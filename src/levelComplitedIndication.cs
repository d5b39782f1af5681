using UnityEngine;

/// <summary>
/// On Camera.main in levels. The level is completed, for good, once LevelMainProgress.levelProgress
/// reaches progressTreshold; the result is saved under progressKeyName: 1, or in expert mode 3 for
/// gold and 2 for silver, as ExpertModeMap reads it; then the complete circle is switched on.
/// </summary>
public class levelComplitedIndication : MonoBehaviour
{
    public int progressTreshold; // Rewritten every frame by StairsLevel and DoubleLevelKeyModificator.
    public string progressKeyName; // Set by other scripts in their Start, so read only at completion.
    public float mapStartPoint; // Map camera y to return to.
    public bool levelCompleted;
    public float levelTimer; // Seconds in the level.

    private LevelMainProgress progressScript;
    private bool expertMode;

    void Start()
    {
        progressScript = GetComponent<LevelMainProgress>();
        expertMode = PlayerPrefs.GetInt("ExpertMode") == 1;
    }

    // After every Update, so this frame's progress and threshold are both in.
    void LateUpdate()
    {
        levelTimer += Time.deltaTime;

        if (!levelCompleted && progressScript.levelProgress >= progressTreshold)
        {
            levelCompleted = true;

            // As ExpertMode shows it: gold while moves <= goldMoves, silver up to silverMoves, and
            // past silverMoves no medal.
            int result = 1;
            ExpertMode expertModeScript = FindObjectOfType<ExpertMode>();
            if (expertMode && expertModeScript)
            {
                result = progressScript.moves <= expertModeScript.goldMoves ? 3 : progressScript.moves <= expertModeScript.silverMoves ? 2 : 1;
            }
            PlayerPrefs.SetInt(progressKeyName, result);
            PlayerPrefs.Save();

            localizationArea localizationAreaScript = FindObjectOfType<localizationArea>();
            if (localizationAreaScript) { localizationAreaScript.levelCompleted = true; }

            // The level's one loadLevelButton is its complete circle, the way back to the map.
            loadLevelButton completeCircle = FindObjectOfType<loadLevelButton>();
            if (completeCircle) { completeCircle.GetComponent<FadeAndColliderSwitch>().isActive = true; }
        }
    }

    /// <summary>
    /// Called by ExpertModeMenuButton when the mode is switched inside the level.
    /// </summary>
    public void ExpertModeSetActive(bool state)
    {
        expertMode = state;
    }
}
