/*
 * Tracks sets of jigsaw cell views that have snapped together so they move as one.
 * OnCellsConnected merges or creates a group for two connecting views and carries the
 * borderConnected flag over. It then repositions every member relative to the first view through
 * UpdatePositions. Each constructed group adds itself to the static pool, and a group absorbed in
 * a merge is removed from the pool and emptied.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Games.JigsawPuzzle.DataPort
{
    public class JigsawCellGroupDm
    {
        /// <summary>
        /// Shared by all instances and created lazily by the first constructor.
        /// </summary>
        public static List<JigsawCellGroupDm> pool;

        public List<JigsawCellView> cells;

        public bool isDestroy;

        /// <summary>
        /// Set once any member connects to the border. A merge keeps it set if either side had it.
        /// </summary>
        public bool borderConnected;

        public JigsawCellGroupDm()
        {
            this.isDestroy = false;
            if (pool == null)
            {
                pool = new List<JigsawCellGroupDm>();
            }
            cells = new List<JigsawCellView>();
            pool.Add(this);
        }

        public void AddCell(JigsawCellView cell)
        {
            // Skips duplicates, so a cell appears once per group.
            if (!cells.Contains(cell))
            {
                cells.Add(cell);
            }
        }

        public static void OnCellsConnected(JigsawCellView view1, JigsawCellView view2)
        {
            JigsawCellGroupDm gdm = null;



            if (view1.groupDm != null && view2.groupDm != null)
            {
                // Two views already in the same group raise an exception, so callers must not
                // connect cells that are already grouped together.
                if (view1.groupDm == view2.groupDm)
                {
                    throw new Exception("group dm can not be equal");
                }
                // view1's group survives. Every cell of view2's group is moved into it, and the
                // emptied group is then destroyed.
                gdm = view1.groupDm;
                var other = view2.groupDm;
                if (other.borderConnected)
                {
                    gdm.borderConnected = true;
                }
                pool.Remove(other);
                other.cells.ForEach(x =>
                {
                    x.groupDm = gdm;
                    if (!gdm.cells.Contains(x))
                    {
                        gdm.cells.Add(x);
                    }
                });
                other.Destroy();
                view2.groupDm = gdm;
            }
            else if (view1.groupDm != null)
            {
                gdm = view1.groupDm;
                view2.groupDm = gdm;
                gdm.AddCell(view2);
            }
            else if (view2.groupDm != null)
            {
                gdm = view2.groupDm;
                view1.groupDm = gdm;
                gdm.AddCell(view1);
            }
            else
            {
                gdm = new JigsawCellGroupDm();
                view1.groupDm = gdm;
                view2.groupDm = gdm;
                gdm.AddCell(view1);
                gdm.AddCell(view2);
            }

            // Either view's own borderConnected flag marks the whole group.
            if (view1.borderConnected || view2.borderConnected)
            {
                gdm.borderConnected = true;
            }

            // view1 is the anchor: it keeps its current position and the other cells are placed
            // around it.
            gdm.UpdatePositions(view1);
        }

        public void Destroy()
        {
            // Clears and drops the cell list, so a destroyed group has null cells and must not be
            // iterated again.
            if (cells != null)
            {
                cells.Clear();
                cells = null;
            }
            isDestroy = true;
        }

        public void UpdatePositions(JigsawCellView refView, bool useTween = false)
        {
            // The offset is how far the anchor sits from its outherRect layout position; every
            // other cell moves to its own layout position plus that offset. For example, an anchor
            // at (120,40) with layout (100,0) gives (20,40), so a cell laid out at (200,0) goes to
            // (220,40).
            var offsetPos = refView.rectTr.anchoredPosition - refView.pieceDm.outherRect.position;

            foreach (var item in cells)
            {
                if (item != refView)
                {
                    var dstPos = item.pieceDm.outherRect.position + offsetPos;
                    if (useTween)
                    {
                        // With useTween, cells glide to the target over 0.3 seconds instead of
                        // jumping there.
                        var tweener = item.rectTr.DOAnchorPos(dstPos, 0.3f);
                    }
                    else
                    {
                        item.rectTr.anchoredPosition = dstPos;
                    }
                }
            }
        }
        public void OnCellDrag(JigsawCellView target, Vector2 deltaPos)
        {
        }

    }
}
