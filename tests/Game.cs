using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Opens a scene as the start builds it and steps its frames, 0.02 s each.</summary>
static class Game
{
    public static string Scene => SceneManager.GetActiveScene().name;

    public static void Open(string scene, int frames = 2, int seed = 7)
    {
        Random.InitState(seed);
        Input.ResetInputAxes();
        Engine.sceneBuilder = Scenes.Build;
        Engine.Open(scene);
        Run(frames);
    }

    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++) Engine.Step(0.02f);
    }

    public static void Press(string button)
    {
        Input.SetButton(button, true);
        Run(1);
        Input.SetButton(button, false);
        Run(1);
    }

    public static T Find<T>() => Object.FindObjectOfType<T>();
}
