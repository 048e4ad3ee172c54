// Stand-in for UnityEngine.Object, Component, Behaviour and MonoBehaviour (the Unity engine is not here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal static readonly List<Object> live = new List<Object>();

        public string name { get; set; }

        public Object() { live.Add(this); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in live)
                if (type.IsInstanceOfType(o)) return o;
            return null;
        }
    }

    public class Component : Object { }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour { }
}
