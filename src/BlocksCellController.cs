using UnityEngine;

/// <summary>
/// One square cell (100 units, pivot at its bottom-left) of the board background, a piece or a
/// piece's shadow.
/// </summary>
public class BlocksCellController : MonoBehaviour
{
    public void setColor(Color color)
    {
        GetComponent<MeshRenderer>().material.color = color;
    }
}
