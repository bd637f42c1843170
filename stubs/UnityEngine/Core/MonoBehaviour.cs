// Stand-in for the game engine (UnityEngine): MonoBehaviour, the base of scripts (coroutines, Invoke)
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            object r = EngineHost.Call(this, methodName, value, true);
            return r is IEnumerator e ? EngineHost.StartRoutine(this, e, methodName) : null;
        }
        public void StopCoroutine(Coroutine routine) { EngineHost.StopRoutines(this, routine); }
        public void StopCoroutine(IEnumerator routine) { EngineHost.StopRoutines(this, routine); }
        public void StopCoroutine(string methodName) { EngineHost.StopRoutines(this, methodName); }
        public void StopAllCoroutines() { EngineHost.StopRoutines(this, null); }

        public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }
        public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }

    }
}
