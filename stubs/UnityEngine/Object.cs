// Stand-in for the Unity engine (UnityEngine): the base Object (destroyed objects compare equal to null) and its statics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] private string m_Name = "";

        public string name
        {
            // Unlike Unity, whose Equals compares the way == does so that a destroyed object
            // equals null, this stub's Equals is plain reference equality.
            get { return this is Component c && c.m_GameObject is not null ? c.m_GameObject.name : m_Name; }
            set
            {
                if (this is Component c && c.m_GameObject is not null) c.m_GameObject.name = value;
                else m_Name = value;
            }
        }

        public static implicit operator bool(Object exists)
        {
            return exists is not null && !exists.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.m_Destroyed, yNull = y is null || y.m_Destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        // As in Unity, the object is destroyed after the frame's updates; until then it stays where it is.
        public static void Destroy(Object obj)
        {
            Engine.DestroyLater(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Scenes.DontDestroyOnLoad(target);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Scenes.ActiveObjects(type)) return o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in Scenes.ActiveObjects(typeof(T))) found.Add((T)o);
            return found.ToArray();
        }
    }
}
