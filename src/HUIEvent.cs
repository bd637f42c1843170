/// <summary>
/// What a UI event listener receives.
/// </summary>
public class HUIEvent
{
    public stUIEventParams m_eventParams;
}
