/*
 * Caches layout measurements of two UI panels, a square game board and a piece-selection area, and
 * converts between board cell indices (row, col) and local positions. Each getter computes its
 * value on first call from the panel RectTransforms or the main camera and stores it. A zero, or a
 * sentinel of -10000 or -1000, in a field means the value has not been computed yet. CELL_COUNT is
 * a mutable static shared with other classes, and setCellCount resets only the cell width and cell
 * scale caches. getCellPosition and getPositionCellIndex are inverses built on the same start
 * position and cell width.
 */
using UnityEngine;

public class BlocksAreaUtils: MonoBehaviour{
	/// <summary>
	/// Static singleton set in Awake; other scripts reach the shared layout through it.
	/// </summary>
	public static BlocksAreaUtils instance;
	/// <summary>
	/// Cells per board side; the board is CELL_COUNT by CELL_COUNT. Other classes assign it
	/// directly without setCellCount, which leaves the cached cell width and scale as they were.
	/// </summary>
	public static int CELL_COUNT  = 9;
	//一个cell的原始图片的宽度
	public static float CELL_ORI_WIDTH_PIXEL  = 100;
	//一行最多显示的cell数量
	public static int ONEROW_MAX_COUNT =6;
	private Vector3 worldScreenInfo = Vector3.zero;
	/// <summary>
	/// The sentinel (-10000, -10000) marks the start position as not yet computed.
	/// </summary>
	private Vector2 gameAreaStartPos = new Vector2 (-10000,-10000);
	private Vector2 gameSelectBounds = Vector2.zero;
	private Vector2 gameSelectWorldBounds= Vector2.zero;
	private Vector2 selectAreaStartPos = new Vector2 (-1000,-1000);
	public GameObject gameAreaPanel,selectAreaPanel;
	/// <summary>
	/// gameAreaWidth is in rect (local UI) units, while gameMainWidth is in world units.
	/// </summary>
	private float gameAreaWidth,gameMainWidth;
	private float pixelToWorldScale;
	private float oneCellWidth;
	private float gameAreaCellScale;
	private float gameSelectAreaItemMargin;
	private float gameSelectAreaLineMargin;

	void Awake(){
		instance = this;
	}
	/// <summary>
	/// Zeroing the two caches makes the next getOneCellWidth and getGameAreaCellScale recompute
	/// them with the new count.
	/// </summary>
	public void setCellCount(int cellCount){
		CELL_COUNT = cellCount;
		oneCellWidth = 0;
		gameAreaCellScale = 0;
	}
	public Vector3 getScreenEdgeInWorld(){
		// Vector3.zero marks the unset cache, so the camera is queried only once.
		if (worldScreenInfo.Equals (Vector3.zero)) {
			Vector3 screenPos = new Vector3 (Screen.width, Screen.height,0);
			// Converts the top-right screen corner to world space; getPixelToWorldScale treats its
			// x as half the visible world width.
			worldScreenInfo = Camera.main.ScreenToWorldPoint (screenPos);
		}
		return worldScreenInfo;
	}

	public float getGameAreaWidth(){
		if (gameAreaWidth == 0) {
			RectTransform rect = gameAreaPanel.GetComponent<RectTransform> ();
			// Taking the smaller side gives the largest square that fits the panel, e.g. a 900 x
			// 1000 rect gives 900.
			gameAreaWidth = Mathf.Min (rect.rect.width, rect.rect.height);
		}
		return gameAreaWidth;
	}

	public float getGameMainWidth(){
		if (gameMainWidth == 0) {
			RectTransform rect = gameAreaPanel.GetComponent<RectTransform> ();
			Vector3[] worldCorners =  new Vector3[4];
			rect.GetWorldCorners (worldCorners);
			// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so [2].x -
			// [1].x is the world width and [1].y - [0].y the world height.
			gameMainWidth =  Mathf.Min (worldCorners[2].x - worldCorners[1].x,worldCorners[1].y - worldCorners[0].y);
		}
		return gameMainWidth;
	}
	public Vector2 getGameAreaStartPos(){
		if (gameAreaStartPos.x == -10000 && gameAreaStartPos.y == -10000) {
			RectTransform rect = gameAreaPanel.GetComponent<RectTransform> ();
			// Adds half the leftover width to centre the square in the panel, e.g. rect width 1000
			// and square 900 add 50 to localPosition.x.
			float startX = (gameAreaPanel.transform.localPosition.x+(rect.rect.width- getGameAreaWidth()) / 2);
			float startY = (gameAreaPanel.transform.localPosition.y+(rect.rect.height - getGameAreaWidth()) / 2);
			gameAreaStartPos = new Vector2(startX,startY);
		}
		return gameAreaStartPos;
	}

