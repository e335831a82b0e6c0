/*
 * Plays frame-by-frame sprite animations on a sibling Image by swapping its overrideSprite from a
 * coroutine. Animations come from a serialized list of AnimationSet assets, chosen by id or passed
 * in directly. Play always stops the running coroutine first, so at most one animation drives the
 * Image. Clear restores the Image's own sprite. With self-init on, enabling the object starts the
 * first set in the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class AnimatedImage : MonoBehaviour
{
    [SerializeField]
    private bool m_SelfInit;
    [SerializeField]
    private List<AnimationSet> m_AnimationSetsList = new List<AnimationSet>();

    private Coroutine m_CurrentAnimation;
    private Image m_Image;

    /// <summary>
    ///     Запуск анимации по Id.
    /// </summary>
    public void Play(string animationId, Action animationEndEvent = null)
    {
        // Takes the first set with a matching id. An unknown id returns without stopping the
        // animation already running.
        var animationSet = m_AnimationSetsList.Find(item => item.id == animationId);
        if (animationSet == null)
        {
            return;
        }
        
        Play(animationSet, animationEndEvent);
    }

    /// <summary>
    ///     Запуск анимации.
    /// </summary>
    public void Play(AnimationSet animationSet, Action animationEndEvent = null)
    {
        Stop();
        m_CurrentAnimation = StartCoroutine(Animation(animationSet, animationEndEvent));
    }

    /// <summary>
    ///     Остановка текущей анимации.
    /// </summary>
    public void Stop()
    {
        if (m_CurrentAnimation != null)
        {
            StopCoroutine(m_CurrentAnimation);
        }
        m_CurrentAnimation = null;
    }

    /// <summary>
    ///     Отчистка поля спрайта после остановки анимации.
    /// </summary>
    public void Clear()
    {
        Stop();
        
        // Fetched lazily because Clear may run before any animation has cached the Image.
        m_Image = m_Image ?? GetComponent<Image>();
        // Stop leaves the last frame shown, so this nulls the override to bring back the Image's
        // base sprite.
        m_Image.overrideSprite = null;
    }

    private IEnumerator Animation(AnimationSet animationSet, Action animationEndEvent)
    {
        m_Image = m_Image ?? GetComponent<Image>();
        m_Image.preserveAspect = true;

        int currentFrame = 0;
        var frames = animationSet.frames;

        // A non-looping set shows each frame once and then runs the end callback; with an empty
        // frames array it runs the callback at once. A looping set never leaves this loop, so its
        // callback never runs.
        while (animationSet.loop || currentFrame < frames.Length)
        {
            var frame = frames[currentFrame];

            m_Image.overrideSprite = frame.sprite;
            // WaitForSeconds uses scaled time, so frame delays stretch with Time.timeScale.
            yield return new WaitForSeconds(frame.delay);

            // Looping wraps the index: with 3 frames, index 2 becomes Mathf.Repeat(3, 3) = 0.
            currentFrame = animationSet.loop ? (int)Mathf.Repeat(currentFrame + 1, frames.Length) : currentFrame + 1;
        }

        if (animationEndEvent != null)
        {
            animationEndEvent();
        }
    }

    private void OnEnable()
    {
        if (!m_SelfInit || m_AnimationSetsList == null || m_AnimationSetsList.Count == 0)
        {
            return;
        }

        // Unity stops coroutines when the object is disabled, leaving a stale handle in
        // m_CurrentAnimation. Stop clears that handle before the restart.
        Stop();
        var id = m_AnimationSetsList[0].id;
        Play(id, null);
    }
}
