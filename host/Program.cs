using System;
using System.IO;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            bool editor = args.Length > 0 && args[0] == "editor";
            if (editor)
            {
                // The editor saves the levels it edits: it reads them from the project's own Resources folder.
                UnityEngine.Resources.Root = ProjectResources();
            }
            GameHost host = GameHost.Create(null, editor);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!host.Execute(line))
                {
                    return;
                }
            }
            host.Quit();
        }

        /// <summary>src/Resources of the project the host is started in (or built in).</summary>
        private static string ProjectResources()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string path = Path.Combine(dir.FullName, "src", "Resources");
                    if (Directory.Exists(path))
                    {
                        return path;
                    }
                }
            }
            return UnityEngine.Resources.Root;
        }
    }
}
