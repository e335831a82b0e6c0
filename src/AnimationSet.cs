/*
 * Data asset for one sprite animation: an id used for lookup, an ordered array of frames and a
 * loop flag. AnimatedImage plays it through these read-only accessors.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "AnimationSet", menuName = "GaltaNo/Animation Set")]
public class AnimationSet : ScriptableObject
{
    [SerializeField]
    private string m_Id;
    [SerializeField]
    private Frame[] m_Frames;
    [SerializeField]
    private bool m_Loop;

    public string id
    {
        get { return m_Id; }
    }

    public Frame[] frames
    {
        get { return m_Frames; }
    }

    public bool loop
    {
        get { return m_Loop; }
    }

    [Serializable]
    public class Frame
    {
        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private float m_Delay;

        public Sprite sprite
        {
            get { return m_Sprite; }
        }

        public float delay
        {
            get { return m_Delay; }
        }
    }
}
