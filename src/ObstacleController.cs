/*
 * Passes ball hits on to obstacle group components and spins rotating obstacles. OnBallHit looks
 * up the hit object in the obstacle group map, lets that group react, and plays the hit sound for
 * every hit. On each fixed step while active, every rotate component turns about z by Speed times
 * deltaTime. Start, resume and slow events turn this on, and pause turns it off.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace DORLAVIA
{
    public class ObstacleController : MonoBehaviour, IEventListener, IEventBehaviour
    {
        //map 
        private Dictionary<int, int> m_MapExploseRow;
        private Dictionary<int, int> m_MapExploseCol;
        private Dictionary<int, Vector2> m_ChangeDirection;
        private Dictionary<int, int> m_AddBall;
        private Dictionary<int, int> m_ExploseAround;
        private Dictionary<int, Vector3> m_ChangePosition;

        private bool m_IsActive;

        public void BehaviourStart(EventController eventController)
        {
        }
        public void OnBallHit(int hitObjID, int ballObjID)
        {
            // A hit on something that is not an obstacle group skips the group handler but still
            // plays the sound.
            if (Components.MapObstacleGroup.IsContain(hitObjID))
            {
                ObstacleGroupComponent obstacle = Components.MapObstacleGroup.Get(hitObjID);

                obstacle.OnObstacleHit(ballObjID, hitObjID);
            }

            Systems.Sound.PlayAudioBallHit(hitObjID);
        }

        public void BehaviourUpdate()
        {
        }

        public void BehaviourFixedUpdate(float deltaTime)
        {
            //kill when lose or pass
            if (!m_IsActive)
                return;

            int[] rotateArr = Components.MapRotate.GetArrayObjID();

            for(int i = 0; i < rotateArr.Length; i++)
            {
                RotateComponent rotateComp = Components.MapRotate.Get(rotateArr[i]);

                // In Unity a positive z rotation is counter-clockwise as seen from the default
                // camera, so clockwise spin rotates about -forward, at Speed degrees per second.
                if(rotateComp.IsClockwise)
                {
                    rotateComp.Transform.Rotate(-Vector3.forward * rotateComp.Speed * deltaTime);
                }
                else
                {
                    rotateComp.Transform.Rotate(Vector3.forward * rotateComp.Speed * deltaTime);
                }
            }
        }

        public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param)
        {
            switch (gameEvent)
            {
                case GameEvent.TEST_START_NEW:
                    m_IsActive = true;
                    break;

                case GameEvent.TEST_PAUSE:
                    m_IsActive = false;
                    break;
                case GameEvent.TEST_RESUME:
                    m_IsActive = true;
                    break;

                case GameEvent.TEST_SLOW:
                    m_IsActive = true;
                    break;
            }
        }
    }
}
