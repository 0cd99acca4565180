namespace TinyFrameWork
{
    /// <summary>
    /// Event channel held by EventDispatcher; no event is sent through it yet.
    /// </summary>
    public class EventManager
    {
    }
}
