using System;
using System.Reflection;
using DrareTor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test class: a fresh world for each test, and a scene built in code as the host
/// would load it.
/// </summary>
public abstract class World : IDisposable
{
    protected World()
    {
        Engine.Reset();
        CallablePanel.ClearRegisters();
        Input.Autoconfigure();
        GoldCounter.Value = GoldCounter.startValue = 0;
    }

    public void Dispose()
    {
        Engine.Reset();
    }

    /// <summary>
    /// Registers the scene and loads it; its objects wake once build returns.
    /// </summary>
    protected static void Scene(Action build, string name = "Level")
    {
        SceneManager.Register(name, build);
        SceneManager.LoadScene(name);
    }

    protected static GameObject Go(string name, float x = 0, float y = 0, int layer = 0)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0);
        go.layer = layer;
        return go;
    }

    protected static BoxCollider2D Box(GameObject go, float w = 1, float h = 1, bool trigger = false)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// The player: layer 8 with CharacterController2D, a BoxCollider2D and a Rigidbody2D.
    /// </summary>
    protected static CharacterController2D Player(float x = 0, float y = 0)
    {
        var go = Go("Player", x, y, 8);
        go.tag = "Player";
        go.AddComponent<Animator>();
        Box(go);
        go.AddComponent<Rigidbody2D>();
        return go.AddComponent<CharacterController2D>();
    }

    /// <summary>
    /// Holds the button for one frame, then releases it.
    /// </summary>
    protected static void Press(string button = "Action")
    {
        UnityEngine.Input.SetButton(button, true);
        Engine.Frame();
        UnityEngine.Input.SetButton(button, false);
        Engine.Frame();
    }

    /// <summary>
    /// Sets a private field as the inspector would.
    /// </summary>
    protected static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
