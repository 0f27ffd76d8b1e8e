/*
 * Shows one numbered level cell, drawn locked or unlocked with its earned stars from the shared
 * level data, and asks to play that level when clicked. ScrollCellIndex binds the cell to a
 * 1-based level number and stores the 0-based index that OnClick later reads. One pulsing
 * highlight, tagged with a shared tween ID, marks the cell that matches the best passed level.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Archon.SwissArmyLib.Coroutines;
using UnityEngine.Events;

namespace DORLAVIA
{
    public class LevelCellButton : MonoBehaviour
    {
        #region Variables
        /// <summary>
        /// Every cell uses this same ID, so killing by it stops whichever cell's highlight is
        /// pulsing, not only this one's.
        /// </summary>
        private const string TWEEN_ID = "BestLevel";

        public Text text;
        public Button button;
        public Image cellImg;
        public ListLevelsData listLevels;
        public GameObject LockObj;
        public GameObject UnlockObj;
        public Image HighLight;
        public Image[] Stars;


        public Sprite LockSpr;
        public Sprite UnlockSpr;
        public Sprite StarUnlock;
        public Sprite StarLock;
        public Color ColorLock;
        public Color ColorUnlock;

        private int m_Index;
        #endregion

        #region Methods
        /// <summary>
        /// Stars below the count get the unlocked sprite and the rest get the locked one. With 3
        /// images and star 2, images 0 and 1 light up and image 2 stays locked; a count of 0 locks
        /// them all.
        /// </summary>
        private void SetState(bool isUnlock, int star)
        {
            LockObj.SetActive(!isUnlock);
            UnlockObj.SetActive(isUnlock);
            text.color = isUnlock ? ColorUnlock : ColorLock;
            cellImg.sprite = isUnlock ? UnlockSpr : LockSpr;
            button.interactable = isUnlock;
            for (int i = 0; i < Stars.Length; i++)
            {
                if (i < star)
                {
                    Stars[i].sprite = StarUnlock;
                }
                else
                {
                    Stars[i].sprite = StarLock;
                }
            }

        }
        // Start is called before the first frame update
        void Start()
        {
            button.onClick.AddListener(OnClick);
        }

        

        private void ScrollCellIndex(int idx)
        {
            // Cells show 1-based numbers but the level data is 0-based, so idx 5 reads
            // levelStates[4].
            m_Index = idx - 1;

            string indexStr = idx.ToString();

            if (text != null)
            {
                text.text = indexStr;
            }

            if (m_Index < listLevels.levelStates.Length)
            {
                LevelState levelState = listLevels.levelStates[m_Index];
                SetState(levelState.IsUnlock, levelState.Star);
            }
            else
            {
                // With no saved state for this level, only the first level opens, so a fresh list
                // still has one playable cell.
                if (m_Index == 0)
                {
                    SetState(true, 0);
                }
                else
                {
                    SetState(false, 0);
                }
            }

            if (m_Index == listLevels.gameProgress.BestPassLevel)
            {
                // Completing the shared tween before killing it runs its OnComplete, which hides
                // the highlight on the cell that held it. Alpha is then reset to 0, so the new
                // pulse fades from clear to half opacity in 0.35 s and back.
                DOTween.Kill(TWEEN_ID, true);
                HighLight.gameObject.SetActive(true);
                var color = HighLight.color;
                color.a = 0;
                HighLight.color = color;
                HighLight.DOFade(0.5f, 0.35f).SetLoops(int.MaxValue, LoopType.Yoyo).SetId(TWEEN_ID).SetEase(Ease.InOutQuad).OnComplete(() =>
                {
                    Debug.Log("OnComplete");
                    HighLight.gameObject.SetActive(false);
                });
            }
            else
            {
                if (HighLight.gameObject.activeSelf)
                    DOTween.Kill(TWEEN_ID, true);
            }
        }

        private void OnClick()
        {
            // m_Index is 0 until the cell is bound. The event fires only if the data yields a
            // current level once currentIndex is set.
            if(listLevels != null && m_Index >= 0)
            {
                listLevels.currentIndex = m_Index;
                if (listLevels.GetCurrent() != null)
                {
                    listLevels.eventControl.RaiseEvent(GameEvent.CLICK_PLAY_LEVEL, this, new object[] { m_Index });
                }
            }
        }
        #endregion Methods
    }
}
