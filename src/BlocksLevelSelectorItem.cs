/*
 * Scroll list item showing one level from BlocksLevelSelector: its 1-based number, a selection
 * toggle tied to selectedIndex and a miniature coloured grid. ScrollCellIndex receives the item's
 * position and rebuilds all of this on each call. getColor and parseColorStr are static helpers
 * the editor also uses to colour cells.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BlocksLevelSelectorItem : MonoBehaviour {

	private BlocksLevelData levelData;
	public GameObject grid,imagePrefb;
	public Toggle toggle;
	public Text index;
	private int idx;
	private List<Image> cellImages = new List<Image>();

	static List<Color> colors = new List<Color>();
	static int COLORS_COUNT = 12;

	void Awake () {

	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// idx is stored before the range check, so the toggle and modifyItem act on it even when the
	/// contents are not refreshed.
	/// </summary>
	private void ScrollCellIndex(int idx){
		this.idx = idx;
		if (BlocksLevelSelector.instance == null || BlocksLevelSelector.instance.levels==null || idx >= BlocksLevelSelector.instance.levels.Count)
			return;
		index.text = "" + (idx + 1);

		// Setting isOn can raise onChecked, but since it matches selectedIndex the Contains guard
		// or Remove leaves the list unchanged.
		if (BlocksLevelSelector.instance.selectedIndex.Contains (idx)) {
			toggle.isOn = true;
		} else {
			toggle.isOn = false;
		}
		levelData = BlocksLevelSelector.instance.levels [idx];
		List<List<int>> cellStatus =levelData.getCellsStatus();
		// Shares 270 units among the columns, e.g. 9 cells gives 30 x 30.
		grid.GetComponent<GridLayoutGroup> ().cellSize = new Vector2 (270f / cellStatus.Count,270f / cellStatus.Count);
		foreach (Transform t in grid.transform) {
			Destroy (t.gameObject);
		}
		cellImages.Clear ();
		for (int i = 0; i < cellStatus.Count; i++) {
			for (int j = 0; j < cellStatus[i].Count; j++) {
				GameObject image = Instantiate (imagePrefb, grid.transform);
				cellImages.Add (image.GetComponent<Image> ());
			}
		}

		int count = 0;
		for(int i=0;i<cellStatus.Count;i++){
			for (int j = 0; j < cellStatus.Count; j++) {
				count++;
				// The flat index i*n+j matches the row-by-row order in which the images were
				// instantiated.
				cellImages [i*cellStatus.Count + j].color = getColor(cellStatus [i] [j]);
			}
		}
		if (idx == 0) {
			Debug.LogError ("====a: " + count);
		}

	}
	public static Color getColor(int cellStatus){
		
		// STATUS_NO_CELL is drawn black; other statuses index the palette at cellStatus - 1, so
		// status 1 takes the first colour.
		if (cellStatus == BlocksLevelGenerator.STATUS_NO_CELL) {
			return new Color (0, 0, 0);
		} else {
			// The palette is built on first use and shared by every caller.
			if (colors.Count == 0) {
				colors.Add (parseColorStr ("#fc4c4cff"));    
				colors.Add (parseColorStr ("#f2c700ff"));    
				colors.Add (parseColorStr ("#0ec9ffff"));    
				colors.Add (parseColorStr ("#8cda0dff"));    
				colors.Add (parseColorStr ("#ff9600ff"));    
				colors.Add (parseColorStr ("#577fffff"));     
				colors.Add (parseColorStr ("#d649ffff"));    
				colors.Add (parseColorStr ("#e92d8fff"));    
				colors.Add (parseColorStr ("#00d9c7ff"));    
				colors.Add (parseColorStr ("#8bacffff"));    
				colors.Add (parseColorStr ("#684ef1ff"));    
				colors.Add (parseColorStr ("#ff8bcaff"));    
				colors.Add (parseColorStr ("#2be67aff"));    
				colors.Add (parseColorStr ("#d9a786ff"));    
				colors.Add (parseColorStr ("#c16c33ff"));     
				colors.Add (parseColorStr ("#b04283ff"));    
				colors.Add (parseColorStr ("#745fa4ff"));    
				colors.Add (parseColorStr ("#5fa491ff"));    
			}
			return colors [cellStatus - 1];
		}
	}
	public static Color parseColorStr(string hexColor)
	{
		Color color = new Color ();
		ColorUtility.TryParseHtmlString (hexColor, out color);
		return color;
	}
	/// <summary>
	/// The Contains check keeps the selection free of duplicate positions when the toggle reports
	/// on more than once.
	/// </summary>
	public void onChecked(bool selected){
		if (selected) {
			if (!BlocksLevelSelector.instance.selectedIndex.Contains (idx))
				BlocksLevelSelector.instance.selectedIndex.Add (idx);
		} else {
			BlocksLevelSelector.instance.selectedIndex.Remove (idx);
		}
		LogUtil.Log ("=======" + BlocksLevelSelector.instance.selectedIndex);
		BlocksLevelSelector.instance.refreshSelectedCount ();
	}
	public void modifyItem(){
		// Opens the editor for this item's position in levels.
		BlocksLevelSelector.instance.showModifyPanel (idx);
	}
}
