namespace Pelvavik
{
    /// <summary>
    /// What ContextManager keeps on its stack: the type of the view to show, plus whatever data a
    /// subclass carries to (and back from) that view.
    /// </summary>
    public class BaseContext
    {
        public UIType ViewType { get; private set; }

        public BaseContext(UIType viewType)
        {
            ViewType = viewType;
        }
    }
}
