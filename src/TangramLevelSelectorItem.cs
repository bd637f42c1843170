/*
 * Draws one cell of the level list. It shows the level's 1-based number, a toggle that mirrors
 * whether the index is in TangramLevelSelector.selectedIndex, and a thumbnail of the level's
 * pieces drawn as closed LineRenderer outlines. ScrollCellIndex rebinds the cell to an index and
 * tears down the previous outlines first. getCenterPos and getScale place each piece by its grid
 * cell, scaled so the level's cells span 300 units. The toggle and button handlers write back to
 * the selector.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TangramLevelSelectorItem : MonoBehaviour
{

    private LevelData levelData;

    public GameObject lineRender;

    public Toggle toggle;

    public Text index;

    /// <summary>
    /// Assigned before the bounds check, so the toggle and modify handlers use it even when no
    /// level was bound.
    /// </summary>
    private int idx;

    /// <summary>
    /// A stored count of 0 is read as OLD_CELL_COUNT.
    /// </summary>
    private int cellCount;

    /// <summary>
    /// Outline objects this cell owns.
    /// </summary>
    private List<GameObject> gameObjs = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Returns early, leaving the old outlines in place, when the selector or its levels are
    /// missing or idx is past the end.
    /// </summary>
    private void ScrollCellIndex(int idx)
    {
        this.idx = idx;
        if (TangramLevelSelector.instance == null ||
            TangramLevelSelector.instance.levels == null ||
            idx >= TangramLevelSelector.instance.levels.Count)
        {
            return;
        }

        // Thumbnail outlines from the previous binding are unparented and destroyed first, so a
        // reused cell never shows two levels' pieces at once; the material each one got its own
        // copy of when coloured goes with it.
        for (int i = 0; i < gameObjs.Count; i++)
        {
            gameObjs[i].transform.SetParent(null);
            Destroy(gameObjs[i].GetComponent<LineRenderer>().material);
            Destroy(gameObjs[i]);
        }
        gameObjs.Clear();

        index.text = string.Empty + (idx + 1);
        if (TangramLevelSelector.instance.selectedIndex.Contains(idx))
        {
            toggle.isOn = true;
        }
        else
        {
            toggle.isOn = false;
        }

        levelData = TangramLevelSelector.instance.levels[idx];
        cellCount = levelData.getCellCount() == 0 ? TangramAreaUtils.OLD_CELL_COUNT : levelData.getCellCount();
        List<TangramPieceData> pieceDatas = levelData.getPieces();
        for (int i = 0; i < pieceDatas.Count; i++)
        {
            TangramPieceData pieceData = pieceDatas[i];
            Vector3 centerPos = getCenterPos(pieceData);
            GameObject obj = GameObject.Instantiate<GameObject>(lineRender);
            gameObjs.Add(obj);
            obj.transform.SetParent(this.gameObject.transform);
            LineRenderer lineRenderer = obj.GetComponent<LineRenderer>();
            lineRenderer.material.color = new Color(0f, 0f, 0f);
            // The extra position repeats the first vertex so the outline closes.
            lineRenderer.positionCount = pieceData.getVertexs().Count + 1;
            for (int j = 0; j < pieceData.getVertexs().Count; j++)
            {
                // Each point is (vertex + cell centre) × scale. For example, vertex (0.5, 0) in a
                // piece centred at (2.5, 3.5) with 10 cells (scale 30) lands at (90, 105).
                lineRenderer.SetPosition(j, pieceData.getVertexs()[j] * getScale() + centerPos * getScale());
            }
            lineRenderer.SetPosition(pieceData.getVertexs().Count, pieceData.getVertexs()[0] * getScale() + centerPos * getScale());
            obj.transform.localScale = Vector3.one;
            obj.transform.position = Vector3.zero;
            obj.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// The screen-to-world factors cancel, so the result is 300 / cellCount, e.g. 30 units per cell
    /// for 10 cells.
    /// </summary>
    public float getScale()
    {
        Vector3 worldScreenInfo = TangramAreaUtils.Instance.getScreenEdgeInWorld();
        float wWidth = (worldScreenInfo.x * 2) * (300 / (float) Screen.width);
        float scale = wWidth / cellCount;
        scale = scale * (Screen.width / (2f * worldScreenInfo.x));
        return scale;
    }

    /// <summary>
    /// Uses the same row-major index as TangramAreaUtils.getCorrectPosition but in cell units:
    /// index 32 with 10 cells gives (2.5, 3.5, 0).
    /// </summary>
    public Vector3 getCenterPos(TangramPieceData pieceData)
    {
        int centerIndex = pieceData.getCenterIndex();
        int x = centerIndex % cellCount;
        int y = centerIndex / cellCount;
        Vector3 centerPos = new Vector3(x + 0.5f, y + 0.5f, 0);
        return centerPos;
    }

    public void onChecked(bool selected)
    {
        if (selected)
        {
            // The Contains check keeps the index from being added twice, so one Remove is enough
            // to clear it.
            if (!TangramLevelSelector.instance.selectedIndex.Contains(idx))
            {
                TangramLevelSelector.instance.selectedIndex.Add(idx);
            }
        }
        else
        {
            TangramLevelSelector.instance.selectedIndex.Remove(idx);
        }

        LogUtil.Log("=======" + TangramLevelSelector.instance.selectedIndex);
        TangramLevelSelector.instance.refreshSelectedCount();
    }

    public void modifyButtonClicked()
    {
        // Passes this cell's bound index to the selector.
        TangramLevelSelector.instance.modifyItem(idx);
    }
}
