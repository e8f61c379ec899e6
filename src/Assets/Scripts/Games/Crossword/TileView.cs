/*
 * Shows one crossword tile: its background colour, its typed letter and a separate preview letter,
 * and it forwards clicks to its WordView. The tile's grid coordinates times the sprite size decide
 * where it is placed. Filling and recolouring are copied onto the intersected twin tile of a
 * crossing word, so a shared cell looks the same in both words. When the cursor leaves a tile, the
 * owning WordView's state decides which colour it goes back to.
 */
using Assets.Scripts.Common.Extensions.GameObjectExt;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Scripts.Games.Crossword
{
    public class TileView : MonoBehaviour
    {
        public WordView parent;
        public Tile tile;
        public Word word;
        TextMeshProUGUI textView;
        Transform previewContainer;
        TextMeshProUGUI textPreview;
        /// <summary>
        /// The sprite's bounds size, used as the grid step when placing the tile.
        /// </summary>
        Vector3 tileBoundsOffset;
        public SpriteRenderer spriteRend;

        public enum TileColor
        {
            White,
            Green,
            Blue,
            Red
        }

        const char EMPTY_CHAR = ' ';
        /// <summary>
        /// A space marks an unfilled tile: Empty writes it back and IsEmpty tests for it.
        /// </summary>
        public char filledChar = EMPTY_CHAR;
        public TileColor currentBgColor = TileColor.White;

        void Awake()
        {
            textView = transform.Find("Canvas/LetterText").GetComponentInChildren<TextMeshProUGUI>();
            spriteRend = GetComponentInChildren<SpriteRenderer>();
            tileBoundsOffset = spriteRend.bounds.size;
            parent = GetComponentInParent<WordView>();
            previewContainer = transform.Find("Canvas/PreviewContainer");
            textPreview = previewContainer.gameObject.GetComponentInChildren<TextMeshProUGUI>();
        }

        void Start()
        {
        }

        public void SetTile(Tile t)
        {
            var crosswordBoardCfg = CrosswordGameManager.Instance.boardManager;

            tile = t;
            tile.view = this;

            // Example: with a sprite size of 1.2 by 1.2 and grid cell (3, 2), the tile sits 3.6
            // right of and 2.4 above the board's start offsets.
            transform.position = new Vector3(
                    crosswordBoardCfg.startOffsetX + tileBoundsOffset.x * t.x,
                    crosswordBoardCfg.startOffsetY + tileBoundsOffset.y * t.y);
        }


        void Update()
        {
        }

        private void OnMouseDown()
        {
            // Any event-system raycast hit, such as a UI panel over the board, swallows the click.
            if (IsPointerOverUIObject()) return;

            parent.OnTileClicked(this);
        }

        public void CursorHighlight(bool enable)
        {
            if (enable)
            {
                ChangeBgColor(TileColor.Blue);
            }
            else
            {
                // Only a tile still showing the cursor colour is restored, to green, red or white
                // according to the word's state. Other colours are left alone.
                if (currentBgColor == TileColor.Blue)
                {
                    if (parent.state == WordView.WordViewState.CorrectlyFilled)
                        ChangeBgColor(TileColor.Green);
                    else if (parent.state == WordView.WordViewState.WronglyFilled)
                        ChangeBgColor(TileColor.Red);
                    else
                        ChangeBgColor(TileColor.White);
                }
            }
        }

        public void ChangeBgColor(TileColor tc)
        {
            // Returning early on an unchanged colour also ends the back-and-forth with the twin
            // tile, whose call comes straight back here.
            if (currentBgColor == tc)
                return;

            switch (tc)
            {
                case TileColor.Green:
                    spriteRend.color = GetColorFromHEX("#98D752");
                    break;
                case TileColor.White:
                    spriteRend.color = GetColorFromHEX("#FFE145");
                    break;
                case TileColor.Blue:
                    spriteRend.color = GetColorFromHEX("#73B0FF");
                    break;
                case TileColor.Red:
                    spriteRend.color = GetColorFromHEX("#D65952");
                    break;
            }

            currentBgColor = tc;

            tile.intersectedTile?.view?.ChangeBgColor(tc);
        }

        private Color GetColorFromHEX(string hex)
        {
            Color col;
            if (ColorUtility.TryParseHtmlString(hex, out col))
            {
                return col;
            }

            // A string that fails to parse falls back to white.
            return Color.white;
        }

        public void Empty()
        {
            Fill(EMPTY_CHAR);
        }

        public bool IsCorrect()
        {
            // Compares the typed character with the stored solution letter exactly, so case must
            // already match. WordView upper-cases keyboard input before filling.
            return filledChar == tile.letter;
        }

        public bool IsEmpty()
        {
            return filledChar == EMPTY_CHAR;
        }


        public void Fill(char letter)
        {
            // The same-letter guard stops the fill bouncing between twin tiles. The twin receives
            // the letter after this tile is updated.
            if (filledChar == letter)
                return;

            textView.text = letter.ToString();
            filledChar = letter;

            if (tile.intersectedTile != null)
                tile.intersectedTile.view.Fill(letter);
        }

        public void FillPreview(char letter)
        {
            textPreview.text = letter.ToString();
            TogglePreview(true);

        }

        public void TogglePreview(bool enabled)
        {
            previewContainer.gameObject.SetActive(enabled);

            // Clearing on hide means IsPreviewFilled reports false until FillPreview runs again.
            if (!enabled)
                textPreview.text = "";
        }

        public bool IsPreviewActive()
        {
            return previewContainer.gameObject.activeSelf;
        }

        public bool IsPreviewFilled()
        {
            return textPreview.text.Length > 0;
        }

        public void RevealCorrect()
        {
            // Writes the solution letter, which also reaches the twin tile through Fill.
            Fill(tile.letter);
        }

        public override string ToString()
        {
            return $"Tile [{filledChar}]";
        }

        private bool IsPointerOverUIObject()
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            List<RaycastResult> results = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, results);

            // Any hit at all counts, whatever object was hit.
            return results.Count > 0;
        }

        /// <summary>
        /// Checks the mouse pointer first, then only the first touch, and only in the frame that
        /// touch began.
        /// </summary>
        private bool IsPointerOverGameObject()
        {
            //check mouse
            if (EventSystem.current.IsPointerOverGameObject())
                return true;

            //check touch
            if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
            {
                if (EventSystem.current.IsPointerOverGameObject(Input.touches[0].fingerId))
                    return true;
            }
            return false;
        }
    }
}
