/*
 * Tracks tutorial progress and drives a TutorialController. The done flag is saved through the
 * IDataService given to CheckIsDone. The tutorial-hand flag is saved separately through
 * ServicesManager.DataNormal(). In Level play the steps run as StartPlayFirstShoot, then
 * StartPlaySecondShoot, then EndTutorial. Classic and OneHundred modes always count as done.
 * CheckIsDone must be called before EndTutorial, because it stores the data service that
 * EndTutorial writes to.
 */
using UnityEngine;
using DG.Tweening;
using Root;

namespace DORLAVIA
{
    public class TutorialSystem
    {
        private enum TutStep
        {
            None,
            FirstShoot,
            SecondShoot,
        }
        private TutStep m_Step = TutStep.None;
        public TutorialController controller;

        private bool m_IsTutSkill = false;
        private bool m_IsDone = false;

        public Vector3 targetShootPos;
        public Vector3 startShootPos;

        private const string SaveDoneTutorial = "DoneTutorial";
        private IDataService m_Data;

        private bool m_IsDoneTutorialHand = false;
        private string m_TutorialHandSaveKey = "TutorialHandKey";
        public TutorialSystem()
        {
        }
        /// <summary>
        /// Having played level 1 marks the tutorial done and saves that. A finished tutorial also
        /// marks the hand hint as done.
        /// </summary>
        public void CheckIsDone(IDataService data, bool isPlayedLevel1)
        {
            m_Data = data;
            m_IsDone = data.GetBool(SaveDoneTutorial);
            if (isPlayedLevel1 && !m_IsDone)
            {
                m_IsDone = true;
                data.SetBool(SaveDoneTutorial, true);
            }
            m_IsDoneTutorialHand = ServicesManager.DataNormal().GetBool(m_TutorialHandSaveKey);
            if(m_IsDone && !m_IsDoneTutorialHand)
            {
                m_IsDoneTutorialHand = true;
                ServicesManager.DataNormal().SetBool(m_TutorialHandSaveKey, true);
            }
            m_IsDone = true;
        }

        /// <summary>
        /// This is the aim vector from the start position to the target. Both are public fields set
        /// from outside.
        /// </summary>
        public Vector3 GetTargetDirect()
        {
            return targetShootPos - startShootPos;
        }

        public bool IsDoneTutorialHand()
        {
            return m_IsDoneTutorialHand;
        }
        public void SetDoneTutorialHand()
        {
            m_IsDoneTutorialHand = true;
            ServicesManager.DataNormal().SetBool(m_TutorialHandSaveKey, true);
        }
        public bool IsDoneTutorial()
        {
            if (Components.GameMode == Mode.Classic) return true;
            if (Components.GameMode == Mode.OneHundred) return true;
            return m_IsDone;
        }
        public bool IsRunTutorial()
        {
            if (Components.GameMode == Mode.Classic) return false;
            if (Components.GameMode == Mode.OneHundred) return false;
            return !m_IsDone;
        }

        public bool IsFirstAimShoot()
        {
            return m_Step == TutStep.FirstShoot;
        }
        public bool IsSecondAimShoot()
        {
            return m_Step == TutStep.SecondShoot;
        }

        public bool IsTutSkill()
        {
            return m_IsTutSkill;
        }

        /// <summary>
        /// Aiming is not a skill step, so the skill flag is cleared. The hand hint appears only
        /// when asked for.
        /// </summary>
        public void ShowTutAimShoot(bool isShowTutHand)
        {
            m_IsTutSkill = false;
            controller.ShowDarkShoot();
            if(isShowTutHand)
                controller.ShowTutHandTouchHold();
        }

        public void ShowTutSkillLightning()
        {
            m_IsTutSkill = true;
            controller.ShowDarkAll();
            controller.ShowCloneSkillLightning();
        }
        public void ShowTutSkillAddBall()
        {
            m_IsTutSkill = true;
            controller.TweenChangeDark();
            controller.ShowDarkAll();
            controller.ShowCloneSkillAddBall();
        }

        public void StartPlayFirstShoot()
        {
            m_Step = TutStep.FirstShoot;
            ShowTutAimShoot(true);
        }
        /// <summary>
        /// The second shot skips the hand hint.
        /// </summary>
        public void StartPlaySecondShoot()
        {
            m_Step = TutStep.SecondShoot;
            ShowTutAimShoot(false);
            Systems.Tutorial.controller.HideCloneBallsBack();
        }
        public void EndTutorial()
        {
            m_IsDone = true;
            m_Step = TutStep.None;
            controller.HideAll();
            m_Data.SetBool(SaveDoneTutorial, true);

            Systems.Tutorial.controller.HideCloneBallsBack();
        }
    }
}
