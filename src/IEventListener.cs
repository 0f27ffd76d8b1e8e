namespace DORLAVIA
{
    /// <summary>
    /// Receives every event the EventController raises while its object is active.
    /// </summary>
    public interface IEventListener
    {
        void OnEventRaise(GameEvent gameEvent, object sender, params object[] param);
    }
}
