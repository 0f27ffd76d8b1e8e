/*
 * Moves the play area up or down from the "ABTestBanner" A/B test value, but only on screens tall
 * enough to pass the ratio check, and then broadcasts the chosen value.
 */
using UnityEngine;

namespace DORLAVIA{
public class             ABTestController : MonoBehaviour, IEventBehaviour{
public                   void     BehaviourFixedUpdate(float deltaTime){}//fed
public                   void     BehaviourUpdate(){}//fed

//=====================================
           //===inspector
[Header("AB test banner")]
[SerializeField] GameObject m_PlayArea= null;

//===implementation

EventController m_EventController;

public                   void        BehaviourStart(EventController eventController){
m_EventController = eventController;
float ratio = 1f * Screen.height/ Screen.width;

// The ratio is height over width, so a 1080×1920 portrait screen gives about 1.78 and continues.
// Shorter screens keep the scene position and raise no SET_AB_BANNER event.
if(ratio < 1.3666667f)
   return;
int abBanner = ServicesManager.ABTest().GetValue("ABTestBanner");
if (abBanner == 0) {
    m_PlayArea.transform.position = new Vector3(0, -.5f, 0);
} else {
    m_PlayArea.transform.position = new Vector3(0, .22f, 0);
}

m_EventController.RaiseEvent(GameEvent.SET_AB_BANNER, this, abBanner);
}//fed
}}//endc
