// Stand-in for the Windows file manager: prints the folder it is asked to open and the files in it.
using System;
using System.IO;

namespace Explorer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string folder = args.Length > 0 ? string.Join(" ", args) : Environment.CurrentDirectory;
            Console.WriteLine("Explorer: " + folder);
            if (!Directory.Exists(folder))
            {
                Console.WriteLine("文件夹不存在");
                return 1;
            }
            foreach (string file in Directory.GetFiles(folder))
            {
                Console.WriteLine(Path.GetFileName(file));
            }
            return 0;
        }
    }
}
