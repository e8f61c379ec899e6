/*
 * Each instance is one draggable jigsaw piece. InitView cuts the piece's picture region from a
 * shared pixel factory, masks it with a template sprite from the bundle and links the view into
 * its PuzzlePieceDm. Pointer handlers move the piece in its parent's local space. On drag end,
 * each cell of its group, or the lone cell, tests the solved-position snap and the four
 * neighbour-edge snaps. An edge snap merges groups through JigsawCellGroupDm and reports to
 * JigsawPlayScene.instance, which must be set before any input arrives. Pieces fixed to the
 * border, directly or through their group, ignore further dragging.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Mdl.Media.Sound;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Assets.Scripts.Common.CommonUI.UIComps;
using Assets.Scripts.Games.JigsawPuzzle.DataPort;
using Assets.Scripts.Games.JigsawPuzzle.gameModel;
using App.EvneMex;
using Assets.Scripts.Common.CommonUI;
using FENBETO.PixelWorks;

namespace Assets.Scripts.Games.JigsawPuzzle
{
public class JigsawCellView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Set once the piece snaps to its solved position; IsFixedToBorder then blocks dragging for
    /// this piece.
    /// </summary>
    public bool borderConnected;
    public PuzzlePieceDm pieceDm;
    public int maskTextWidth;
    public int maskTextHeight;
    public Image maskImg;
    public Image cellImg;
    public Image borderImg;
    public Button buttonRef;
    public RectTransform rectTr;
    private float size_w;
    private float size_h;
    
    
    private bool _pointerDown;
    private bool dragging;
    private Vector2 _dragStartPosition;
    /// <summary>
    /// Pointer position minus anchored position at drag start, kept so the piece does not jump to
    /// centre itself on the pointer.
    /// </summary>
    private Vector2 _offsetToMouse;
    /// <summary>
    /// Colour the border fades to on pointer release; it starts as black at alpha 0.3 and becomes
    /// alpha 0.1 after a connection.
    /// </summary>
    public Color borderColor;
    /// <summary>
    /// Null while the piece is loose; otherwise the group it moves, snaps and locks with.
    /// </summary>
    public JigsawCellGroupDm groupDm;
    public CanvasGroup cg;

    public void InitView(PuzzlePieceDm _dm, PwPixelRegionFactory _imgFactory , BundleResDm bundleRef)
    {
        borderColor = new Color(0, 0, 0, 0.3f);
        this.buttonRef.onClick.AddListener(OnViewClick);
        
        
        this.pieceDm = _dm;
        // Loading the mask sets maskTextWidth and maskTextHeight, which the sizing below depends
        // on, so this call must come first.
        var frameSprite = LoadMaskImg(bundleRef);
        maskImg.sprite = frameSprite;
        maskImg.preserveAspect = true;
        // Back-reference that neighbouring cells use to reach this view during edge checks;
        // OnDestroy clears it again.
        _dm.view = this;
        
        this.name = "cell_" + _dm.rowIndex + "_" + _dm.colIndex;
        
        var _scale = JigsawMetrics.cellScale;
        float w = PuzzleTable.cellWidth;
        // The view keeps the template's pixel proportions scaled by cellScale; for example, a 380
        // px wide mask at scale 0.787 gives about 299 units.
        size_w = (maskTextWidth) * _scale;
        size_h = (maskTextHeight) * _scale;
        this.rectTr.sizeDelta = new Vector2(size_w, size_h);
        
        // Picture region for this piece, taken from the texture coordinates stored on the model.
        var m2 = _imgFactory.GetSubTexture( (int)_dm.textureRect.x, (int)_dm.textureRect.y, (int)_dm.textureRect.width, (int)_dm.textureRect.height );
        
        var resultImageSprite = Sprite.Create(m2, new Rect(0f, 0f, m2.width, m2.height), new Vector2(0.5f, 0.5f));
        cellImg.sprite = resultImageSprite;
        cellImg.preserveAspect = true;
        // The border reuses the mask sprite so its outline matches the piece shape.
        borderImg.sprite = frameSprite;
        borderImg.preserveAspect = true;
    }

    void OnViewClick()
    {
    }

    Sprite LoadMaskImg(BundleResDm bundleRef)
    {
        string _fileName = pieceDm.GetTemplateFileName();
        Texture2D tempTx = bundleRef.LoadAsset<Sprite>(_fileName).texture;
        if (tempTx == null)
        {
            Debug.LogError(pieceDm.pieceIndex + " : fileName  is null" + _fileName);
        }
        
        maskTextWidth = tempTx.width;
        maskTextHeight = tempTx.height;

        var sprite2 = Sprite.Create(tempTx, new Rect(0f, 0f, tempTx.width, tempTx.height), new Vector2(0.5f, 0.5f));
        return sprite2;
    }

    /// <summary>
    /// Places the piece at its solved position, taken from outherRect's x and y, either instantly
    /// or with a one-second tween.
    /// </summary>
    public void MoveToInitialPosition(bool useTween = false)
    {
        var targetSpawnPos = new Vector2(pieceDm.outherRect.x, pieceDm.outherRect.y);
        if (useTween)
        {
            this.rectTr.DOAnchorPos(targetSpawnPos, 1);
        }
        else
        {
            this.rectTr.anchoredPosition = targetSpawnPos;
        }
    }


    private void Awake()
    {
    }

    /// <summary>
    /// Breaks the two-way link so the model does not keep pointing at a destroyed view.
    /// </summary>
    void OnDestroy()
    {
        if (pieceDm != null)
        {
            pieceDm.view = null;
            pieceDm = null;
        }
    }


    private void Start()
    {
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _pointerDown = false;
        // Kills any running colour tween first so two fades don't compete over the border colour.
        borderImg.DOKill();
        borderImg.DOColor(borderColor, 0.5f);
        
        if( IsFixedToBorder() ) return;
        // Unlocks the magnet view's pan and zoom that OnPointerDown locked; border-fixed pieces
        // return before locking, so they have nothing to unlock.
        JigsawPlayScene.instance.magnetView.SetLock(false);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _pointerDown = true;
        if( IsFixedToBorder() ) return;
        // Freezes the board's pan and zoom while a piece is held, so the drag moves the piece and
        // not the view.
        JigsawPlayScene.instance.magnetView.SetLock(true);
        // Moving the piece to the last sibling draws it above all other pieces.
        this.transform.SetSiblingIndex( this.transform.parent.childCount - 1 );
        
        borderImg.DOKill();
        borderImg.DOColor(Color.black, 0.5f);
        GmEffectPlayer.ins.Play("turn_card", 1f);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if( IsFixedToBorder() ) return;
        
        dragging = true;
        _dragStartPosition = rectTr.anchoredPosition;
        // Example: a piece at (100, 50) and a pointer at (120, 80) in parent space give an offset
        // of (20, 30), which OnDrag subtracts again.
        _offsetToMouse = ConvertScreenPosToRectPos(eventData.position) - _dragStartPosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        
        // Multi-touch input is left to the board's pinch zoom, so the piece stays put.
        if (Input.touchCount > 1) return;
        if( IsFixedToBorder() ) return;
        
        var pos = eventData.position;

        Vector2 newAnchPos = ConvertScreenPosToRectPos(eventData.position) - _offsetToMouse;
        rectTr.anchoredPosition = newAnchPos;

        // After each move, this cell is passed to the group's UpdatePositions as the reference
        // cell.
        if (groupDm != null)
        {
            groupDm.UpdatePositions(this, false);
        }        
    }

    /// <summary>
    /// Collects only the right neighbour's view, so the list holds zero or one cell.
    /// </summary>
    public List<JigsawCellView> GetConnectedCells()
    {
        List<JigsawCellView> cells = new();
        if (pieceDm.rightPiece != null)
        {
            cells.Add(pieceDm.rightPiece.view);
        }
        return cells;
    }

    

    /// <summary>
    /// Maps a screen point into the parent RectTransform's local space using the magnet view's
    /// camera; anchored positions are set from the result.
    /// </summary>
    public Vector2 ConvertScreenPosToRectPos(Vector2 _pos)
    {
        Vector2 localPoint;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.parent as RectTransform, _pos, JigsawPlayScene.instance.magnetView.targetCam, out localPoint );
        return localPoint;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Border-fixed pieces skip all snapping on drop.
        if( IsFixedToBorder() ) return;
        var connectedToBorder = IsFixedToBorder();
        var connectedToNeigbors = false;
        dragging = false;
        _dragStartPosition = Vector2.zero;
        _offsetToMouse = Vector3.zero;


        // A live group tests every member, so a drop can snap any cell of the group and not just
        // the dragged one; isDestroy is rechecked on each pass and ends the loop once it is set.
        if (groupDm != null && !groupDm.isDestroy)
        {
            for (int i = 0; i < groupDm.cells.Count; i++)
            {
                if (groupDm.isDestroy)
                {
                    break;
                }
                
                JigsawCellView cell = groupDm.cells[i];
                var isConnected = cell.CheckEdgeCollisions();

                // Once one member snaps to the border, the remaining members skip the border test,
                // so the success sound plays only once per drop.
                if (!connectedToBorder)
                {
                    if (cell.CheckBorderCollision())
                    {
                        connectedToBorder = true;
                        GmEffectPlayer.ins.Play("DogruE1", 1f);
                    }
                }

                if (isConnected)
                {
                    connectedToNeigbors = true;
                }
                
            }
        }
        else
        {
            if (!connectedToBorder)
            {
                if (CheckBorderCollision())
                {
                    connectedToBorder = true;
                    GmEffectPlayer.ins.Play("DogruE1", 1f);
                }
            }
            connectedToNeigbors = CheckEdgeCollisions();
        }
        
        // Plays the Update2 sound when this drop made no edge connection.
        if (!connectedToNeigbors)
        {
            GmEffectPlayer.ins.Play("Update2", 1f);    
        }
    }

    /// <summary>
    /// Snaps the piece to its solved position when it is dropped within 18 units of it, and only
    /// for pieces flagged hasBorderNeighbor. Example: with the solved position at (300, 200), a
    /// drop at (310, 210) is about 14.1 away and snaps; a drop at (315, 210) is about 18.03 away
    /// and does not.
    /// </summary>
    public bool CheckBorderCollision()
    {
        if (!pieceDm.hasBorderNeighbor) return false;
        
        var pos1 = new Vector2( pieceDm.outherRect.x, pieceDm.outherRect.y );
        var pos2 = this.rectTr.anchoredPosition;

        var dist = Vector2.Distance( pos1, pos2);
        if (dist < 18f)
        {
            // Sibling index 1 puts fixed pieces low in the draw order, below the loose pieces.
            transform.SetSiblingIndex(1);
            rectTr.anchoredPosition = pos1;
            borderConnected = true;
            if (groupDm != null)
            {
                groupDm.UpdatePositions(this, false);
                groupDm.borderConnected = true;
            }
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Tries left, bottom, right and top in that order and stops at the first edge that snaps, so
    /// at most one neighbour connects per call.
    /// </summary>
    public bool CheckEdgeCollisions()
    {
        var connected = false;
        if (pieceDm.leftPiece != null)
            connected = CheckEdgeCollision(pieceDm.leftPiece, PuzzleEdgeType.Left);
        if (!connected && pieceDm.bottomPiece != null)
            connected = CheckEdgeCollision(pieceDm.bottomPiece, PuzzleEdgeType.Bottom);
        if (!connected && pieceDm.rightPiece != null)
            connected = CheckEdgeCollision(pieceDm.rightPiece, PuzzleEdgeType.Right);
        if (!connected && pieceDm.topPiece != null)
            connected = CheckEdgeCollision(pieceDm.topPiece, PuzzleEdgeType.Top);
        return connected;
    }

    private bool CheckEdgeCollision(PuzzlePieceDm edgeDm, PuzzleEdgeType edgeType)
    {
        // if groups connected , skip edges to prevent collision
        if (groupDm != null)
        {
            if (groupDm.isDestroy || groupDm.cells.Contains(edgeDm.view))
            {
                return false;
            }            
        }
        
        // Compares this piece's edge midpoint with the neighbour's opposite edge midpoint, for
        // example this piece's Left edge against the neighbour's Right edge.
        var edgeRectPos = edgeDm.view.rectTr.anchoredPosition;
        var edgePieceSize = Vector2.zero;
        var pos1 = this.GetEdgeCenterPosition(edgeType);
        var pos2 = edgeDm.view.GetEdgeCenterPosition(PuzzleEdgeTypeUtils.GetRevetedEdge(edgeType));
        
        // Within 19 units the whole offset pos2 - pos1 is added, so the two midpoints coincide
        // exactly before the groups are merged.
        if (Vector2.Distance(pos1, pos2) < 19f)
        {
            rectTr.anchoredPosition += (pos2 - pos1);
            JigsawCellGroupDm.OnCellsConnected(this, edgeDm.view);
            StartCoroutine( OnCellConnected( edgeDm.view ) );
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plays the connect sound and notifies the scene at once, then after 0.2 s fades the border to
    /// alpha 0.1 and sets the mask's offsets.
    /// </summary>
    IEnumerator OnCellConnected(JigsawCellView siblingView)
    {
        GmEffectPlayer.ins.Play("Buldu2", 1f);
        JigsawPlayScene.instance.OnCellConnected( this, siblingView );
        yield return new WaitForSeconds(0.2f);
        borderImg.DOKill();
        var targetColor = new Color(0, 0, 0, 0.1f);
        // Stored so that later pointer-up fades return to this lighter colour instead of alpha
        // 0.3.
        borderColor = targetColor;
        borderImg.DOColor(borderColor, 0.5f);
        maskImg.rectTransform.offsetMin = new Vector2(0.5f, 0.5f);
        maskImg.rectTransform.offsetMax = new Vector2(0.5f, 0.5f);
    }

    /// <summary>
    /// Returns an edge midpoint in anchored coordinates. The anchored position is first shifted by
    /// outherRect minus innerRect to reach the inner rectangle's corner, then moved along that
    /// rectangle. Example with a 200 by 200 inner rect: Bottom adds (100, 0), Top adds (100, 200),
    /// Left adds (0, 100) and Right adds (200, 100).
    /// </summary>
    public Vector2 GetEdgeCenterPosition(PuzzleEdgeType _type)
    {
        var innerW = pieceDm.innerRect.width;
        var innerH = pieceDm.innerRect.height;
        
        var anchorPos = this.rectTr.anchoredPosition;
        var pos1 = new Vector2(pieceDm.outherRect.position.x, pieceDm.outherRect.position.y);
        var pos2 = new Vector2(pieceDm.innerRect.position.x, pieceDm.innerRect.position.y);
        var offsetDist = pos1 - pos2;
        anchorPos -= offsetDist;

        if (_type == PuzzleEdgeType.Bottom)
        {
            anchorPos += new Vector2( innerW / 2, 0);
        }
        else if (_type == PuzzleEdgeType.Top)
        {
            anchorPos += new Vector2( innerW / 2, innerH);
        }
        else if (_type == PuzzleEdgeType.Left)
        {
            anchorPos += new Vector2( 0, innerH / 2 );
        }
        else if (_type == PuzzleEdgeType.Right)
        {
            anchorPos += new Vector2( innerW, innerH / 2 );
        }
        
        return anchorPos;
    }

    /// <summary>
    /// Both fades tween the CanvasGroup alpha over 0.4 s; the hint display uses them to hide and
    /// restore pieces.
    /// </summary>
    public void FadeOut()
    {
        this.cg.DOFade(0, 0.4f);
    }    
    public void FadeIn()
    {
        this.cg.DOFade(1, 0.4f);
    }

    /// <summary>
    /// True when this piece, or its group while that group is not destroyed, has snapped to the
    /// solved position.
    /// </summary>
    public bool IsFixedToBorder()
    {
        if (this.borderConnected) return true;
        if (groupDm != null)
        {
            if (!groupDm.isDestroy && groupDm.borderConnected)
            {
                return true;
            }
        }
        
        return false;
    }

    public void UpdateVisibility()
    {
        var hasParent = groupDm;
        var isDragging = _pointerDown;
    }
}
}
