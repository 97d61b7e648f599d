/*
 * String helpers that build the pieces of Windows Search SQL used by the queries and search
 * criteria, and turn result URLs back into local paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Library.WindowsSearch
{
    static class WindowsSearchSqlHelper
    {
        public static string ItemPathFromUrl(string fileUrl)
        {
            try
            {
                // A # would otherwise start a URI fragment, and LocalPath would lose everything
                // after it. Replacing it with %23 keeps it, and LocalPath unescapes it back. Any
                // failure returns an empty string.
                return new Uri(Uri.EscapeUriString(fileUrl).Replace("#", "%23")).LocalPath;
            }
            catch (Exception)
            {
                // Invalid path
            }

            return string.Empty;
        }

        public static string SqlString(string sql)
        {
            // Doubles quotes and brackets #, then wraps the result in quotes: it's#1 becomes
            // 'it''s[#]1'.
            sql = sql.Replace("'", "''");
            sql = sql.Replace("#", "[#]");
            return "'" + sql + "'";
        }

        /// <summary>
        /// Each word becomes a quoted prefix match joined by AND, then the whole thing is quoted:
        /// ab and cd give '"ab*" AND "cd*"'. An empty array gives ''.
        /// </summary>
        public static string BuildWordString(string[] words)
        {
            string sContainsString = "";
            for (int i = 0; i < words.Length; i++)
            {
                string sSearchWord = "\"" + words[i] + "*\"";
                sContainsString += sSearchWord;
                if (i < words.Length - 1)
                {
                    sContainsString += " AND ";
                }
            }

            return SqlString(sContainsString);
        }

        public static string BuildWhereClause(IList<string> clauses)
        {
            // WHERE is added only if some clause is non-empty, and AND goes only between non-empty
            // clauses: A, empty, B gives WHERE A AND B, and all empty gives "".
            string where = clauses.Any(clause => !string.IsNullOrEmpty(clause)) ? "WHERE " : "";
            for (int i = 0; i < clauses.Count; i++)
            {
                where += clauses[i];
                if (!string.IsNullOrEmpty(clauses[i]))
                {
                    if (clauses.Skip(i + 1).Any(clause => !string.IsNullOrEmpty(clause)))
                    {
                        where += " AND ";
                    }
                }
            }

            return where;
        }

        /// <summary>
        /// Extensions x and y give (SYSTEM.FILEEXTENSION='x' OR SYSTEM.FILEEXTENSION='y'); an empty
        /// array gives ().
        /// </summary>
        public static string BuildFileTypeString(FileType[] fileTypes)
        {
            string sFilterExtensions = "";
            for (int i = 0; i < fileTypes.Length; i++)
            {
                FileType fileType = fileTypes[i];
                string sSeperator = "";
                if (i != fileTypes.Length - 1)
                {
                    sSeperator = " OR ";
                }

                sFilterExtensions += Properties.FileExtension + "=" + SqlString(fileType.Extension) + sSeperator;
            }

            sFilterExtensions = "(" + sFilterExtensions + ")";
            return sFilterExtensions;
        }

        public static string BuildDirectoryString(string directory)
        {
            // The path goes through SqlString, so quotes in a folder name are doubled.
            return QueryConstants.Directory + "=" + SqlString(directory);
        }

        public static string ToDateString(DateTime dateTime)
        {
            // Ensure full datetime is passed and it is converted to utc
            return dateTime.ToUniversalTime().ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
