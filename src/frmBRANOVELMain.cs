/*
 * Saves a Hashtable to a text file, or loads the file back into one, as the mode string chooses.
 * Any mode other than "write" or "read" does nothing.
 */
using System.Collections;
using System.IO;

namespace DradeLor
{
    public class frmBRANOVELMain
    {
        // Reads or writes the items of a config file: one "name=value" a line.
        public static void CFGFile_IO(string sFileName, Hashtable hshItems, string sMode)
        {
            if (sMode == "write")
            {
                using (StreamWriter swCFG = new StreamWriter(sFileName))
                {
                    foreach (DictionaryEntry deItem in hshItems)
                        swCFG.WriteLine(deItem.Key + "=" + deItem.Value);
                }
            }
            else if (sMode == "read")
            {
                foreach (string sLine in File.ReadAllLines(sFileName))
                {
                    int iPos = sLine.IndexOf('=');
                    // Lines without '=', or starting with it, are skipped. "a=b=c" splits at the
                    // first '=' into key "a" and value "b=c". A repeated key keeps its last value.
                    if (iPos > 0)
                        hshItems[sLine.Substring(0, iPos)] = sLine.Substring(iPos + 1);
                }
            }
        }
    }
}
