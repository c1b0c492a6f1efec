/*
 * Stand-in for ArabicFixerTool, the outside text shaper that src calls for every Persian line:
 * FixLine joins Persian/Arabic letters into their isolated, initial, medial and final
 * presentation forms (lam-alef ligatures included) and lays the line out in visual order for a
 * left-to-right renderer, keeping the order of Latin and digit runs. Written from its callers and
 * the Unicode Arabic presentation-form tables, not from the tool's own code.
 */
using System.Collections.Generic;
using System.Linq;

public static class ArabicFixerTool
{
    public static bool showTashkeel = true;
    public static bool useHinduNumbers = true;
    public static bool combineTashkeel = true;

    const char Lam = '\u0644', Tatweel = '\u0640';

    /// <summary>Isolated, final, initial and medial forms; letters that only join backwards have two.</summary>
    static readonly Dictionary<char, char[]> forms = Forms();

    static readonly Dictionary<char, char> lamAlef = new Dictionary<char, char>
    {
        { '\u0622', '\uFEF5' }, { '\u0623', '\uFEF7' }, { '\u0625', '\uFEF9' }, { '\u0627', '\uFEFB' },
    };

    static Dictionary<char, char[]> Forms()
    {
        var table = new Dictionary<char, char[]> { { '\u0621', new[] { '\uFE80' } } };
        const string backwardOnly = "\u0622\u0623\u0624\u0625\u0627\u0629\u062F\u0630\u0631\u0632\u0648\u0649";
        var code = 0xFE81;
        for (var c = '\u0622'; c <= '\u064A'; c++)
        {
            if (c > '\u063A' && c < '\u0641') continue;
            var count = backwardOnly.IndexOf(c) >= 0 ? 2 : 4;
            table[c] = Enumerable.Range(code, count).Select(i => (char)i).ToArray();
            code += count;
        }
        table['\u0649'] = new[] { '\uFEEF', '\uFEF0', '\uFBE8', '\uFBE9' };
        table['\u067E'] = new[] { '\uFB56', '\uFB57', '\uFB58', '\uFB59' };
        table['\u0686'] = new[] { '\uFB7A', '\uFB7B', '\uFB7C', '\uFB7D' };
        table['\u0698'] = new[] { '\uFB8A', '\uFB8B' };
        table['\u06A9'] = new[] { '\uFB8E', '\uFB8F', '\uFB90', '\uFB91' };
        table['\u06AF'] = new[] { '\uFB92', '\uFB93', '\uFB94', '\uFB95' };
        table['\u06CC'] = new[] { '\uFBFC', '\uFBFD', '\uFBFE', '\uFBFF' };
        return table;
    }

    static bool IsTashkeel(char c) => (c >= '\u064B' && c <= '\u0652') || c == '\u0670';
    static bool JoinsForward(char c) => c == Tatweel || (forms.TryGetValue(c, out var f) && f.Length == 4);
    static bool JoinsBackward(char c) => c == Tatweel || (forms.TryGetValue(c, out var f) && f.Length > 1);
    static bool IsRtl(char c) => char.IsLetter(c) && ((c >= '\u0600' && c <= '\u06FF') || (c >= '\uFB50' && c <= '\uFEFF'));
    static bool IsLtr(char c) => char.IsLetterOrDigit(c) && !IsRtl(c);

    public static string FixLine(string line)
    {
        // A cluster is a letter with the marks written over or under it.
        var clusters = new List<List<char>>();
        foreach (var ch in line)
        {
            var c = useHinduNumbers && ch >= '0' && ch <= '9' ? (char)('\u0660' + ch - '0') : ch;
            if (IsTashkeel(c) && clusters.Count > 0)
            {
                if (showTashkeel) clusters[clusters.Count - 1].Add(c);
            }
            else if (!IsTashkeel(c) || showTashkeel)
            {
                clusters.Add(new List<char> { c });
            }
        }

        var shaped = new List<List<char>>();
        for (var i = 0; i < clusters.Count; i++)
        {
            var c = clusters[i][0];
            var cluster = new List<char>(clusters[i]);
            if (forms.ContainsKey(c))
            {
                var joinsPrevious = i > 0 && JoinsForward(clusters[i - 1][0]) && JoinsBackward(c);
                var next = i + 1 < clusters.Count ? clusters[i + 1][0] : '\0';
                if (c == Lam && lamAlef.TryGetValue(next, out var ligature))
                {
                    cluster[0] = (char)(ligature + (joinsPrevious ? 1 : 0));
                    cluster.AddRange(clusters[++i].Skip(1));
                }
                else
                {
                    var joinsNext = JoinsForward(c) && JoinsBackward(next);
                    cluster[0] = forms[c][joinsPrevious ? (joinsNext ? 3 : 1) : (joinsNext ? 2 : 0)];
                }
            }
            shaped.Add(cluster);
        }

        // Right-to-left line: reverse it, then turn each Latin or digit run back to reading order.
        shaped.Reverse();
        for (var start = 0; start < shaped.Count; start++)
        {
            if (!IsLtr(shaped[start][0])) continue;
            var end = start;
            for (var j = start; j < shaped.Count && !IsRtl(shaped[j][0]); j++)
            {
                if (IsLtr(shaped[j][0])) end = j;
            }
            shaped.Reverse(start, end - start + 1);
            start = end;
        }
        return string.Concat(shaped.SelectMany(c => c));
    }
}
