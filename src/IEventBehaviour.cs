namespace DORLAVIA
{
    /// <summary>
    /// Driven by the EventController: started once after the services, then updated every frame
    /// and at its fixed step.
    /// </summary>
    public interface IEventBehaviour
    {
        void BehaviourStart(EventController eventController);
        void BehaviourUpdate();
        void BehaviourFixedUpdate(float deltaTime);
    }
}
