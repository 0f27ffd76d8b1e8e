using UnityEngine;
using UnityEngine.UI;

namespace DORLAVIA
{
    /// <summary>
    /// One ball in the ball shop. A click raises SHOP_BALL_CLICK with this BallUI as the sender,
    /// which BallScreenController compares with its own array.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class BallUI : MonoBehaviour
    {
        [SerializeField] private Image m_Ball;
        [SerializeField] private Text m_Speed;
        [SerializeField] private Text m_Size;
        [SerializeField] private Text m_BallCount;
        [SerializeField] private Text m_Skill;
        [SerializeField] private Text m_Price;

        [SerializeField] private GameObject m_Locked;
        [SerializeField] private GameObject m_Unlocked;
        [SerializeField] private GameObject m_Selected;

        private EventController m_EventController;

        private void Start()
        {
            m_EventController = FindObjectOfType<EventController>();
            GetComponent<Button>().onClick.AddListener(() =>
            {
                m_EventController.RaiseEvent(GameEvent.SHOP_BALL_CLICK, this);
            });
        }

        public void SetData(BallInfo info)
        {
            m_Ball.sprite = info.Sprite;
            m_Speed.text = info.Speed.ToString();
            m_Size.text = info.Size.ToString();
            m_BallCount.text = info.BallCount.ToString();
            m_Skill.text = info.Skill;
            m_Price.text = info.Price.ToString();
        }

        /// <summary>
        /// Locked shows the price, unlocked shows "use", selected shows "in use".
        /// </summary>
        public void SetState(bool isUnlocked, bool isSelected)
        {
            m_Locked.SetActive(!isUnlocked);
            m_Unlocked.SetActive(isUnlocked && !isSelected);
            m_Selected.SetActive(isUnlocked && isSelected);
        }
    }
}
