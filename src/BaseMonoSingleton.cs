using UnityEngine;

/// <summary>
/// A MonoSingleton whose subclasses set themselves up in onAwake and then Initialize, both called
/// from Awake in that order.
/// </summary>
public class BaseMonoSingleton<T> : MonoSingleton<T> where T : MonoBehaviour
{
    protected override void Awake()
    {
        base.Awake();
        onAwake();
        Initialize();
    }

    protected virtual void onAwake()
    {
    }

    public virtual void Initialize()
    {
    }
}
