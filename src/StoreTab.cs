/*
 * Switches the clothing grids in the store, one component per tab. The static activeType is shared
 * by every tab, and each tab's Update uses it to pick the active or inactive sprite. On its first
 * Update each tab runs its own OnClick and then forces the shirt grid and Shirt type, so the store
 * opens on shirts whatever order the tabs start in.
 */
using UnityEngine;

public enum ClothingType { Shirt, Pants, Hat, Stick };

public class StoreTab : MonoBehaviour {

	public ClothingType type;
	private GameObject shirtGrid;
	private GameObject pantsGrid;
	private GameObject hatGrid;
	private GameObject stickGrid;
	private UIDraggablePanel dragPanel;
	private string activeName;
	private string inactiveName;
	private UISprite sprite;
	private bool ran;

	/// <summary>
	/// Static, so a click on one tab changes which sprite every other tab shows.
	/// </summary>
	private static ClothingType activeType;

	// Use this for initialization
	void Start () {
		shirtGrid = GameObject.Find("ShirtGrid");
		pantsGrid = GameObject.Find("PantsGrid");
		hatGrid = GameObject.Find("HatGrid");
		stickGrid = GameObject.Find("StickGrid");
		dragPanel = GameObject.Find ("DragPanel").GetComponent<UIDraggablePanel>();
		sprite = gameObject.GetComponentInChildren<UISprite> ();
		// Example: a sprite named "tab_inactive" gives "tab_active"; the tab's sprite is expected
		// to start in its inactive form.
		activeName = sprite.spriteName.Replace ("inactive", "active");
		inactiveName = sprite.spriteName;

		if (ran) {
			ran = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!ran) {
			OnClick();
			NGUITools.SetActive(shirtGrid, false);
			NGUITools.SetActive(pantsGrid, false);
			NGUITools.SetActive(hatGrid, false);
			NGUITools.SetActive(stickGrid, false);
			NGUITools.SetActive(shirtGrid, true);
			// Scrolls the panel back to its start after the visible grid changes.
			dragPanel.ResetPosition();
			ran = true;
			activeType = ClothingType.Shirt;
		}
		sprite.spriteName = (type == activeType ? activeName : inactiveName);
	}

	void OnClick()
	{
		// NGUI calls OnClick on the clicked object; all grids are hidden first so exactly one
		// stays visible.
		activeType = type;
		NGUITools.SetActive(shirtGrid, false);
		NGUITools.SetActive(pantsGrid, false);
		NGUITools.SetActive(hatGrid, false);
		NGUITools.SetActive(stickGrid, false);
		switch (type) {
		case ClothingType.Shirt:
			NGUITools.SetActive(shirtGrid, true);
			break;
		case ClothingType.Pants:
			NGUITools.SetActive(pantsGrid, true);
			break;
		case ClothingType.Hat:
			NGUITools.SetActive(hatGrid, true);
			break;
		case ClothingType.Stick:
			NGUITools.SetActive(stickGrid, true);
			break;
		}
		dragPanel.ResetPosition();
		
	}
}
