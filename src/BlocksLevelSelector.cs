/*
 * Level list screen for composing a chapter. It keeps a working list of levels and a list of
 * selected positions, filled by generating with levelGenerator or loading a chapter through
 * BlocksLevelManager. The user can then select, prune, reorder and save. List items read levels
 * and selectedIndex, so after each change totalCount is updated where the count changed and
 * RefillCells(0) redraws from the top. Editing a level switches to panelModify.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BlocksLevelSelector : MonoBehaviour {

	// Use this for initialization

	public BlocksLevelGenerator levelGenerator;
	public LoopVerticalScrollRect ScrollList;
	public  static BlocksLevelSelector instance;
	/// <summary>
	/// Order matters: items show index + 1, and save writes levels in this order.
	/// </summary>
	public List<BlocksLevelData> levels = new List<BlocksLevelData>();
	/// <summary>
	/// Positions in levels, not level objects; exchange and insert leave them as they are, so the
	/// selection stays on positions.
	/// </summary>
	public List<int> selectedIndex = new List<int>();
	public GameObject panelSelector,panelModify;
	public Text chapterCount;
	public  Text pieceCount;
	public Text selectedCount;
	public Text toast;
	public  Text oriIndexText,newIndexText,shapeIndex;
	void Awake () {
		instance = this;
	}
	void Start(){
		refreshSelectedCount ();
	}
	public void refreshSelectedCount(){
		selectedCount.text = ""+selectedIndex.Count;
	}
	// Update is called once per frame
	void Update () {
	
	}
	void OnDestroy(){
		instance = null;
	}
	public void init(){

	}
	public void clear(){
		levels.Clear ();
		selectedIndex.Clear ();
		// RefillCells(0) rebuilds the visible items starting from index 0.
		ScrollList.totalCount = levels.Count;
		ScrollList.RefillCells (0);
		refreshSelectedCount ();

	}
	public void generateNewData(){
		// int.Parse throws if the count field is not a number.
		int count = int.Parse (pieceCount.text);
		// Stays -1 when the shape field is empty or not numeric, because the catch discards parse
		// errors.
		int shapeIndex = -1;
		if (this.shapeIndex.text != string.Empty) {
			try{
				shapeIndex = int.Parse (this.shapeIndex.text);
			}catch(System.Exception){
			}
		} 
		List<BlocksLevelData> generateLevels =  levelGenerator.generate (count,shapeIndex);
		// New levels are appended unselected; the existing selection is kept.
		levels.AddRange (generateLevels);
		ScrollList.totalCount = levels.Count;
		ScrollList.RefillCells (0);
		refreshSelectedCount ();
	}
	/// <summary>
	/// 选择列表中记录前50个关卡
	/// </summary>
	public void selectFront50(){
		selectedIndex.Clear ();
		// With fewer than 50 levels all are selected, e.g. 30 selects 0 to 29, a count save then
		// rejects.
		int size = (levels.Count > 50) ? 50 : levels.Count;
		for (int i = 0; i < size; i++) {
			selectedIndex.Add (i);
		}
		ScrollList.RefillCells (0);
		refreshSelectedCount ();
	}
	public void selectFront100(){
		selectedIndex.Clear ();
		int size = (levels.Count > 100) ? 100 : levels.Count;
		for (int i = 0; i < size; i++) {
			selectedIndex.Add (i);
		}
		ScrollList.RefillCells (0);
		refreshSelectedCount ();
	}
	public void loadData(){
		int chapterIndex = int.Parse (chapterCount.text);
		// A null result leaves the current list and selection unchanged and shows a toast.
		BlocksChapterData chapterData= BlocksLevelManager.LoadChapterDataFromGenerator (chapterIndex);
		if (chapterData != null) {
			levels.Clear ();
			selectedIndex.Clear ();
			levels.AddRange (chapterData.getLevels ());
			ScrollList.totalCount = levels.Count;
			ScrollList.RefillCells (0);
			for (int i = 0; i < levels.Count; i++) {
				selectedIndex.Add (i);
			}
			ScrollList.totalCount = levels.Count;
			ScrollList.RefillCells (0);
			refreshSelectedCount ();
		} else {
			this.showToast ("本地没有该章节数据");
			
		}
	}
	/// <summary>
	/// 移除未被选中项，然后将剩下的选中，从0开始顺序重新排序
	/// </summary>
	public void showOnlySelected(){
		// Walking from the end lets RemoveAt run without shifting positions still to be checked.
		for (int i = levels.Count - 1; i >= 0; i--) {
			if (!selectedIndex.Contains (i)) {
				levels.RemoveAt (i);
			}
		}
		selectedIndex.Clear ();
		for (int i = 0; i < levels.Count; i++) {
			selectedIndex.Add (i);
		}
		ScrollList.totalCount = levels.Count;
		ScrollList.RefillCells (0);
		refreshSelectedCount ();
	}
	public void save(){
		// Only exactly 50 or 100 selected levels can be saved.
		if (selectedIndex.Count != 50 && selectedIndex.Count != 100) {
			showToast ("请选择50或者100个关卡");
			return;
		} 
		int chapterIndex = int.Parse (chapterCount.text);
		List<BlocksLevelData> selectedLevelData = new List<BlocksLevelData> ();
		// Levels are collected in list order, whatever order the indices were selected in.
		for (int i = 0; i < levels.Count; i++) {
			if (selectedIndex.Contains (i)) {
				selectedLevelData.Add (levels [i]);
			}
		}
		BlocksChapterData chapterData = new BlocksChapterData ();
		chapterData.setChapterIndex (chapterIndex);
		chapterData.setLevels (selectedLevelData);
		bool result= BlocksLevelManager.saveChapterDataToGenerator (chapterData);
		if (result) {
			showToast ("保存成功");
		} else {
			showToast ("保存失败");
		}

	}
	/// <summary>
	/// Shows the toast.
	/// </summary>
	/// <param name="msg">Message.</param>
	public void showToast(string msg){
		toast.text = msg;
		// Cancelling first gives a new message the full 2 seconds; Invoke finds cancelToast by its
		// name.
		CancelInvoke ("cancelToast");
		Invoke ("cancelToast", 2);
		
	}
	public void cancelToast(){
		toast.text = string.Empty;
	}
	public void showModifyPanel(int itemIndex){
		panelSelector.SetActive (false);
		panelModify.SetActive (true);
		panelModify.GetComponent<BlocksLevelModify> ().refresh (itemIndex);
	}
	public void showListPanel(){
		panelSelector.SetActive (true);
		panelModify.SetActive (false);
		ScrollList.RefillCells (0);
	}
	public void exchange(){
		// Fields take 1-based numbers, e.g. 3 becomes index 2; out-of-range values throw.
		int oriIndex = int.Parse (oriIndexText.text) - 1;
		int newIndex =int.Parse (newIndexText.text) - 1;
		BlocksLevelData level = levels [oriIndex];
		levels [oriIndex] = levels [newIndex];
		levels [newIndex] = level;
		ScrollList.RefillCells (0);
	}
	public void insert(){
		int oriIndex = int.Parse (oriIndexText.text) - 1;
		int newIndex =int.Parse (newIndexText.text) - 1;
		// Moving up: removing first does not shift earlier positions, so inserting at newIndex
		// lands the level there.
		if (oriIndex > newIndex) {
			BlocksLevelData level = levels [oriIndex];
			levels.RemoveAt (oriIndex); 
			levels.Insert (newIndex, level);
		} else if (oriIndex < newIndex) {
			// Moving down: inserting one past the target keeps oriIndex pointing at the original, and removing
			// it shifts the copy back onto newIndex.
			levels.Insert (newIndex + 1, levels [oriIndex]);
			levels.RemoveAt (oriIndex); 
		}
		ScrollList.RefillCells (0);
	}
}
