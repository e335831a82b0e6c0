/*
 * Runs several presenters at once and reports completion when the last one finishes. Every child
 * gets the same completion handler, and each call checks whether any child is still in progress.
 */
using System;
using UnityEngine;

public class PresenterParallel : PresenterBehaviour
{
    [SerializeField]
    private PresenterBehaviour[] m_Presenters;

    private Action m_OnShown;
    private Action m_OnHidden;
    private bool m_InProgress;

    public override bool inProgress
    {
        get { return m_InProgress; }
    }

    public override void Show(Action onShown)
    {
        // With an empty array no child calls back, so inProgress stays true and onShown is never
        // invoked.
        m_InProgress = true;

        m_OnShown = onShown;

        for (int i = 0; i < m_Presenters.Length; i++)
        {
            m_Presenters[i].Show(HandleShowComplete);
        }
    }

    public override void Hide(Action onHidden)
    {
        m_InProgress = true;

        m_OnHidden = onHidden;

        for (int i = 0; i < m_Presenters.Length; i++)
        {
            m_Presenters[i].Hide(HandleHideComplete);
        }
    }

    private void HandleShowComplete()
    {
        // The first full completion clears the flag, so later child callbacks return here and
        // onShown runs once. Disabling the object also clears the flag, which silences pending
        // callbacks.
        if (!inProgress)
        {
            return;
        }

        for (int i = 0; i < m_Presenters.Length; i++)
        {
            if (m_Presenters[i].inProgress)
            {
                return;
            }
        }

        m_InProgress = false;

        m_OnShown.InvokeSafe();

    }

    private void HandleHideComplete()
    {
        if (!inProgress)
        {
            return;
        }

        for (int i = 0; i < m_Presenters.Length; i++)
        {
            if (m_Presenters[i].inProgress)
            {
                return;
            }
        }

        m_InProgress = false;

        m_OnHidden.InvokeSafe();
    }

    private void OnDisable()
    {
        m_InProgress = false;
    }
}
