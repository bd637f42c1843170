using UnityEngine;

/// <summary>
/// Marks a button whose ButtonAudio stays silent.
/// </summary>
public class ButtonAudioIgnore : MonoBehaviour
{
}
