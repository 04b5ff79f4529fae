using System;

namespace Example
{
    /// <summary>The start: sets the engine up, builds the scenes and plays the commands read from standard input.</summary>
    public static class Program
    {
        public static void Main()
        {
            Host.Run(Console.In);
        }
    }
}
