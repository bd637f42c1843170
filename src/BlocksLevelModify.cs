/*
 * Level editor panel that edits the cell-status grid of one level chosen in BlocksLevelSelector.
 * refresh copies the level's grid into copyedCellsStatus and builds a clickable grid of cell items
 * plus a palette of colour toggles. Grid clicks write currenModifyCellStatus into the copy, and
 * only save writes a copy back to the level. Cells are addressed by the flat index
 * row*CELL_COUNT+col, so BlocksAreaUtils.CELL_COUNT is set to the grid size before each build.
 * setCellCount starts a blank grid of a typed size, and clear resets the current one.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BlocksLevelModify : MonoBehaviour {



	public GameObject pieceColors;
	public GameObject grid;
	public GameObject colorPrefab;
	public GameObject cellPrefab;
	/// <summary>
	/// The status applied to clicked cells; palette toggles change it and init resets it to 1, the
	/// palette entry whose toggle starts on.
	/// </summary>
	public int currenModifyCellStatus = 1;
	private List<List<int>> oriCellsStatus;
	/// <summary>
	/// Working copy; the level keeps its own lists until save.
	/// </summary>
	private List<List<int>> copyedCellsStatus;
	/// <summary>
	/// Static instance used by the cell and colour items; set in Awake and cleared in OnDestroy.
	/// </summary>
	public static BlocksLevelModify instance;
	private int itemIndex;
	private int maxCellStatus;
	public Text cellCountView;
	public Text colorCountView;
	void Awake () {
		instance = this;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void refresh(int itemIndex){
		this.itemIndex = itemIndex;
		// Set before init because the flat-index arithmetic divides by CELL_COUNT. The field is
		// written directly, so BlocksAreaUtils' cached widths are not reset.
		BlocksAreaUtils.CELL_COUNT = BlocksLevelSelector.instance.levels[itemIndex].getCellsStatus().Count;
		init(BlocksLevelSelector.instance.levels[itemIndex].getCellsStatus(),getMaxCellStatus(BlocksLevelSelector.instance.levels [itemIndex].getCellsStatus()));
	}
	void OnDestroy(){
		instance = null;
	}
	private void init(List<List<int>> cellStatus,int colorCount){
		currenModifyCellStatus = 1;
		// Shares 810 units among the columns, e.g. 9 cells gives 90 x 90.
		grid.GetComponent<GridLayoutGroup> ().cellSize = new Vector2 (810f / cellStatus.Count, 810f / cellStatus.Count);
		oriCellsStatus = cellStatus;
		initCopyedCellStatus ();
		maxCellStatus = colorCount;
		colorCountView.text = "" + colorCount;
		// Destroy takes effect at the end of the frame, so old children are removed after the new
		// ones below are added.
		foreach (Transform t in grid.transform) {
			Destroy (t.gameObject);
		}
		foreach (Transform t in pieceColors.transform) {
			Destroy (t.gameObject);
		}
		for (int i=0; i<copyedCellsStatus.Count; i++) {
			for (int j=0; j<copyedCellsStatus[i].Count; j++) {
				GameObject cell = Instantiate (cellPrefab);
				cell.transform.SetParent (grid.transform);
				cell.transform.localScale = Vector3.one;
				BlocksLevelModifyCellStatusItem cellController = cell.GetComponent<BlocksLevelModifyCellStatusItem> ();
				// Flat index, e.g. row 2, col 3 on a 9-wide grid gives 21.
				cellController.setStatus (i * BlocksAreaUtils.CELL_COUNT + j, copyedCellsStatus [i] [j]);
			}
		}

		// The palette holds statuses 1 to maxCellStatus, then one STATUS_NO_CELL entry; colorCount
		// 4 gives 1, 2, 3, 4 and the edge entry.
		for (int i=0; i<maxCellStatus; i++) {
			GameObject o = Instantiate (colorPrefab);
			o.transform.SetParent (pieceColors.transform);
			o.transform.localScale = Vector3.one;
			o.GetComponent<BlocksLevelModifyColorItem> ().setInfo (i + 1, pieceColors.GetComponent<ToggleGroup> ());
		}
		GameObject obj = Instantiate (colorPrefab);
		obj.transform.SetParent (pieceColors.transform);
		obj.transform.localScale = Vector3.one;
		obj.GetComponent<BlocksLevelModifyColorItem> ().setInfo (BlocksLevelGenerator.STATUS_NO_CELL, pieceColors.GetComponent<ToggleGroup> ());
	}
	private int getMaxCellStatus(List<List<int>> cellStatus){
		// Stays 0 when no cell has a positive status, leaving only the edge entry in the palette.
		int result = 0;
		for (int j = 0; j < cellStatus.Count; j++) {
			for (int i = 0; i < cellStatus.Count; i++) {
				if (cellStatus [j] [i] > result) {
					result = cellStatus [j] [i];

				}
			}
		}
		return result;
	}
	private void initCopyedCellStatus(){
		// Copies each value into new lists, so editing the copy does not touch the level's grid;
		// the inner loop takes its length from the row count.
		copyedCellsStatus = new List<List<int>> (); 
		for(int i=0;i<oriCellsStatus.Count;i++){
			List<int> items = new List<int> ();
			for (int j = 0; j < oriCellsStatus.Count; j++) {
				items.Add (oriCellsStatus [i] [j]);
			}
			copyedCellsStatus.Add (items);
		}
	}

	public void changeCellStatusToCurrentModify(int index){
		// Reverses the flat index, e.g. 21 on a 9-wide grid gives row 2, col 3.
		int row = index / BlocksAreaUtils.CELL_COUNT;
		int col = index % BlocksAreaUtils.CELL_COUNT;
		copyedCellsStatus [row] [col] = currenModifyCellStatus;
	}
	public void save(){
		// ConvertAll with a new list per row gives the level its own copy, so later edits do not
		// alter what was saved.
		BlocksLevelSelector.instance.levels [itemIndex].setCellsStatus (copyedCellsStatus.ConvertAll (row => new List<int> (row)));
	}
	public void setCellCount(){
		// int.Parse throws on non-numeric text in either field.
		int count =int.Parse( cellCountView.text);
		int colorCount = int.Parse (colorCountView.text);
		BlocksAreaUtils.CELL_COUNT = count;
		List<List<int>> cellStatus = new List<List<int>> ();
		for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++) {
			List<int> items = new List<int> ();
			for (int j = 0; j < BlocksAreaUtils.CELL_COUNT; j++) {
				items.Add (BlocksLevelGenerator.STATUS_NO_CELL);
			}
			cellStatus.Add (items);
		}
		// The typed colour count sets the palette size for the blank grid.
		init (cellStatus, colorCount);

	}
	public void back(){
		BlocksLevelSelector.instance.showListPanel ();
	}
	/// <summary>
	/// Rebuilds the views without init, so maxCellStatus and currenModifyCellStatus keep their
	/// current values.
	/// </summary>
	public void clear(){
		foreach (Transform t in grid.transform) {
			Destroy (t.gameObject);
		}
		foreach (Transform t in pieceColors.transform) {
			Destroy (t.gameObject);

		}
		// CELL_COUNT equals the copy's size here because the copy was built with it.
		for(int i=0;i<BlocksAreaUtils.CELL_COUNT;i++){
			for (int j = 0; j < BlocksAreaUtils.CELL_COUNT; j++) {
				copyedCellsStatus [i] [j] = BlocksLevelGenerator.STATUS_NO_CELL;
			}
		}
		for(int i=0;i<BlocksAreaUtils.CELL_COUNT;i++){
			for (int j = 0; j < BlocksAreaUtils.CELL_COUNT; j++) {
				GameObject cell = Instantiate (cellPrefab);
				cell.transform.SetParent (grid.transform);
				cell.transform.localScale = Vector3.one;
				BlocksLevelModifyCellStatusItem cellController = cell.GetComponent<BlocksLevelModifyCellStatusItem> ();
				cellController.setStatus (i * BlocksAreaUtils.CELL_COUNT + j, copyedCellsStatus [i] [j]);
			}
		}

		for (int i=0; i<maxCellStatus; i++) {
			GameObject o = Instantiate (colorPrefab);
			o.transform.SetParent (pieceColors.transform);
			o.transform.localScale = Vector3.one;
			o.GetComponent<BlocksLevelModifyColorItem> ().setInfo (i + 1, pieceColors.GetComponent<ToggleGroup> ());
		}
		GameObject obj = Instantiate (colorPrefab);
		obj.transform.SetParent (pieceColors.transform);
		obj.transform.localScale = Vector3.one;
		obj.GetComponent<BlocksLevelModifyColorItem> ().setInfo (BlocksLevelGenerator.STATUS_NO_CELL, pieceColors.GetComponent<ToggleGroup> ());
	}
	private void clearColorItems(){
		
	}
}
