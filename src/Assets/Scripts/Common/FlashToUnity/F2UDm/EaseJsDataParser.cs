/*
 * Parses a nested-array text of rectangles into F2URect entries, moving them to a bottom-left
 * origin and dropping empty ones, and declares the frame and region types the animator plays from.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Common.FlashToUnity.F2UDm
{
    public class EaseJsDataParser
    {
        /// <summary>
        /// Input looks like [[x,y,w,h,...],[...]]. The outer brackets are reduced and every "],["
        /// becomes "*", giving one chunk per rectangle. An empty source, or an entry with fewer
        /// than four numbers, makes the conversion or indexing throw.
        /// </summary>
        public static List<F2URect> ParseData(string source, int refHeight)
        {
            source = source.Trim();
            source = source.Replace("[[", "[");
            source = source.Replace("]]", "]");
            source = source.Replace("],[", "*");

            string[] rectList = source.Split('*');

            var res = new List<F2URect>();
            F2URect rect;
            foreach (string str in rectList)
            {
                string[] regSplit = str.Replace("[", "").Replace("]", "").Split(',');

                rect = new F2URect();
                rect.x = Convert.ToInt32(regSplit[0]);
                rect.y = Convert.ToInt32(regSplit[1]);
                rect.width = Convert.ToInt32(regSplit[2]);
                rect.height = Convert.ToInt32(regSplit[3]);
                 
                if (rect.width > 0 && rect.height > 0)
                {
                    // Flips y to a bottom origin: with refHeight 512, y 10 and height 50, y
                    // becomes 452.
                    rect.y = refHeight - rect.y - rect.height;
                    // Offsets come from fields 5 and 6; field 4 is skipped.
                    if (regSplit.Length > 6)
                    {
                        rect.frameX = (float)System.Convert.ToDouble(regSplit[5]);
                        rect.frameY = (float)System.Convert.ToDouble(regSplit[6]);

                    }
                    else
                    {
                        rect.frameX = 0;
                        rect.frameY = 0;
                    }

                    rect.frameWidth = rect.width;
                    rect.frameHeight = rect.height;

                    res.Add(rect);
                }
            }

            return res;
        }
    }

    public class F2UFrame
    {
        public int index;
        public F2URegion region;
        public float frameY;
        public float frameX;
        public float frameWidth;
        public float frameHeight;
        /// <summary>
        /// -1, or the index of the earlier frame this one repeats.
        /// </summary>
        public int refIndex;
    }

    public class F2URegion
    {
        public int x;
        public int y;
        public int width;
        public int height;
        public int index;
    }
}
