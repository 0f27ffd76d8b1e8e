// Stand-in for the community CustomFixedUpdate helper: runs a callback at a fixed rate from a per-frame Update, on
// scaled game time (so a paused game runs no steps).
using UnityEngine;

public class CustomFixedUpdate
{
    public delegate void OnFixedUpdateCallback(float aDeltaTime);

    private readonly OnFixedUpdateCallback m_Callback;
    private double m_Accumulated;
    private float m_Step;

    public CustomFixedUpdate(OnFixedUpdateCallback aCallback, float aFPS)
    {
        m_Callback = aCallback;
        updateRate = aFPS;
    }

    public float updateRate
    {
        get => 1f / m_Step;
        set => m_Step = 1f / value;
    }

    /// <summary>Runs every step that is due since the last frame; true when at least one ran.</summary>
    public bool Update()
    {
        m_Accumulated += Time.deltaTime;
        bool ran = false;
        while (m_Accumulated >= m_Step - 1e-6)
        {
            m_Accumulated -= m_Step;
            m_Callback(m_Step);
            ran = true;
        }
        return ran;
    }
}
