using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The plug-in and the stand-in engine keep static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FocusAnywhere.Tests
{
    /// Each test starts the host in a folder of its own, with the console (the plug-in's log)
    /// captured.
    public abstract class HostTest : IDisposable
    {
        private readonly TextWriter _console = Console.Out;
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "focus-anywhere-" + Guid.NewGuid().ToString("N"));
        protected readonly StringWriter Log = new StringWriter();

        protected HostTest()
        {
            Directory.CreateDirectory(Folder);
            Console.SetOut(Log);
        }

        internal static Settings S => Plugin.Settings;

        protected static GameObject Prop(string name) => World.AllProps.Single(prop => prop.name == name);

        protected string ConfigPath => Path.Combine(Folder, "BepInEx", "config", Plugin.Guid + ".cfg");

        /// Starts the host; a config written before the start is what a player edited by hand.
        protected void Start(string config = null)
        {
            if (config != null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
                File.WriteAllText(ConfigPath, config);
            }
            Host.Load(Folder);
        }

        /// Runs the start's commands, one frame each, and returns what they print.
        protected static string Run(params string[] commands)
        {
            StringWriter output = new StringWriter();
            foreach (string command in commands) Host.Run(command, output);
            return output.ToString();
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            Directory.Delete(Folder, true);
        }
    }
}
