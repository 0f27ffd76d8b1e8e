using System;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            GameHost host = GameHost.Create();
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
    }
}
