/*
 * Runs the ball-skin shop tab. It fills each BallUI slot from BallInfos and the user's unlock
 * flags, and on SHOP_BALL_CLICK either selects an unlocked skin or buys a locked one with Ruby.
 * The selected index in UserData picks the sprite written into BallsPrefabData and onto the ball
 * and preview prefabs, which BallLinePreviewController reads when it shows the preview.
 */
using UnityEngine;

namespace DORLAVIA
{
    public class BallScreenController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        #region Parameters
        private bool m_IsActive;

        // Ball
        [Header("Balls")]
        [SerializeField] private BallUI[] m_Balls = null;
        [SerializeField] private BallInfos m_BallInfos = null;
        [SerializeField] private UserData m_UserData = null;
        [SerializeField] private BallsPrefabData m_BallsPrefab = null;
        #endregion

        #region Implement IEvent
        EventController m_EventController = null;
        #endregion

        #region Implement IEventListener
        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.SHOP_BALL_CLICK:
                    OnShopBallClick((BallUI)sender);
                    break;
            }
        }

        private void OnClickThisTab()
        {
            if (!m_IsActive)
            {
                m_IsActive = true;
            }
        }

        private void OnClickOtherTab()
        {
            if (m_IsActive)
            {
                m_IsActive = false;
            }
        }
        #endregion

        #region Implement IEventBehaviour
        /// <summary>
        /// Every slot gets its info and its locked or unlocked look, unselected. Then the saved
        /// selection is marked and its sprite is pushed to the prefabs.
        /// </summary>
        public void BehaviourStart(EventController eventController)
        {
            m_EventController = eventController;

            for (int i = 0; i < m_Balls.Length; i++)
            {
                m_Balls[i].SetData(m_BallInfos.BallInfo[i]);
                m_Balls[i].SetState(m_UserData.IsUnlockBalls[i], false);
            }

            m_Balls[m_UserData.BallIndex].SetState(true, true);

            SetCurrentBallsPrefab();
        }

        public void BehaviourUpdate()
        {

        }

        public void BehaviourFixedUpdate(float deltaTime)
        {

        }
        #endregion

        #region Functions
        /// <summary>
        /// Clears the selection on every slot and handles the clicked one. It then marks whichever
        /// index is selected at the end, which is the previous one if a purchase failed.
        /// </summary>
        void OnShopBallClick(BallUI ballUI)
        {
            for (int i = 0; i < m_Balls.Length; i++)
            {
                m_Balls[i].SetState(m_UserData.IsUnlockBalls[i], false);

                if (ballUI == m_Balls[i])
                {
                    if (m_UserData.IsUnlockBalls[i] == false)
                    {
                        // buy balls
                        if (m_UserData.Ruby >= m_BallInfos.BallInfo[i].Price)
                        {
                            m_UserData.IsUnlockBalls[i] = true;
                            m_UserData.Ruby = m_UserData.Ruby - m_BallInfos.BallInfo[i].Price;

                            m_EventController.RaiseEvent(GameEvent.UPDATE_RUBY, this, m_UserData.Ruby);

                            m_UserData.BallIndex = i;
                            SetCurrentBallsPrefab();

                            m_EventController.RaiseEvent(GameEvent.LOG_BUY_BALL, this, i);
                        }
                        else
                        {
                            // Not enough Ruby raises CLICK_TAB_SHOP with true.
                            m_EventController.RaiseEvent(GameEvent.CLICK_TAB_SHOP, this, true);
                        }
                    }
                    else
                    {
                        // balls indicator
                        m_UserData.BallIndex = i;
                        SetCurrentBallsPrefab();
                    }
                }
            }

            m_Balls[m_UserData.BallIndex].SetState(true, true);
        }

        /// <summary>
        /// Keeps currentSprite and both prefab assets in step with UserData.BallIndex.
        /// </summary>
        private void SetCurrentBallsPrefab()
        {
            m_BallsPrefab.currentSprite = m_BallsPrefab.ballSprites[m_UserData.BallIndex];
            m_BallsPrefab.ballPrefab.GetComponent<SpriteRenderer>().sprite = m_BallsPrefab.currentSprite;
            m_BallsPrefab.ballPreviewPrefab.GetComponent<SpriteRenderer>().sprite = m_BallsPrefab.currentSprite;
        }

        private void OnApplicationQuit()
        {
            // In the editor, changes made to assets during play remain after play ends, so the
            // sprite at index 0 is put back.
            if (Application.isEditor)
            {
                m_BallsPrefab.currentSprite = m_BallsPrefab.ballSprites[0];
                m_BallsPrefab.ballPrefab.GetComponent<SpriteRenderer>().sprite = m_BallsPrefab.currentSprite;
                m_BallsPrefab.ballPreviewPrefab.GetComponent<SpriteRenderer>().sprite = m_BallsPrefab.currentSprite;
            }
        }
        #endregion
    }
}
