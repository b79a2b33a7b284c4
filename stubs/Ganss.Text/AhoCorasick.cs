// Stand-in for AhoCorasick (Ganss.Text): text.Contains(comparer, words) finds every occurrence of any of the words
// (overlaps included) in one pass with an Aho-Corasick automaton; each WordMatch gives the start index and the word.
using System;
using System.Collections.Generic;

namespace Ganss.Text
{
    public struct WordMatch
    {
        public int Index { get; set; }
        public string Word { get; set; }
    }

    public sealed class CharComparer
    {
        private readonly Func<char, char> _fold;

        private CharComparer(Func<char, char> fold) => _fold = fold;

        public static CharComparer OrdinalIgnoreCase { get; } = new(char.ToUpperInvariant);

        internal char Fold(char c) => _fold(c);
    }

    public static class AhoCorasickExtensions
    {
        public static IEnumerable<WordMatch> Contains(this string text, CharComparer comparer, params string[] words)
        {
            var next = new List<Dictionary<char, int>> { new() };
            var found = new List<List<string>> { new() };
            foreach (var word in words)
            {
                if (string.IsNullOrEmpty(word)) continue;
                var node = 0;
                foreach (var c in word)
                {
                    var ch = comparer.Fold(c);
                    if (!next[node].TryGetValue(ch, out var child))
                    {
                        next[node][ch] = child = next.Count;
                        next.Add(new());
                        found.Add(new());
                    }
                    node = child;
                }
                found[node].Add(word);
            }

            var fail = new int[next.Count];
            var queue = new Queue<int>();
            queue.Enqueue(0);
            while (queue.Count > 0)
            {
                var u = queue.Dequeue();
                foreach (var (ch, v) in next[u])
                {
                    var f = fail[u];
                    while (f != 0 && !next[f].ContainsKey(ch)) f = fail[f];
                    fail[v] = u != 0 && next[f].TryGetValue(ch, out var w) ? w : 0;
                    found[v].AddRange(found[fail[v]]);
                    queue.Enqueue(v);
                }
            }

            var state = 0;
            for (var i = 0; i < text.Length; i++)
            {
                var ch = comparer.Fold(text[i]);
                while (state != 0 && !next[state].ContainsKey(ch)) state = fail[state];
                state = next[state].TryGetValue(ch, out var s) ? s : 0;
                foreach (var word in found[state])
                    yield return new WordMatch { Index = i - word.Length + 1, Word = word };
            }
        }
    }
}
