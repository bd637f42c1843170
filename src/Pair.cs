/// <summary>
/// Mutable pair with value equality. Equals compares both members with the default EqualityComparer
/// and GetHashCode mixes their hashes, so pairs work as dictionary keys while left unchanged.
/// ToString gives "t1-t2", for example "3-A".
/// </summary>
public class Pair<T1, T2>
{
    public T1 t1;
    public T2 t2;

    public Pair(T1 _t1, T2 _t2)
    {
        t1 = _t1;
        t2 = _t2;
    }

    public override bool Equals(object obj)
    {
        Pair<T1, T2> p2 = obj as Pair<T1, T2>;
        if (p2 == null)
        {
            return false;
        }
        return System.Collections.Generic.EqualityComparer<T1>.Default.Equals(t1, p2.t1) && System.Collections.Generic.EqualityComparer<T2>.Default.Equals(t2, p2.t2);
    }

    public override int GetHashCode()
    {
        int h = -838867063;
        h = h * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(t1);
        h = h * -1521134295 + System.Collections.Generic.EqualityComparer<T2>.Default.GetHashCode(t2);
        return h;
    }

    public override string ToString()
    {
        return string.Format("{0}-{1}", t1, t2);
    }
}
