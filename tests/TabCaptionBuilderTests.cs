/*
 * These tests check what TabCaptionBuilder.Build returns for every tab of a set of open paths
 * under different CaptionOptions and an optional CaptionBudget. Each case passes the whole path
 * array as the set of open tabs, so a caption depends on which other tabs share its file name.
 * CaptionBudget's width check and CaptionOptions.With are also tested on their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ShowPathOnTabs.Core.Captioning.Tests
{
    public class TabCaptionBuilderTests
    {
        /// <summary>Builds every open tab's caption, as the editor does for its tab bar.</summary>
        private static string[] Captions(string[] paths, CaptionOptions options = null, CaptionBudget budget = null) =>
            paths.Select(path => TabCaptionBuilder.Build(path, paths, options, budget)).ToArray();

        [Theory]
        [InlineData(new[] { "/w/site.css", "/w/src/app.js" }, new[] { "site.css", "app.js" })]
        [InlineData(new[] { "/w/app.js", "/w/app.js" }, new[] { "app.js", "app.js" })]
        public void TabWithoutSameNamedSiblingGetsPlainFileName(string[] paths, string[] expected)
        {
            Assert.Equal(expected, Captions(paths));
        }

        [Theory]
        [InlineData(true, new[] { "/w/css/site.css", "/w/js/site.css" }, new[] { "css/site.css", "js/site.css" })]
        [InlineData(false, new[] { "/w/a/css/Site.css", "/w/b/css/site.css" }, new[] { "a/css/Site.css", "b/css/site.css" })]
        public void SameNamedTabsGetShortestDistinctFolderChain(bool collapseMiddle, string[] paths, string[] expected)
        {
            Assert.Equal(expected, Captions(paths, CaptionOptions.Default.With(collapseMiddle: collapseMiddle)));
        }

        [Theory]
        [InlineData(new[] { "/w/a/css/site.css", "/w/b/css/site.css" }, new[] { "a/site.css", "b/site.css" })]
        [InlineData(
            new[] { "/p/a/css/site.css", "/p/b/css/site.css", "/r/a/b/css/site.css" },
            new[] { "a/css/site.css", "p/site.css", "a/b/css/site.css" })]
        public void CollapseMiddleKeepsOutermostFolderUnlessAnotherTabStartsWithIt(string[] paths, string[] expected)
        {
            Assert.Equal(expected, Captions(paths));
        }

        [Fact]
        public void CaptioningOffGivesPlainFileNameEvenForSameNamedTabs()
        {
            string[] paths = { "/w/MyProjectFiles/x.txt", "/w/OtherProjectFiles/x.txt" };
            // Disabling captioning wins over abbreviation set to Always, so no folders appear at
            // all.
            CaptionOptions off = CaptionOptions.Default.With(enabled: false, abbreviateFolders: FolderAbbreviation.Always);

            Assert.Equal(new[] { "x.txt", "x.txt" }, Captions(paths, off));
        }

        [Fact]
        public void FileNameThenPathLayoutPutsFoldersInParentheses()
        {
            string[] paths = { "/w/pages/main.css", "/w/lib/main.css" };

            Assert.Equal(
                new[] { "main.css (pages)", "main.css (lib)" },
                Captions(paths, CaptionOptions.Default.With(layout: CaptionLayout.FileNameThenPath)));
        }

        [Theory]
        [InlineData(new[] { "/w/MyProjectFiles/x.txt", "/w/OtherProjectFiles/x.txt" }, new[] { "MyProFil/x.txt", "OthProFil/x.txt" })]
        [InlineData(new[] { "/w/ProjectAlpha/x.txt", "/w/ProjectAlps/x.txt" }, new[] { "ProjAlph/x.txt", "ProjAlps/x.txt" })]
        [InlineData(new[] { "/a/x.txt", "/b/a/x.txt" }, new[] { "/x.txt", "b/x.txt" })]
        public void AbbreviateAlwaysShortensWordsWhileTabsStayDistinct(string[] paths, string[] expected)
        {
            Assert.Equal(expected, Captions(paths, CaptionOptions.Default.With(abbreviateFolders: FolderAbbreviation.Always)));
        }

        [Theory]
        [InlineData(16.0, "MyProjFile/x.txt", "OthProFil/x.txt")]
        [InlineData(100.0, "MyProjectFiles/x.txt", "OtherProjectFiles/x.txt")]
        [InlineData(null, "MyProjectFiles/x.txt", "OtherProjectFiles/x.txt")]
        public void AbbreviateToFitShortensOnlyUntilTheBudgetFits(double? maxWidth, string first, string second)
        {
            string[] paths = { "/w/MyProjectFiles/x.txt", "/w/OtherProjectFiles/x.txt" };
            // A null budget stands for having no width limit in the ToFit case.
            CaptionBudget budget = maxWidth.HasValue ? new CaptionBudget(maxWidth.Value, caption => caption.Length) : null;

            Assert.Equal(
                new[] { first, second },
                Captions(paths, CaptionOptions.Default.With(abbreviateFolders: FolderAbbreviation.ToFit), budget));
        }

        [Fact]
        public void CaptionBudgetFitsUpToMaxWidthAndMeasuresEachCaptionOnce()
        {
            var measured = new List<string>();
            var budget = new CaptionBudget(5, caption =>
            {
                measured.Add(caption);
                return caption.Length;
            });

            Assert.True(budget.Fits("abcde"));
            Assert.False(budget.Fits("abcdef"));
            // The repeated "abcde" is missing from the measured list, so each distinct caption is
            // measured once and its result reused. The first check passes at exactly the limit, so
            // Fits accepts widths up to and including MaxWidth.
            Assert.True(budget.Fits("abcde"));
            Assert.Equal(new[] { "abcde", "abcdef" }, measured);
            Assert.Throws<ArgumentNullException>(() => new CaptionBudget(5, null));
        }

        [Fact]
        public void WithReplacesOnlyTheGivenFields()
        {
            CaptionOptions changed = CaptionOptions.Default.With(
                collapseMiddle: false,
                abbreviateFolders: FolderAbbreviation.Always,
                layout: CaptionLayout.FileNameThenPath,
                widenTabs: TabWidening.ToLimit,
                tabWidthLimit: 120);
            // Calling With on an already changed value changes only Enabled and keeps every other
            // field from changed, as the loop below checks for both values.
            CaptionOptions disabled = changed.With(enabled: false);

            foreach (CaptionOptions options in new[] { changed, disabled })
            {
                Assert.False(options.CollapseMiddle);
                Assert.Equal(FolderAbbreviation.Always, options.AbbreviateFolders);
                Assert.Equal(CaptionLayout.FileNameThenPath, options.Layout);
                Assert.Equal(TabWidening.ToLimit, options.WidenTabs);
                Assert.Equal(120, options.TabWidthLimit);
            }
            Assert.True(changed.Enabled);
            Assert.False(disabled.Enabled);
        }
    }
}
