/*
 * Controls one crossword word on the board: it builds TileViews for a Word, keeps a cursor tile,
 * and moves through the states Empty, Modified, CorrectlyFilled, WronglyFilled and Revealed,
 * recolouring the tiles for each. Input comes from the keyboard on PC while this is BoardManager's
 * focused word, from arrow keys that can hop into crossing words, and from the letter wheel as
 * whole strings. Once no tile is empty, CheckFilledState grades the word. SetWord must run before
 * Start, which resets the word and focuses it.
 */
using Assets.Scripts.Common.Extensions.GameObjectExt;
using System.Linq;
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using App.Dm;

namespace Assets.Scripts.Games.Crossword
{
    public class WordView : MonoBehaviour
    {
        public List<TileView> tileViews;
        public Word word;
        public WordViewState state = WordViewState.Empty;

        public TileView tileToFill;
        /// <summary>
        /// Any on an empty list is false, so a word with no tiles reads as completely filled.
        /// </summary>
        public bool completelyFilled { get => !tileViews.Any(tv => tv.IsEmpty()); }
        public enum WordViewState
        {
            Empty,
            Modified,
            CorrectlyFilled,
            WronglyFilled,
            Revealed,
        }

        void Awake()
        {

        }

        void Start()
        {
            SetState(WordViewState.Empty);

            if (IsFillable())
            {
                ChangeTileToFill(tileToFill);
            }

            BoardManager.Instance.FocusWord(this, false);
            FillWholeWordTile();
        }

        public virtual void SetWord(Word w)
        {
            var tilePrefab = BoardManager.Instance.tilePrefab;
            this.word = w;
            tileViews = new List<TileView>();
            foreach (var t in word.tiles)
            {
                // Tiles are instantiated under this object, so each TileView's Awake finds this
                // WordView as its parent.
                TileView view = Instantiate(tilePrefab, transform).GetComponent<TileView>();
                view.SetTile(t);
                tileViews.Add(view);
            }

            tileToFill = tileViews.First();
        }

        public void SetState(WordViewState state)
        {
            this.state = state;

            // Modified only records the state; the tiles keep their colours.
            switch (state)
            {
                case WordViewState.Empty:
                    tileViews.ForEach(tv =>
                    {
                        tv.Empty();
                        tv.ChangeBgColor(TileView.TileColor.White);
                    });
                    break;

                case WordViewState.Revealed:
                    tileViews.ForEach(tv =>
                    {
                        tv.RevealCorrect();
                    });
                    // FocusNextWord is invoked by name on BoardManager after three seconds, so the
                    // string must match that method's name.
                    BoardManager.Instance.Invoke("FocusNextWord", 3f);
                    break;

                case WordViewState.CorrectlyFilled:
                    RemoveCursorHighlightFromTiles();
                    tileViews.ForEach(tv =>
                    {
                        tv.ChangeBgColor(TileView.TileColor.Green);
                    });
                    BoardManager.Instance.Invoke("FocusNextWord", 3f);
                    break;

                case WordViewState.WronglyFilled:
                    RemoveCursorHighlightFromTiles();
                    tileViews.ForEach(tv =>
                    {
                        tv.ChangeBgColor(TileView.TileColor.Red);
                    });
                    break;
            }
        }

        public void CheckFilledState()
        {
            // A partly filled word keeps its state; grading happens only when every tile holds a
            // character.
            if (completelyFilled)
            {
                foreach (var tv in tileViews)
                {
                    if (!tv.IsCorrect())
                    {
                        SetState(WordViewState.WronglyFilled);
                        return;
                    }
                }

                SetState(WordViewState.CorrectlyFilled);
            }
        }

        public bool IsFillable()
        {
            // Correct and revealed words are locked, while Modified and WronglyFilled words still
            // accept input.
            return state != WordViewState.CorrectlyFilled && state != WordViewState.Revealed;
        }

        private void Update()
        {
            if (BoardManager.Instance.focusedWord == this && AlcConfig.isPc && Input.anyKeyDown && IsFillable())
            {
                // Only the first character of this frame's input string is used.
                var inputHandled = ReceiveKeyboardInput(Input.inputString);

                if (inputHandled)
                {
                    // A handled key marks the word Modified, and grading may then move it to
                    // correct or wrong. The cursor is applied again so its highlight survives a
                    // red recolour.
                    SetState(WordViewState.Modified);
                    CheckFilledState();
                    if (tileToFill != null)
                        ChangeTileToFill(tileToFill);
                }
                ReceiveArrowKeys();
            }
        }

