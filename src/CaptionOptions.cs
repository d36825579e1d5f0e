namespace ShowPathOnTabs.Core.Captioning
{
    /// <summary>Which part of a tab caption is shortened when tabs need horizontal room.</summary>
    public enum FolderAbbreviation
    {
        /// <summary>Folder names are never shortened.</summary>
        Off,

        /// <summary>Shorten folder names only when the tab can't otherwise fit the window.</summary>
        ToFit,

        /// <summary>Shorten folder names whenever the caption carries folders.</summary>
        Always,
    }

    /// <summary>How a tab's file name and folder prefix are arranged within its caption.</summary>
    public enum CaptionLayout
    {
        /// <summary>The folder prefix before the file name, e.g. <c>pages/main.css</c>.</summary>
        PathThenFileName,

        /// <summary>The file name before the folder prefix, e.g. <c>main.css (pages)</c>.</summary>
        FileNameThenPath,
    }

    /// <summary>How wide tabs are allowed to get, to make room for longer captions.</summary>
    public enum TabWidening
    {
        /// <summary>Tabs keep their normal size; captions are shortened to fit.</summary>
        Off,

        /// <summary>Tabs widen only as much as needed to show the full caption.</summary>
        ToFit,

        /// <summary>Tabs may widen up to <see cref="CaptionOptions.TabWidthLimit"/>.</summary>
        ToLimit,
    }

    /// <summary>User-configurable options for tab caption building. Immutable; create variants with <see cref="With"/>.</summary>
    public sealed class CaptionOptions
    {
        /// <summary>
        /// Shared instance used by Build when no options are passed; safe to share because every
        /// property is get-only.
        /// </summary>
        public static readonly CaptionOptions Default = new CaptionOptions();

        public CaptionOptions(
            bool collapseMiddle = true,
            FolderAbbreviation abbreviateFolders = FolderAbbreviation.Off,
            CaptionLayout layout = CaptionLayout.PathThenFileName,
            TabWidening widenTabs = TabWidening.ToFit,
            int tabWidthLimit = DefaultTabWidthLimit,
            bool enabled = true)
        {
            Enabled = enabled;
            CollapseMiddle = collapseMiddle;
            AbbreviateFolders = abbreviateFolders;
            Layout = layout;
            WidenTabs = widenTabs;
            // The limit is stored unchecked; only ToLimit widening reads it.
            TabWidthLimit = tabWidthLimit;
        }

        /// <summary>Whether captioning is on at all. When false, nothing else is applied.</summary>
        public bool Enabled { get; }

        /// <summary>
        /// When a tab needs several folders to stand apart — <c>a/css/site.css</c> and
        /// <c>b/css/site.css</c> — keep only the outermost one, <c>a/site.css</c>, unless another
        /// tab of the same name would then start with that folder too.
        /// </summary>
        public bool CollapseMiddle { get; }

        /// <summary>
        /// ToFit only takes effect when Build is also given a CaptionBudget; without one it acts
        /// like Off.
        /// </summary>
        public FolderAbbreviation AbbreviateFolders { get; }

        public CaptionLayout Layout { get; }

        public TabWidening WidenTabs { get; }

        /// <summary>The widest a tab may grow when <see cref="WidenTabs"/> is <see cref="TabWidening.ToLimit"/>.</summary>
        public int TabWidthLimit { get; }

        /// <summary>
        /// Used as the constructor default, so Default and any instance built without a limit get
        /// 300.
        /// </summary>
        public const int DefaultTabWidthLimit = 300;

        /// <summary>Returns a copy with the given fields replaced; omitted fields keep their value.</summary>
        public CaptionOptions With(
            bool? collapseMiddle = null,
            FolderAbbreviation? abbreviateFolders = null,
            CaptionLayout? layout = null,
            TabWidening? widenTabs = null,
            int? tabWidthLimit = null,
            bool? enabled = null) => new CaptionOptions(
                collapseMiddle ?? CollapseMiddle,
                abbreviateFolders ?? AbbreviateFolders,
                layout ?? Layout,
                widenTabs ?? WidenTabs,
                tabWidthLimit ?? TabWidthLimit,
                enabled ?? Enabled);
    }
}
