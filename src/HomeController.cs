/*
 * Empty MonoBehaviour with a no-op constructor and Start.
 */
using DG.Tweening;
using Pelvavik;
using UnityEngine;
using UnityEngine.UI;

public class HomeController : MonoBehaviour
{
    public HomeController()
    {
    }

    // Use this for initialization
    private void Start()
    {
    }
}
