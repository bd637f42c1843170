/*
 * Palette entry bound to one cell status; turning its toggle on makes that status the one grid
 * clicks apply.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlocksLevelModifyColorItem : MonoBehaviour {

	public Image image;
	public Text cellStatusText;
	public Toggle toggle;
	public int cellStatus;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void setInfo(int cellStatus,ToggleGroup group){
		this.cellStatus = cellStatus;
		image.color = BlocksLevelSelectorItem.getColor (cellStatus);
		if (cellStatus == BlocksLevelGenerator.STATUS_NO_CELL) {
			// STATUS_NO_CELL is labelled "边缘" instead of a number.
			cellStatusText.text = "边缘";
		} else {
			cellStatusText.text = "" + cellStatus;
		}
		toggle.group = group;
		// Only status 1 starts on in the shared ToggleGroup, matching init's reset of
		// currenModifyCellStatus to 1.
		toggle.isOn = (cellStatus == 1);
	}
	public void onChecked(bool selected){
		if (selected) {
			LogUtil.Log ("++++++++++++++++change currenModifyCellStatus" + cellStatus);
			BlocksLevelModify.instance.currenModifyCellStatus = cellStatus;
		}
	}
}
