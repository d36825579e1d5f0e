using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ShowPathOnTabs.Core.Captioning
{
    /// <summary>
    /// Builds the caption shown on a Notepad++ tab. A caption is the file name plus whatever
    /// folder context keeps it distinguishable from the other open tabs.
    ///
    /// When no other open tab shares the file name, the plain file name is enough. Otherwise
    /// the caption carries its folders, optionally collapsed and optionally abbreviated.
    /// </summary>
    public static class TabCaptionBuilder
    {
        private static readonly char[] DirectorySeparators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };

        // Captions join folders with the platform's directory separator.
        private static readonly string JoinSeparator = Path.DirectorySeparatorChar.ToString();

        private const int MinWordLength = 3;

        // Word parts inside a folder name: camelCase and PascalCase humps, numbers, then any other character.
        private static readonly Regex WordPattern = new Regex(
            @"\p{Lu}+(?!\p{Ll})|\p{Lu}?\p{Ll}+|\d+|.",
            RegexOptions.Compiled | RegexOptions.Singleline);

        /// <param name="budget">
        /// Required for <see cref="FolderAbbreviation.ToFit"/> to have any effect: without one,
        /// that setting behaves like <see cref="FolderAbbreviation.Off"/>.
        /// </param>
        public static string Build(string tabPath, IReadOnlyList<string> openTabPaths, CaptionOptions options = null, CaptionBudget budget = null)
        {
            options = options ?? CaptionOptions.Default;
            string fileName = Path.GetFileName(tabPath);

            // Captioning is off, or nothing else shares the name: the plain file name is shown.
            if (!options.Enabled || SiblingsOf(tabPath, openTabPaths).Count == 0)
            {
                return fileName;
            }

            string[] folders = FoldersFor(tabPath, openTabPaths, options.CollapseMiddle);

            // Always: shorten regardless of width.
            // ToFit: shorten only when the full caption overflows its budget.
            bool shortenNow = options.AbbreviateFolders == FolderAbbreviation.Always
                || (options.AbbreviateFolders == FolderAbbreviation.ToFit && budget != null);
            if (shortenNow)
            {
                var siblingFolders = SiblingsOf(tabPath, openTabPaths)
                    .Select(path => FoldersFor(path, openTabPaths, options.CollapseMiddle))
                    .ToList();

                // Without a budget, folders are shortened as far as the siblings allow.
                CaptionBudget budgetToUse = options.AbbreviateFolders == FolderAbbreviation.ToFit ? budget : null;
                folders = AbbreviateToFit(folders, fileName, siblingFolders, options.Layout, budgetToUse);
            }

            return Format(folders, fileName, options.Layout);
        }

        private static List<string> SiblingsOf(string tabPath, IReadOnlyList<string> openTabPaths) =>
            openTabPaths
                .Where(path => !path.Equals(tabPath, System.StringComparison.OrdinalIgnoreCase)
                    && Path.GetFileName(path).Equals(Path.GetFileName(tabPath), System.StringComparison.OrdinalIgnoreCase))
                .Distinct(System.StringComparer.OrdinalIgnoreCase)
                .ToList();

        private static string[] FoldersFor(string tabPath, IReadOnlyList<string> openTabPaths, bool collapseMiddle)
        {
            string[] folders = UniqueFolders(tabPath, openTabPaths);
            // Collapsing to the outermost folder is skipped when another same-named tab's unique
            // folders would also start with that folder, since both captions would then read the
            // same.
            if (collapseMiddle && folders.Length > 1 && !CollapsedFormCollides(tabPath, folders[0], openTabPaths))
            {
                return new[] { folders[0] };
            }

            return folders;
        }

        /// <summary>
        /// The shortest folder chain from the file's own folder up that no sibling repeats:
        /// plain <c>css</c> for one tab and <c>js</c> for another, but <c>a/css</c> and
        /// <c>b/css</c> when the file's own folders share a name.
        /// </summary>
        private static string[] UniqueFolders(string tabPath, IReadOnlyList<string> openTabPaths)
        {
            string[] folders = tabPath.Split(DirectorySeparators);
            var siblings = SiblingsOf(tabPath, openTabPaths)
                .Select(path => path.Split(DirectorySeparators))
                .ToList();

            for (int depth = 0; depth < folders.Length; depth++)
            {
                // Takes the last depth + 1 path elements, file name included; for
                // c:/a/css/site.css at depth 1 that is css/site.css.
                string[] chain = folders.Skip(folders.Length - (depth + 1)).ToArray();
                string candidate = string.Join(JoinSeparator, chain);

                bool unique = siblings.All(siblingPath =>
                {
                    // A sibling path too short to reach this depth cannot repeat the candidate
                    // chain.
                    if (siblingPath.Length < depth + 1)
                    {
                        return true;
                    }
                    string siblingOfDepth = string.Join(
                        JoinSeparator,
                        siblingPath.Skip(siblingPath.Length - (depth + 1)));
                    return !candidate.Equals(siblingOfDepth, System.StringComparison.OrdinalIgnoreCase);
                });

                if (unique)
                {
                    // The chain without its last element, the file name.
                    return chain.Take(chain.Length - 1).ToArray();
                }
            }

            // Even the full folder path is shared with another tab; keep the whole path.
            return folders.Take(folders.Length - 1).ToArray();
        }

        /// <summary>
        /// True when another open tab of the same file name would start with <c>firstFolder</c>
        /// too, which would make the two collapsed captions identical.
        /// </summary>
        private static bool CollapsedFormCollides(string tabPath, string firstFolder, IReadOnlyList<string> openTabPaths) =>
            SiblingsOf(tabPath, openTabPaths).Any(siblingPath =>
            {
                // Compares against the sibling's uncollapsed unique folders, not its collapsed
                // form, so the check cannot recurse into CollapsedFormCollides.
                string[] siblingFolders = UniqueFolders(siblingPath, openTabPaths);
                return siblingFolders.Length > 0
                    && siblingFolders[0].Equals(firstFolder, System.StringComparison.OrdinalIgnoreCase);
            });

        /// <summary>
        /// Shortens folders from the widest to <see cref="MinWordLength"/> letters per camelCase word
        /// until the caption fits the budget or every folder is at the minimum, keeping the longest
        /// form that could still be told apart from the sibling tabs. Without a budget, folders are
        /// shortened as far as that allows.
        /// </summary>
        private static string[] AbbreviateToFit(
            string[] folders,
            string fileName,
            IReadOnlyList<string[]> siblingFolders,
            CaptionLayout layout,
            CaptionBudget budget)
        {
            // An empty folder list leaves nothing to shorten, and a caption that already fits
            // keeps its full folder names.
            if (folders.Length == 0 || (budget != null && budget.Fits(Format(folders, fileName, layout))))
            {
                return folders;
            }

            // A sibling that resolves to the same path is the open duplicate of this tab; it can
            // never tell the two captions apart, so it is left out of the uniqueness check.
            string original = string.Join(JoinSeparator, folders);
            var knownSiblings = siblingFolders
                .Where(sibling => !string.Join(JoinSeparator, sibling).Equals(original, System.StringComparison.OrdinalIgnoreCase))
                .ToList();

            string[] result = folders;

            // Starts one letter below the longest word, so the first pass shortens only that word;
            // with a longest word of 10 letters, passes run at 9, 8, … down to MinWordLength.
            int startLength = folders.Max(LongestWord) - 1;
            for (int wordLength = startLength; wordLength >= MinWordLength; wordLength--)
            {
                string[] abbreviated = Abbreviate(folders, wordLength);
                string joined = string.Join(JoinSeparator, abbreviated);
                bool collides = knownSiblings.Any(sibling =>
                    string.Join(JoinSeparator, Abbreviate(sibling, wordLength))
                        .Equals(joined, System.StringComparison.OrdinalIgnoreCase));
                // The loop stops at the first length where this tab and a sibling abbreviate to
                // the same text, keeping the previous, still distinct, result; shorter lengths are
                // not tried even if they might separate again.
                if (collides)
                {
                    break;
                }

                // Keeps the shortest distinct form so far, so without a budget the loop runs down
                // to MinWordLength and returns that form.
                result = abbreviated;
                if (budget != null && budget.Fits(Format(abbreviated, fileName, layout)))
                {
                    break;
                }
            }

            // When no shortening pass could be made without a collision, or the longest word is at
            // most MinWordLength letters, the original folders come back unchanged.
            return result;
        }

        /// <summary>
        /// Each regex alternative matches at least one character, so a non-empty string always has
        /// a match; an empty folder name (from a leading or doubled separator) yields no matches,
        /// and counts as 0.
        /// </summary>
        private static int LongestWord(string text) => WordPattern.Matches(text).Cast<Match>().Max(match => (int?)match.Length) ?? 0;

        private static string[] Abbreviate(string[] folders, int wordLength) =>
            folders.Select(folder => Abbreviate(folder, wordLength)).ToArray();

        /// <summary>Shortens every word — camelCase and PascalCase humps included — to at most <paramref name="wordLength"/> letters.</summary>
        private static string Abbreviate(string text, int wordLength)
        {
            var result = new StringBuilder(text.Length);
            foreach (Match match in WordPattern.Matches(text))
            {
                // Only whole regex matches are cut, keeping the start of each hump: with
                // wordLength 3, "MyProjectFiles" becomes "MyProFil".
                result.Append(match.Length > wordLength ? match.Value.Substring(0, wordLength) : match.Value);
            }

            return result.ToString();
        }

        private static string Format(string[] folders, string fileName, CaptionLayout layout)
        {
            if (folders.Length == 0)
            {
                return fileName;
            }

            string folderPath = string.Join(JoinSeparator, folders);
            // FileNameThenPath puts the file name first, e.g. main.css (pages); otherwise
            // pages/main.css, using the platform separator.
            return layout == CaptionLayout.FileNameThenPath
                ? fileName + " (" + folderPath + ")"
                : folderPath + JoinSeparator + fileName;
        }
    }
}
