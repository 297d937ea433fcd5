/*
 * Feeds each line of standard input to a Host until Run returns false or input ends.
 */
using System;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            var host = new Host();
            Console.WriteLine("Fox is running (scene \"menu\"). Commands: tap PATH, type PATH TEXT, slide PATH VALUE, down PATH, up PATH, "
                + "press Fire1|Jump, axis Horizontal|Vertical VALUE, walk X Z, wait SECONDS, show, quit.");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!host.Run(line)) return;
            }
            // Runs only at end of input; a false from Run returns before reaching this.
            host.Quit();
        }
    }
}
