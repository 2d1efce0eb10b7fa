using System.IO;
using Example;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts a scene as the host does and runs commands, returning what they print.</summary>
    public class SceneRun
    {
        private readonly StringWriter output = new StringWriter();
        public Host Host { get; }

        public SceneRun(string scene, string dataFolder = null) => Host = new Host(scene, dataFolder, output);

        public string Run(params string[] commands)
        {
            output.GetStringBuilder().Clear();
            foreach (string command in commands) Host.Run(command);
            return output.ToString();
        }
    }
}
