// A stand-in for Microsoft.Search.Interop, the COM interop assembly that the Windows SDK makes from
// the Windows Search type library and that no package registry serves. It holds only what
// WindowsSearchCrawlScopeManager calls, and keeps each catalog's scope rules in memory while the
// process runs: it reaches no Windows Search service, and nothing it saves outlives the process.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Search.Interop
{
    public class CSearchManagerClass
    {
        private static readonly Dictionary<string, SearchCatalog> _catalogs = new(StringComparer.OrdinalIgnoreCase);

        public SearchCatalog GetCatalog(string catalogName)
        {
            lock (_catalogs)
            {
                if (!_catalogs.TryGetValue(catalogName, out var catalog))
                {
                    catalog = new SearchCatalog();
                    _catalogs[catalogName] = catalog;
                }
                return catalog;
            }
        }
    }

    public class SearchCatalog
    {
        private readonly SearchCrawlScopeManager _crawlScopeManager = new();

        public ISearchCrawlScopeManager GetCrawlScopeManager()
        {
            return _crawlScopeManager;
        }
    }

    public interface ISearchCrawlScopeManager
    {
        int IncludedInCrawlScope(string url);
        void AddUserScopeRule(string url, int fInclude, int fOverrideChildren, uint fFollowFlags);
        void RemoveScopeRule(string rule);
        void SaveAll();
    }

    sealed class SearchCrawlScopeManager : ISearchCrawlScopeManager
    {
        private static readonly char[] _separators = ['\\', '/'];

        // Scope (without a trailing separator) -> whether the rule includes it
        private readonly Dictionary<string, bool> _rules = new(StringComparer.OrdinalIgnoreCase);

        private static string Normalize(string url)
        {
            return url.TrimEnd(_separators);
        }

        // A path is in scope when the nearest rule at or above it includes it
        public int IncludedInCrawlScope(string url)
        {
            string scope = Normalize(url);
            lock (_rules)
            {
                while (true)
                {
                    if (_rules.TryGetValue(scope, out bool include))
                    {
                        return include ? 1 : 0;
                    }

                    int parentEnd = scope.LastIndexOfAny(_separators);
                    if (parentEnd < 0)
                    {
                        return 0;
                    }
                    scope = scope.Substring(0, parentEnd);
                }
            }
        }

        public void AddUserScopeRule(string url, int fInclude, int fOverrideChildren, uint fFollowFlags)
        {
            string scope = Normalize(url);
            lock (_rules)
            {
                if (fOverrideChildren != 0)
                {
                    // The new rule replaces the rules below it
                    foreach (var child in _rules.Keys.Where(key => IsBelow(key, scope)).ToList())
                    {
                        _rules.Remove(child);
                    }
                }
                _rules[scope] = fInclude != 0;
            }
        }

        private static bool IsBelow(string path, string scope)
        {
            return path.Length > scope.Length && path.StartsWith(scope, StringComparison.OrdinalIgnoreCase) && Array.IndexOf(_separators, path[scope.Length]) >= 0;
        }

        public void RemoveScopeRule(string rule)
        {
            lock (_rules)
            {
                _rules.Remove(Normalize(rule));
            }
        }

        public void SaveAll()
        {
            // The rules are kept in memory as they are added: there is nothing more to save
        }
    }
}
