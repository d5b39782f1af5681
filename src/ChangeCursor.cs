/*
 * Hides the system cursor at start and shows a custom texture while the pointer is over this
 * object, restoring the default on exit.
 */
using UnityEngine;

public class ChangeCursor : MonoBehaviour
{
	private void Start()
	{
		Cursor.visible = false;
	}

	private void OnMouseEnter()
	{
		Cursor.SetCursor(this.cursorTexture, this.hotSpot, this.cursorMode);
	}

	private void OnMouseExit()
	{
		if (this.cursorTexture)
		{
			Cursor.SetCursor(null, Vector2.zero, this.cursorMode);
		}
	}

	public Texture2D cursorTexture;

	public CursorMode cursorMode;

	public Vector2 hotSpot = Vector2.zero;
}
