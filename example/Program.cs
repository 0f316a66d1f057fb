using System;
using System.Collections;
using System.Text;
using RaldaTix;

namespace RaldaTix.Example
{
    // Usage: Example <file.dic> [word ...]
    // Prints the dictionary's description and letter groups, then each word's translation,
    // or every word of the dictionary when no word is given.
    class Program
    {
        static void Main(string[] args)
        {
            // The dictionary is read in the ANSI code page; the output is UTF-8 so that Thai shows.
            Console.OutputEncoding = new UTF8Encoding(false);
            JalsavanDictDatabase dictDatabase = new JalsavanDictDatabase();
            dictDatabase.Jalsavan_LoadDictionary(args[0]);
            Console.WriteLine(dictDatabase.dictHeader.szDescription.Trim());

            ArrayList aryLetterGroup = null;
            dictDatabase.Jalsavan_GetArrayLetterGroup(ref aryLetterGroup);
            Console.WriteLine(string.Join(" ", aryLetterGroup.ToArray()));

            if (args.Length == 1)
            {
                ArrayList aryVocab = null;
                dictDatabase.Jalsavan_GetArrayVocab(ref aryVocab);
                foreach (string szWord in aryVocab)
                    Console.WriteLine(szWord);
            }
            for (int i = 1; i < args.Length; i++)
            {
                string szVocab = args[i];
                string szTranslate = "";
                Console.WriteLine();
                if (dictDatabase.Jalsavan_FindTranslateFromVocab(ref szVocab, ref szTranslate))
                    Console.WriteLine(szVocab + Environment.NewLine
                        + dictDatabase.Jalsavan_ConvertPlainFormat(szTranslate));
                else
                    Console.WriteLine("\"" + args[i] + "\": not found");
            }
        }
    }
}
