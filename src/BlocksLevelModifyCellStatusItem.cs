/*
 * One clickable editor grid cell. It shows its status colour, and on click repaints itself with
 * the editor's chosen status and writes that status into the editor's copy at its flat index.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlocksLevelModifyCellStatusItem : MonoBehaviour {
	public Image image;
	private int index;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void setStatus(int index,int cellStatus){
		this.index =index;
		image.color = BlocksLevelSelectorItem.getColor(cellStatus);
	}
	public void onClicked(){
		setStatus(index,BlocksLevelModify.instance.currenModifyCellStatus);
		BlocksLevelModify.instance.changeCellStatusToCurrentModify(index);
	}
}
