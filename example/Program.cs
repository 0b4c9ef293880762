using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace Example
{
    // The start: the host registers the scenes and prefabs, loads "Story" and runs the frames.
    public static class Program
    {
        public static void Main(string[] args)
        {
            float seconds = args.Length > 0 ? float.Parse(args[0]) : 30f;
            Host.Register();
            SceneManager.LoadScene("Story");
            for (int frames = (int)(seconds * 60); frames > 0 && !Engine.QuitRequested; frames--)
            {
                Engine.Step();
            }
            Engine.ApplicationQuit();
            Console.WriteLine($"Stopped after {Time.time:0.0} s in scene \"{SceneManager.GetActiveScene().name}\".");
        }
    }
}
