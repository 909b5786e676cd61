/*
 * Turns an image's alpha channel into a GDI+ Region by testing each pixel against an alpha
 * threshold of 128. One method returns every low-alpha pixel. The other returns only the low-alpha
 * area connected to a chosen start pixel, found by an eight-direction flood fill on an explicit
 * stack. Both methods cast the image to Bitmap.
 */
using System.Collections.Generic;
using System.Drawing;

namespace NewUIControls.Helpers
{
    public class RegionProcessor
    {
        /// <summary>
        /// The region starts as the full image rectangle, and every pixel with alpha of at least
        /// 128 is cut out. What remains is every pixel below 128, connected or not. Reading every
        /// pixel with GetPixel makes the cost grow with width times height.
        /// </summary>
        public static Region GetExcludeRegion(Image img)
        {
            var region = new Region(new Rectangle(new Point(0, 0), img.Size));

            for (int i = 0; i < img.Width; i++)
            {
                for (int j = 0; j < img.Height; j++)
                {
                    if (((Bitmap)img).GetPixel(i, j).A >= 128)
                        region.Exclude(new Rectangle(i, j, 1, 1));
                }
            }

            return region;
        }

        /// <summary>
        /// These are the eight neighbour offsets, starting at the right and turning clockwise in
        /// screen coordinates, where y grows downward. With them, diagonal pixels count as
        /// connected.
        /// </summary>
        private static readonly Point[] Increments = new Point[]
                                                         {
                                                             new Point(1, 0),
                                                             new Point(1, 1),
                                                             new Point(0, 1),
                                                             new Point(-1, 1),
                                                             new Point(-1, 0),
                                                             new Point(-1, -1),
                                                             new Point(0, -1),
                                                             new Point(1, -1)

                                                         };

        /// <summary>
        /// The flood fill removes the connected transparent area F from the whole rectangle W. XOR
        /// with W then turns W minus F back into F alone. If the start pixel is opaque, nothing is
        /// excluded, and the XOR leaves an empty region. The start point must lie inside the image,
        /// or indexing checkedPositions throws.
        /// </summary>
        public static Region GetCompositeExcludeRegion(Image img, Point ptWhereToStart)
        {
            var checkedPositions = new bool[img.Width, img.Height];

            var rctWhole = new Rectangle(new Point(0, 0), img.Size);

            var region = new Region(rctWhole);

            CheckPoint(ptWhereToStart, checkedPositions, img, ref region);

            region.Xor(rctWhole);

            return region;
        }
        /// <summary>
        /// Excludes a blank region from load image
        /// </summary>
        /// <param name="pt">First point Top, Left coordinates</param>
        /// <param name="checkedPositions">what area has been visited already</param>
        /// <param name="img">bitmap, image</param>
        /// <param name="rgn">resulting region</param>
        private static void CheckPoint(Point pt, bool[,] checkedPositions, Image img, ref Region rgn)
        {
            // A point can be pushed more than once before it is popped, so the visited check after
            // Pop skips duplicates. Opaque pixels are never marked and may be read again. The loop
            // still ends, because they push no neighbours.
            var pending = new Stack<Point>();
            pending.Push(pt);
            while (pending.Count > 0)
            {
                pt = pending.Pop();
                if (checkedPositions[pt.X, pt.Y])
                    continue;

                if (((Bitmap)img).GetPixel(pt.X, pt.Y).A < 128)
                {
                    // Marked before pushing neighbours so they never loop back here.
                    checkedPositions[pt.X, pt.Y] = true;
                    rgn.Exclude(new Rectangle(pt.X, pt.Y, 1, 1));

                    foreach (var Increment in Increments)
                    {
                        var ptCur = new Point(pt.X + Increment.X, pt.Y + Increment.Y);

                        // Neighbours go on an explicit stack, so call depth stays constant
                        // however large the transparent area is.
                        if ((ptCur.X < img.Width) && (ptCur.Y < img.Height) && (ptCur.X >= 0) && (ptCur.Y >= 0) && checkedPositions[ptCur.X, ptCur.Y] == false)
                            pending.Push(ptCur);

                    }
                }
            }

          
        }
    }
}
