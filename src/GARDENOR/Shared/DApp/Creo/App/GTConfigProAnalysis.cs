/*
 * Records where words occur, keyed first by a config source string, then by word, with a list of
 * line numbers per word. GetCountWord returns how many sources contain a word, not how many times
 * it occurs.
 */
using System.Collections.Generic;
using System.Linq;

namespace GARDENOR.Shared.DApp.Creo.App
{
    internal class GTConfigProAnalysis
    {
        private readonly Dictionary<string, Dictionary<string, List<int>>> _storage;
        public GTConfigProAnalysis() => _storage = new Dictionary<string, Dictionary<string, List<int>>>();

        /// <summary>
        /// Each inner dictionary has at most one key equal to word, so each source adds 0 or 1. For
        /// example, a word stored three times under "a" and once under "b" gives 2.
        /// </summary>
        public int GetCountWord(string word) => _storage.Sum(kvp => kvp.Value.Count(x => x.Key == word));

        public void Store(string word, int lineNumber, string cpro)
        {
            if (!_storage.ContainsKey(cpro))
                _storage.Add(cpro, new Dictionary<string, List<int>>());
            var mem = _storage[cpro];
            if (!mem.ContainsKey(word))
                mem.Add(word, new List<int>() { });
            mem[word].Add(lineNumber);
        }
    }
}
