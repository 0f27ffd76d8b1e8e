/*
 * Gathers the active direct children that carry listener or behaviour components once at Start,
 * then runs behaviour updates every frame and on a custom fixed tick built with rate 60, and
 * broadcasts game events to the listeners. Start works in a set order: tweening and the camera
 * helper are set up, the arrays are filled, services are initialized with this controller, each
 * behaviour is started, and only then is the fixed-tick driver created. Children switched off
 * later are skipped but never removed from the arrays.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace DORLAVIA
{
    public class EventController: MonoBehaviour
    {
        /// <summary>
        /// Index-aligned with the matching GameObject array, so entry i of each refers to the same
        /// child.
        /// </summary>
        private IEventListener[] m_Listeners;
        private IEventBehaviour[] m_Behaviours;

        private GameObject[] m_ListenerGameObjects;
        private GameObject[] m_BehaviourGameObjects;

        private CustomFixedUpdate m_CustomFixedUpdate;

        /// <summary>
        /// Counts custom fixed ticks since Start reset it to zero; being static, it is shared by
        /// every controller instance.
        /// </summary>
        public static long UpdateStep;

        void Start()
        {
            DOTween.Init(recycleAllByDefault: true, useSafeMode: false, LogBehaviour.ErrorsOnly);
            CameraHelper.SetMainCam(Camera.main);
            
            UpdateStep = 0;
            
            List<IEventListener> listeners = new List<IEventListener>();
            List<GameObject> listenerGameObjects = new List<GameObject>();
            List<GameObject> behaviourGameObjects = new List<GameObject>();
            for (int i = 0; i < transform.childCount; i++)
            {
                var listener = transform.GetChild(i).GetComponent<IEventListener>();
                // A child inactive at Start is never added, even if activated later, since the
                // scan runs only here.
                if (transform.GetChild(i).gameObject.activeInHierarchy && listener != null)
                {
                    listeners.Add(listener);
                    listenerGameObjects.Add(transform.GetChild(i).gameObject);
                }
            }
            m_Listeners = listeners.ToArray();
            m_ListenerGameObjects = listenerGameObjects.ToArray();
            
            List<IEventBehaviour>  behaviours = new List<IEventBehaviour>();
            for (int i = 0; i < transform.childCount; i++)
            {
                var behaviour = transform.GetChild(i).GetComponent<IEventBehaviour>();
                if (transform.GetChild(i).gameObject.activeInHierarchy && behaviour != null)
                {
                    behaviourGameObjects.Add(transform.GetChild(i).gameObject);
                    behaviours.Add(behaviour);
                }
            }
    
            m_Behaviours = behaviours.ToArray();
            m_BehaviourGameObjects = behaviourGameObjects.ToArray();
            // Services are initialized after the arrays are filled and before any BehaviourStart
            // call.
            Singleton<ServicesManager>.Instance.InitServices(true, true, false, this);
            
            for (int i = 0; i < m_Behaviours.Length; i++)
            {
                m_Behaviours[i].BehaviourStart(this);
            }
            
            Application.targetFrameRate = 60;
            m_CustomFixedUpdate = new CustomFixedUpdate(OnCustomFixedUpdate, 60);
            m_CustomFixedUpdate.updateRate = 60;
        }
   
        void Update()
        {
            m_CustomFixedUpdate.Update();
            
           for (int i = 0; i < m_Behaviours.Length; i++)
            {
                // activeSelf is checked on each call, so deactivating a child pauses its updates
                // without rebuilding the arrays.
                if(m_BehaviourGameObjects[i].activeSelf)
                {
                    m_Behaviours[i].BehaviourUpdate();
                }
            }
        }
        
        void OnCustomFixedUpdate(float deltaTime)
        {
            UpdateStep++;
            
            for (int i = 0; i < m_Behaviours.Length; i++)
            {
                if(m_BehaviourGameObjects[i].activeSelf)
                {
                    m_Behaviours[i].BehaviourFixedUpdate(deltaTime);
                }
            }
           
        }

        /// <summary>
        /// Listeners receive the event in child order, with sender and param passed through
        /// unchanged; inactive ones miss it.
        /// </summary>
        public void RaiseEvent(GameEvent gameEvent, object sender, params object[] param)
        {
            for (int i = 0; i < m_Listeners.Length; i++)
            {
                if(m_ListenerGameObjects[i].activeSelf)
                {
                    m_Listeners[i].OnEventRaise(gameEvent, sender, param);
                }
            }
        }
    }
}
