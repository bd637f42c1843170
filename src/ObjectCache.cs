using System;
using System.Collections.Generic;

/// <summary>
/// 对象缓存
/// </summary>
public class ObjectCache
{
    /// <summary>
    /// 缓存池
    /// </summary>
    private Dictionary<Type, object> _objectPools;
    public ObjectCache()
    {
        _objectPools = new Dictionary<Type, object>();
    }

    /// <summary>
    /// 获取对象
    /// </summary>
    /// <returns></returns>
    public ObjectPool<T> GetObjectPool<T>() where T : new()
    {
        Type key = typeof(T);
        object op;
        if (!_objectPools.TryGetValue(key, out op))
        {
            // Pools made here build with new T() and have no reset, so pushed objects keep their
            // state.
            op = new ObjectPool<T>(() => { return new T(); }, null);
            _objectPools.Add(key, op);
        }
        return (ObjectPool<T>)op;
    }
    /// <summary>
    /// 获取对象
    /// </summary>
    /// <returns></returns>
    public T Get<T>() where T : new()
    {
        return GetObjectPool<T>().Get();
    }
    /// <summary>
    /// 回收一个对象
    /// </summary>
    /// <param name="obj"></param>
    public void Push<T>(T obj)
    {
        ((ObjectPool<T>)_objectPools[typeof(T)]).Push(obj);
    }
    /// <summary>
    /// 注册一个自定义对象池
    /// </summary>
    /// <param name="objectPool"></param>
    /// <typeparam name="T"></typeparam>
    public void RegisterCustomObjectPool<T>(ObjectPool<T> objectPool)
    {
        // Add throws if a pool for T already exists, including one made by Get, so register before
        // first use.
        _objectPools.Add(typeof(T), objectPool);
    }
    /// <summary>
    /// 重置
    /// </summary>
    public void Reset()
    {
        // Drops every pool and the objects held; later gets build fresh pools.
        _objectPools.Clear();
    }
}
