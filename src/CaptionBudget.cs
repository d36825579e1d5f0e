using System;
using System.Collections.Generic;

namespace ShowPathOnTabs.Core.Captioning
{
    /// <summary>
    /// A per-tab caption budget: a maximum width and a way to measure how wide a caption
    /// is in the actual tab font. Measured widths are remembered per caption.
    /// </summary>
    public sealed class CaptionBudget
    {
        private readonly Func<string, double> _measure;
        private readonly Dictionary<string, double> _widths = new Dictionary<string, double>(StringComparer.Ordinal);

        public CaptionBudget(double maxWidth, Func<string, double> measure)
        {
            MaxWidth = maxWidth;
            _measure = measure ?? throw new ArgumentNullException(nameof(measure));
        }

        public double MaxWidth { get; }

        public bool Fits(string caption)
        {
            // The cache key is the exact caption text with ordinal comparison, so the measure
            // function runs at most once per distinct caption for this budget's lifetime.
            if (!_widths.TryGetValue(caption, out double width))
            {
                width = _measure(caption);
                _widths[caption] = width;
            }

            // A caption exactly as wide as MaxWidth still fits.
            return width <= MaxWidth;
        }
    }
}
