/*
 * Chooses the pager arrow images by text direction. When lString.htmlDir is RTL, in any case,
 * GetPagerImages returns RtlPagerImages, which swaps first with last and previous with next to
 * suit the mirrored layout.
 */
using System;

namespace WebAuditReport
{
    internal class PagerImages
    {
        protected PagerImages() { }

        public static PagerImages GetPagerImages()
        {
            if (lString.htmlDir.Equals("RTL", StringComparison.InvariantCultureIgnoreCase))
                return new RtlPagerImages();
            return new PagerImages();
        }

        public virtual string First { get { return "images/first.gif"; } }
        public virtual string Prev { get { return "images/prev.gif"; } }
        public virtual string Next { get { return "images/next.gif"; } }
        public virtual string Last { get { return "images/last.gif"; } }
    }

    internal class RtlPagerImages : PagerImages
    {
        /// <summary>
        /// Each override returns the opposite base image, so First yields images/last.gif.
        /// </summary>
        public override string First { get { return base.Last; } }
        public override string Prev { get { return base.Next; } }
        public override string Next { get { return base.Prev; } }
        public override string Last { get { return base.First; } }
    }
}