	public float getPixelToWorldScale(){
		if (pixelToWorldScale == 0) {
			float gameAreaWidth = getGameAreaWidth();
			// World units per screen pixel, e.g. an edge x of 5 on a 1000-pixel-wide screen gives
			// 0.01.
			pixelToWorldScale =  2 * getScreenEdgeInWorld ().x / Screen.width ;
		}
		return pixelToWorldScale;
	}
	public float getOneCellWidth(){
		if (oneCellWidth == 0) {
			// For example, 900 / 9 gives 100 per cell.
			oneCellWidth = getGameAreaWidth () / CELL_COUNT;
		}
		return oneCellWidth;
	}
	public float getGameAreaCellScale(){
		if (gameAreaCellScale == 0) {
			// Scales a cell sprite CELL_ORI_WIDTH_PIXEL wide to the board cell size, e.g. 900 / 9
			// / 100 = 1.
			gameAreaCellScale = getGameAreaWidth () / CELL_COUNT/ CELL_ORI_WIDTH_PIXEL;
		}
		return gameAreaCellScale;
	}
	public Vector2 getGameSelectBounds(){
		if (gameSelectBounds == Vector2.zero) {
			RectTransform rect = selectAreaPanel.GetComponent<RectTransform> ();
			gameSelectBounds = new Vector2 (rect.rect.width, rect.rect.height);
		}
		return gameSelectBounds;
	}
	//gameSelectAreaPanel的世界坐标宽度
	public Vector2 getGameSelectWorldBounds(){
		if (gameSelectWorldBounds == Vector2.zero) {
			RectTransform rect = selectAreaPanel.GetComponent<RectTransform> ();
			Vector3[] worldCorners =  new Vector3[4];
			rect.GetWorldCorners (worldCorners);
			float height = worldCorners[1].y - worldCorners[0].y;
			float width = worldCorners[2].x - worldCorners[1].x;
			// The Vector3 is implicitly converted to Vector2, dropping z.
			gameSelectWorldBounds = new Vector3(width,height);
		}
		return gameSelectWorldBounds;
	}
	//gameSelectAreaPanel的世界坐标起始x
	public float getGameSelectWorldStartX(){
		// Not cached, so each call reflects the panel's current world position; index 0 is the
		// bottom-left corner.
		RectTransform rect = selectAreaPanel.GetComponent<RectTransform> ();
		Vector3[] worldCorners =  new Vector3[4];
		rect.GetWorldCorners (worldCorners);
		float startX =  worldCorners [0].x ; 
		return startX;
	}
	public Vector2 getSelectAreaStartPos(){
		// The sentinel (-1000, -1000) marks the start position as unset.
		if (selectAreaStartPos.x == -1000 && selectAreaStartPos.y ==-1000) {
			selectAreaStartPos = new Vector2 (selectAreaPanel.transform.localPosition.x,selectAreaPanel.transform.localPosition.y);
		}
		return selectAreaStartPos;
	}
	public float getGameSelectAreaItemMargin(){
		if (gameSelectAreaItemMargin == 0) {
			Vector2 bounds = getGameSelectBounds ();
			// One forty-eighth of the width when ONEROW_MAX_COUNT is 6, e.g. 960 gives 20.
			gameSelectAreaItemMargin = bounds.x * (1f / (ONEROW_MAX_COUNT * 8));
		}
		return gameSelectAreaItemMargin;
	}
	///gameSelectArea 行间距
	public float getGameSelectAreaLineMargin(){
		if (gameSelectAreaLineMargin == 0) {
			Vector2 bounds = getGameSelectBounds ();
			// One sixteenth of the height, e.g. 320 gives 20.
			gameSelectAreaLineMargin = bounds.y * 1f / 16;
		}
		return gameSelectAreaLineMargin;
	}
	/// <summary>
	/// 获取row，col对应的坐标。
	/// 坐标必须通过计算获取，不能从object中直接获取，因为代入方块移动时，可能正由动画改变着位置，得到的值将是动画运动中的值
	/// </summary>
	/// <returns>The cell position.</returns>
	/// <param name="cellIndex">Cell index (row, col).</param>
	public Vector3 getCellPosition(Vector2 cellIndex){
		// Computed directly instead of through the oneCellWidth cache. cellIndex.x is the row and
		// moves along y, cellIndex.y is the column and moves along x, both starting at the board
		// start position.
		float cellWidth  = getGameAreaWidth() / CELL_COUNT;
		Vector2 startPos = getGameAreaStartPos ();
		return new Vector3 (startPos.x + cellIndex.y * cellWidth , startPos.y + cellIndex.x * cellWidth,0);
	}
	//根据位置获取row，col
	public Vector2 getPositionCellIndex(Vector3 pos,float pieceWidth){
		// Moves x left by half the given width before rounding, e.g. a pieceWidth of 200 moves it
		// 100 to the left.
		pos = new Vector3(pos.x - pieceWidth / 2 , pos.y, pos.z);
		return getPositionCellIndex (pos);
	}
	//根据位置获取row，col
	public Vector2 getPositionCellIndex(Vector3 pos){
		float cellWidth  = getGameAreaWidth() / CELL_COUNT;
		Vector2 startPos = getGameAreaStartPos ();
		// The int cast truncates toward zero; the checks below turn that into rounding to the
		// nearest cell.
		int col = (int)((pos.x - startPos.x) / cellWidth );
		if (pos.x - startPos.x > 0 ) {
			// Example with cellWidth 100: offset 260 truncates to col 2, the remainder 60 is at
			// least 50, so col becomes 3.
			if (pos.x - startPos.x - col*cellWidth >= cellWidth / 2 ) {
				col++;
			} 
		} else if (pos.x - startPos.x < 0){
			// For negative offsets col*cellWidth is negative: offset -260 gives col -2, then 260 -
			// 200 = 60 is at least 50, so col becomes -3.
			if (Mathf.Abs(pos.x - startPos.x) + col * cellWidth>= cellWidth / 2) {
				col--;
			}
		} 
		// Rows use the same nearest-cell rounding along y.
		int row = (int)((pos.y - startPos.y) / cellWidth);
		if (pos.y - startPos.y > 0 ) {
			if (pos.y - startPos.y - row * cellWidth >= cellWidth / 2) {
				row++;
			} 
		} else if (pos.y - startPos.y < 0){
			if (Mathf.Abs(pos.y - startPos.y) + row * cellWidth >= cellWidth /2 ){
				row--;
			}			
		} 
		// Returned as (row, col), the order getCellPosition expects.
		return new Vector2 (row, col);
	}
}
