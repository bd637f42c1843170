// Stand-in for the game engine (UnityEngine): RectTransform, a Transform with a size (every object's transform here)
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        Vector2 _size = new Vector2(100f, 100f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get { return _size; } set { _size = value; } }
        public Vector2 anchoredPosition { get { return new Vector2(lpos.x, lpos.y); } set { lpos = new Vector3(value.x, value.y, lpos.z); } }
        public Vector3 anchoredPosition3D { get { return lpos; } set { lpos = value; } }
        // The upper right corner relative to the upper right anchor; setting it moves that corner only.
        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(_size, Vector2.one - pivot); }
            set
            {
                Vector2 d = value - offsetMax;
                _size += d;
                anchoredPosition += Vector2.Scale(d, pivot);
            }
        }
        public Rect rect { get { return new Rect(-pivot.x * _size.x, -pivot.y * _size.y, _size.x, _size.y); } }

        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect;
            corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin, 0f));
            corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax, 0f));
            corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax, 0f));
            corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin, 0f));
        }
    }
}
