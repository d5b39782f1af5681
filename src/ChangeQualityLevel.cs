/*
 * Clicking the object toggles an on-screen column of buttons, one per quality level; pressing a
 * button switches to that level.
 */
using UnityEngine;

public class ChangeQualityLevel : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnGUI()
	{
		if (!this.show)
		{
			return;
		}
		string[] names = QualitySettings.names;
		GUILayout.BeginVertical(new GUILayoutOption[0]);
		for (int i = 0; i < names.Length; i++)
		{
			if (GUILayout.Button(names[i], new GUILayoutOption[]
			{
				GUILayout.Width(this.width),
				GUILayout.Height(this.height)
			}))
			{
				// Passing true also applies expensive changes such as anti-aliasing.
				QualitySettings.SetQualityLevel(i, true);
			}
		}
		GUILayout.EndVertical();
	}

	private void OnMouseDown()
	{
		this.show = !this.show;
	}

	public bool show;

	public float width = 50f;

	public float height = 150f;
}
