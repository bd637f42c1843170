/*
 * Draws the board's checkerboard background for a level. Each setLevelData call first destroys the
 * previously created cells. It then instantiates one cell prefab for each position whose status is
 * at least STATUS_TAKED_START, placed and scaled with the shared layout from
 * BlocksAreaUtils.instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlocksBackgroundManager : MonoBehaviour {
	public GameObject cellPrefab, bgCellParent;
	private Color color1,color2;
	/// <summary>
	/// Holds every background cell created, so the next setLevelData can destroy them.
	/// </summary>
	private List<GameObject> cells =  new List<GameObject>();
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {

	}
	public void setLevelData(BlocksLevelData levelData){
		for (int i = 0; i < cells.Count; i++) {
			Destroy (cells [i]);
		}
		cells.Clear();
		Color oddColor = BlocksLevelLoader.parseColorStr("#41495bff");
		Color evenColor =  BlocksLevelLoader.parseColorStr("#535b6eff");

		float width = BlocksAreaUtils.instance.getGameAreaWidth () / BlocksAreaUtils.CELL_COUNT;
		List<List<int>> cellStatus = levelData.getCellsStatus ();
		// Both loops run to CELL_COUNT, so the status grid needs at least that many rows and
		// columns.
		for (int i = 0; i < BlocksAreaUtils.CELL_COUNT; i++) {
			for (int j = 0; j < BlocksAreaUtils.CELL_COUNT; j++) {
				if (cellStatus [i] [j] >=BlocksLevelGenerator.STATUS_TAKED_START) {

					// Column j moves along x and row i along y, matching getCellPosition.
					float x = BlocksAreaUtils.instance.getGameAreaStartPos ().x + j  * width;
					float y = BlocksAreaUtils.instance.getGameAreaStartPos ().y +  i  * width;

					Vector3 pos = new Vector3 (x, y, 0);
					GameObject cell = Instantiate (cellPrefab, bgCellParent.transform);
					cells.Add (cell);
					cell.name = "bg" + i + "-" + j;
					cell.transform.localPosition = pos;
					cell.transform.localScale = Vector3.one * BlocksAreaUtils.instance.getGameAreaCellScale();
				
					BlocksCellController controller = cell.GetComponent<BlocksCellController> ();
					// Cells with an even i + j get oddColor and the rest get evenColor, e.g. (0,0)
					// and (1,1) share one colour while (0,1) gets the other.
					if (i % 2 == 0) {
						if (j % 2 == 0) {
							controller.setColor (oddColor);
						} else {
							controller.setColor (evenColor);
						}
					} else {
						if (j % 2 != 0) {
							controller.setColor (oddColor);
						} else {
							controller.setColor (evenColor);
						}
					}

				}
			}

		}
	}
}
