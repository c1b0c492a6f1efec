/*
 * Turns logical-order Arabic text into display-ready strings by splitting it into lines or word
 * runs and passing each piece to ArabicFixerTool.FixLine. Before that, it sets the tool's static
 * options, so each call overwrites them for every later caller. The overloads chain down to the
 * three-argument form, which does the line splitting.
 */
using System;

namespace ArabicSupport
{
    public class ArabicFixer
    {
        public static string Fix(string str)
        {
            return Fix(str, false, true);
        }

        /// <summary>
        /// When rtl is false, a word whose middle character is a cased letter, such as a Latin
        /// word, is kept as it is. The run of other words gathered before it is fixed as one block
        /// with the default options, and any run left after the loop is fixed at the end.
        /// </summary>
        public static string Fix(string str, bool rtl)
        {
            if (rtl) return Fix(str);
            String[] strs = str.Split(' ');
            String toreturn = String.Empty;
            String temp = String.Empty;
            foreach (String str2 in strs)
            {
                if (str2.Length > 0 && Char.IsLower(str2.ToLower()[str2.Length / 2]))
                {
                    toreturn += Fix(temp) + str2 + " ";
                    temp = String.Empty;
                    continue;
                }
                temp += str2 + " ";
            }
            if (temp != String.Empty) toreturn += Fix(temp);
            return toreturn;
        }

        public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
        {
            ArabicFixerTool.showTashkeel = showTashkeel;
            ArabicFixerTool.useHinduNumbers = useHinduNumbers;
            // Bare line feeds are first turned into Environment.NewLine so that one separator can
            // split the text; each line is then fixed on its own and rejoined with that separator.
            if (str.Contains("\n"))
            {
                str = str.Replace(Environment.NewLine, "\n").Replace("\n", Environment.NewLine);
            }
            if (str.Contains(Environment.NewLine))
            {
                string[] separators = new string[] { Environment.NewLine };
                string[] lines = str.Split(separators, StringSplitOptions.None);
                if (lines.Length == 0)
                {
                    return ArabicFixerTool.FixLine(str);
                }
                else if (lines.Length == 1)
                {
                    return ArabicFixerTool.FixLine(str);
                }
                else
                {
                    String toReturn = ArabicFixerTool.FixLine(lines[0]);
                    int i = 1;
                    if (lines.Length > 1)
                    {
                        for (; i < lines.Length; i++)
                        {
                            toReturn += Environment.NewLine + ArabicFixerTool.FixLine(lines[i]);
                        }
                    }
                    return toReturn;
                }
            }
            else
            {
                return ArabicFixerTool.FixLine(str);
            }
        }


        public static string Fix(string str, bool showTashkeel, bool combineTashkeel, bool useHinduNumbers)
        {
            // combineTashkeel is set only here, so its value stays on ArabicFixerTool for later
            // calls through the other overloads.
            ArabicFixerTool.combineTashkeel = combineTashkeel;
            return Fix(str, showTashkeel, useHinduNumbers);
        }
    }
}
