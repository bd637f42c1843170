// Stand-in for the game engine (UnityEngine.UI): InputField, an edit box (only declared by the code)
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
    }
}
