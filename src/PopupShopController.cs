/*
 * Shows and hides the shop popup in response to game events and mirrors the ruby total into a
 * label. Opening the shop freezes scaled game time and closing it restores normal speed.
 * BehaviourStart hides the popup, so it starts closed whatever its scene state.
 */
using UnityEngine;

namespace DORLAVIA {
  public class PopupShopController : MonoBehaviour, IEventBehaviour, IEventListener {
    #region  Inspector Variables.
    [SerializeField] private GameObject       m_PopupShop = null;
    [SerializeField] private UnityEngine.UI.Text m_RubyTxt = null;
    #endregion

    #region  IEventListener
    public void OnEventRaise (GameEvent gameEvent, object sender, params object[] param) {
      switch (gameEvent) {
        case GameEvent.CLOSE_POPUP_SHOP:
          // A time scale of 1 resumes anything driven by scaled time that was frozen when the shop
          // opened.
          Time.timeScale = 1;
          m_PopupShop.SetActive(false);
          break;
        case GameEvent.OPEN_POPUP_SHOP:
          Time.timeScale = 0;
          m_PopupShop.SetActive(true);
          break;
        case GameEvent.UPDATE_RUBY:
          // The sender must pass the ruby count as a boxed int in param[0]; another type makes
          // this cast throw.
          UpdateRubyTxt((int)param[0]);
          break;
      }
    }
    #endregion

    #region  IEventBehaviour
    public void BehaviourFixedUpdate (float deltaTime) {
    }

    public void BehaviourStart (EventController eventController) {
      m_PopupShop.SetActive(false);
    }

    public void BehaviourUpdate () {
    }
    #endregion

    #region  Private Functions.
    private void UpdateRubyTxt (int value) {
      m_RubyTxt.text = value.ToString();
    }
    #endregion
  }
}
