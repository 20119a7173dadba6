/*
 * Reads optional `--seed` and `--save` flag pairs, builds a Session, prints its help text, then
 * passes each standard-input line to Session.Run. It prints any non-empty output and stops at end
 * of input or once the session sets quit. An exception from one command is printed and the loop
 * continues.
 */
using System;

/// <summary>
/// The start: `play [--seed N] [--save DIR]`, then one command a line on standard input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int? seed = null;
        string save = null;
        // Arguments are read in pairs, so a trailing flag with no value and any unknown flag are
        // ignored; int.Parse here runs outside the try below.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
            else if (args[i] == "--save") save = args[i + 1];
        }

        Session session = new Session(seed, save);
        Console.WriteLine(Session.Help);
        string line;
        while (!session.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                string output = session.Run(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
        }
        return 0;
    }
}
