/*
 * Builds a WHERE condition matching items whose keywords array contains the prefixed tag; a prefix
 * P: and tag x give SYSTEM.KEYWORDS = SOME ARRAY['P:x'].
 */
using System;

namespace Library.WindowsSearch
{
    sealed class TagSearchCriteria : ISearchCriteria
    {
        private TagPrefix _tagPrefix;
        private string _tag;

        public TagSearchCriteria(TagPrefix tagPrefix, string tag)
        {
            _tagPrefix = tagPrefix;
            _tag = tag;
        }

        public string GetWhereSql()
        {
            var sKeyword = _tagPrefix.PrefixWithColon + _tag;
            // Single quotes are doubled so a tag such as it's stays inside the string literal.
            return Properties.Keywords + " = SOME ARRAY['" + sKeyword.Replace("'", "''") + "']";
        }
    }
}
