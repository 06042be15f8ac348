/*
 * Reads a text file of name=value lines into a Hashtable keyed by the text before the first '=',
 * keeping every value as a string for the caller to parse; lines without '=' are skipped.
 */
using System;
using System.Collections;

using System.IO;

namespace Illusions
{
    static class DefinitionFile
    {
        public static Hashtable Load(string FileName)
        {
            Hashtable Values = new System.Collections.Hashtable();

            FileStream F = new FileStream(FileName, FileMode.Open);
            StreamReader S = new StreamReader(F);

            string[] Temp;

            while (!(S.EndOfStream))
            {
                string WorkString = S.ReadLine();
                if (WorkString.Contains("="))
                {
                    Temp = WorkString.Split('=');
                    // Nothing is trimmed, a later duplicate key overwrites an earlier one, and for
                    // "a=b=c" only "b" is kept.
                    Values[Temp[0]] = Temp[1];
                }
            }
            S.Close();
            F.Close();


            return Values;
        }
    }
}
