// Stand-in for the game engine (UnityEngine.EventSystems): EventTriggerType, the kind of pointer event
namespace UnityEngine.EventSystems
{
    public enum EventTriggerType { PointerClick = 4 }
}
