// Stand-in for the in-game log viewer plug-in (Reporter): a component that says when it is shown
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public bool show;

    public void doShow()
    {
        show = true;
        Debug.Log("[reporter] log viewer shown");
    }
}
