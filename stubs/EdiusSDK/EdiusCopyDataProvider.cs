// Stand-in for the EDIUS SDK's bin access: the editing program is not here, so clips go to EdiusBin.txt.
using System;
using System.IO;

namespace EdiusSDK
{
    public static class EdiusCopyDataProvider
    {
        public static void BinAddWithClipName(string file, string clipName)
        {
            string line = clipName + "\t" + file;
            File.AppendAllText("EdiusBin.txt", line + Environment.NewLine);
            Console.WriteLine(line);
        }
    }
}
