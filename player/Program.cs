using System;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The start: builds the scene, then reads one command a line from standard input
    /// (see README) and runs frames at 60 per simulated second while waiting.
    /// </summary>
    public static class Program
    {
        public static int Main()
        {
            Commands.AwaitReplies = true;
            SceneBuilder.Build();
            string line;
            while ((line = Console.ReadLine()) != null && !StandIn.QuitRequested)
            {
                string output;
                try
                {
                    output = Commands.Run(line);
                }
                catch (Exception e)
                {
                    output = "error: " + e.Message + Environment.NewLine;
                }
                if (output == null)
                {
                    break;
                }
                Console.Write(output);
            }
            return 0;
        }
    }
}
