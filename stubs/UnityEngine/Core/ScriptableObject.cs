// Stand-in for the game engine (UnityEngine): ScriptableObject, a data asset
using System;

namespace UnityEngine
{
    /// <summary>
    /// CreateInstance here calls no Awake or OnEnable, unlike Unity, which calls both.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            return so;
        }

        internal Object CloneAsset()
        {
            var copy = CreateInstance(GetType());
            JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(this), copy);
            copy.name = name + "(Clone)";
            return copy;
        }
    }
}
