/*
 * Base class for component tests. Make creates an inactive object, adds the component, lets the
 * caller wire it, then activates it. Child adds a component to a new active object under an
 * optional parent and can give a renderer a shared material.
 */
using System;
using UnityEngine;

namespace Game.Tests.Components
{
    // Builds objects as a scene load does: the inspector's fields are wired before Awake/OnEnable run.
    public abstract class ComponentsTest : EngineTest
    {
        protected static T Make<T>(string name, Action<T> wire, Transform parent = null) where T : MonoBehaviour
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            if (parent != null)
                go.transform.SetParent(parent, false);
            T c = go.AddComponent<T>();
            wire(c);
            go.SetActive(true);
            return c;
        }

        protected static T Child<T>(Transform parent, string name, Material material = null) where T : Component
        {
            GameObject go = new GameObject(name, typeof(T));
            if (parent != null)
                go.transform.SetParent(parent, false);
            T c = go.GetComponent<T>();
            // A material is only for Renderer types: for any other T the as cast gives null.
            if (material != null)
                (c as Renderer).sharedMaterial = material;
            return c;
        }
    }
}
