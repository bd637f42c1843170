/*
 * Stack-based pool. Get pops the most recently pushed object, or calls the factory when the stack
 * is empty; Push runs the optional reset before storing the object.
 */
using System;
using System.Collections.Generic;

public class ObjectPool<T>
{
    private Func<T> _factoryMethod;
    private Action<T> _resetMethod;
    private Stack<T> _pool;

    public ObjectPool(Func<T> factoryMethod, Action<T> resetMethod = null)
    {
        _factoryMethod = factoryMethod;
        _resetMethod = resetMethod;
        _pool = new Stack<T>();
    }

    public T Get()
    {
        return _pool.Count == 0 ? _factoryMethod() : _pool.Pop();
    }

    public void Push(T obj)
    {
        if (_resetMethod != null)
        {
            _resetMethod(obj);
        }
        _pool.Push(obj);
    }
}
