using UnityEngine;

/// <summary>
/// One cup of a mode's section row; the lit cup shows for a completed section.
/// </summary>
public class SectionCupItem : MonoBehaviour
{
    [SerializeField]
    private GameObject cupOn;

    public void setCup(bool completed)
    {
        cupOn.SetActive(completed);
    }
}
