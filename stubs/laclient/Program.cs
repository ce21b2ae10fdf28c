// Stand-in for the analytics client program (laclient.exe) that Zalvazo.Analytics starts and feeds
// one JSON line per event on its standard input. It sends nothing anywhere: it appends every
// non-empty line it reads to laclient.log beside itself, or to the file given after --debugout, and
// ends at the terminate marker ".OFF" or the end of its input. Started as "dir\laclient\laclient.exe",
// it reads the backslashes of its own path as separators.
using System;
using System.IO;

static class Program
{
    static void Main(string[] args)
    {
        string log = args.Length == 2 && args[0] == "--debugout" ? args[1]
            : Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location.Replace('\\', '/')), "laclient.log");
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            if (line.Trim().Length > 0)
                File.AppendAllText(log, line + Environment.NewLine);
            if (line == ".OFF")
                break;
        }
    }
}