        public void ReceiveArrowKeys()
        {
            Tile target = null;

            if (tileToFill == null)
                return;

            // Held keys are checked in the order up, down, left, right, so only the first held
            // direction counts.
            if (Input.GetKey(KeyCode.UpArrow))
            {
                target = tileToFill.tile.above;
            }
            else if (Input.GetKey(KeyCode.DownArrow))
            {
                target = tileToFill.tile.below;
            }
            else if (Input.GetKey(KeyCode.LeftArrow))
            {
                target = tileToFill.tile.left;
            }
            else if (Input.GetKey(KeyCode.RightArrow))
            {
                target = tileToFill.tile.right;
            }

            if (target != null)
            {

                if (target.view.parent == this)
                {
                    ChangeTileToFill(target.view);
                    return;
                }

                if (target.intersectedTile != null)
                {

                    // The board cell can hold a crossing word's copy of a shared tile. When its
                    // twin belongs to this word, the cursor ends on that twin, because the second
                    // call replaces the first.
                    if (target.intersectedTile.view.parent == this)
                    {
                        ChangeTileToFill(target.view);
                        target.intersectedTile.view.parent.ChangeTileToFill(target.intersectedTile.view);
                        return;
                    }
                    else
                    {
                        var newWord = target.intersectedTile.view.parent;

                        // Otherwise focus jumps to the crossing word through its twin, unless that
                        // word is locked.
                        if (newWord.IsFillable())
                            newWord.OnTileClicked(target.intersectedTile.view);
                    }
                }
                else
                {
                    target.view.parent.OnTileClicked(target.view);
                }
            }
        }


        public bool ReceiveLinkerPreviewInputLetter(char letter)
        {
            // Every tile's preview opens, then the first empty preview takes the letter. False
            // means all previews were already full.
            tileViews.ForEach(tv => tv.TogglePreview(true));

            bool succ = false;

            foreach (TileView tw in tileViews)
            {
                if (!tw.IsPreviewFilled())
                {
                    tw.FillPreview(letter);
                    succ = true;
                    break;
                }
            }

            return succ;

        }

        public void ReceiveLinkerInput(string input)
        {
            SetState(WordViewState.Empty);

            ChangeTileToFill(tileViews.First());

            foreach (char c in input)
            {
                tileToFill?.Fill(c);
                // When there are more characters than tiles, the cursor becomes null and the rest
                // are skipped: "CATS" on a three-tile word fills C, A and T and drops S.
                ChangeTileToFill(tileToFill?.tile.next?.view);
            }
            if (completelyFilled)
            {
                CheckFilledState();
            }
            else
            {
                // A short string such as "CA" for "CAT" leaves a tile empty and is marked wrong
                // without grading.
                SetState(WordViewState.WronglyFilled);
            }
        }

        private bool ReceiveKeyboardInput(string input)
        {
            Debug.Log("CheckInputKey => " + input);

            if (input.Length == 0)
                return false;

            char _char = input[0];
            // Letters are upper-cased with LangDm's culture before the LetterSet check and before
            // filling.
            char charUpper = char.ToUpper(_char, LangDm.cultureInfo);

            // Without a cursor, a backspace starts at the last filled tile and a letter at the
            // first empty one.
            if (tileToFill == null)
                ChangeTileToFill(_char == (char)KeyCode.Backspace
                    ? tileViews.LastOrDefault(tv => !tv.IsEmpty()) ?? tileViews.First()
                    : tileViews.FirstOrDefault(tv => tv.IsEmpty()) ?? tileViews.First());

            // Backspace empties the cursor tile and steps back. At the first tile the cursor
            // becomes null.
            if (_char == (char)KeyCode.Backspace)
            {
                tileToFill.Empty();
                ChangeTileToFill(tileToFill.tile.prev?.view);
            }
            else if (LetterSet.letters.Contains(charUpper))
            {
                // Characters outside LetterSet fall through to return false, so Update changes no
                // state.
                tileToFill.Fill(charUpper);
                ChangeTileToFill(tileToFill.tile.next?.view);
            }
            else return false;

            return true;
        }

        public void RemoveCursorHighlightFromTiles()
        {
            tileViews.ForEach(tv => tv.CursorHighlight(false));
        }

        public void OnTileClicked(TileView tv)
        {
            // Correct words ignore clicks; revealed words still take focus but keep their cursor.
            if (state == WordViewState.CorrectlyFilled)
                return;

            Debug.Log("OnTileClicked " + tv);

            if (IsFillable())
                ChangeTileToFill(tv);

            BoardManager.Instance.FocusWord(this, false);
            FillWholeWordTile();
        }

        public void FillWholeWordTile()
        {
            // Whole-word blue is applied only to Empty and WronglyFilled words, so Modified words
            // keep their colours.
            if (state == WordViewState.Empty || state == WordViewState.WronglyFilled)
            {
                tileViews.ForEach((tilev) => { tilev.ChangeBgColor(TileView.TileColor.Blue); });
            }

        }

        public void ChangeTileToFill(TileView tv)
        {
            // Either side may be null, and passing null hides the cursor. Removing the highlight
            // turns a blue tile back to its state colour.
            tileToFill?.CursorHighlight(false);
            tileToFill = tv;
            tileToFill?.CursorHighlight(true);
        }
    }
}
