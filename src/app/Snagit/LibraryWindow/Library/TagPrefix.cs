/*
 * Models the optional app or web prefix of a keyword tag and splits a tag into its prefix and its
 * bare name.
 */
using System;

namespace Library
{
    public sealed class TagPrefix
    {
        public static readonly TagPrefix None = new("");
        public static readonly TagPrefix App = new("app");
        public static readonly TagPrefix Web = new("web");

        // Also the folder under .metadata that holds the icons of the tags with this prefix
        public string Prefix { get; }

        /// <summary>
        /// None gives no colon, so a tag without a prefix is written as its bare name.
        /// </summary>
        public string PrefixWithColon => Prefix.Length == 0 ? "" : Prefix + ":";

        private TagPrefix(string prefix)
        {
            Prefix = prefix;
        }

        public static TagPrefix FromString(string tag, out string tagWithoutPrefix)
        {
            // Only App and Web are tried, ignoring case and requiring the colon: "WEB:example.com"
            // gives Web and "example.com", while "Project: Alpha" keeps None and the whole text.
            foreach (var prefix in new[] { App, Web })
            {
                if (tag.StartsWith(prefix.PrefixWithColon, StringComparison.OrdinalIgnoreCase))
                {
                    tagWithoutPrefix = tag.Substring(prefix.PrefixWithColon.Length);
                    return prefix;
                }
            }

            tagWithoutPrefix = tag;
            return None;
        }
    }
}
