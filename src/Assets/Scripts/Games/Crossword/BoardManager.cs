/*
 * Builds a crossword on a 100×100 tile grid and then steers which word the player fills.
 * GenerateBoard(gameDm) takes a copy of the word pool sorted longest first and the current level's
 * easy, medium and hard counts. The private GenerateBoard then seeds one word at (50,50) and adds
 * random words that cross a placed word and pass IsWordFittingToBoard. RenderBoard creates a
 * WordView for each word and stores it in Word.view, which the focus methods need. Focus changes
 * go to CrosswordGameManager, which updates the question text, the letter linker and the camera.
 */
namespace Assets.Scripts.Games.Crossword {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TMPro;
    using UnityEngine;

    public class BoardManager : MonoBehaviour
    {
        /// <summary>
        /// Indexed [x, y]. At a crossing the cell holds the tile of the word placed last, and the
        /// earlier tile is reached through intersectedTile.
        /// </summary>
        public Tile[,] board;

        private List<WordNodeDm> orderedSourceWordList;

        public GameObject tilePrefab;

        private const int BOARD_SIZE = 100;
        public static BoardManager Instance;

        public float startOffsetX = 0;
        public float startOffsetY = 0;
        public List<Word> wordsOnBoard;

        /// <summary>
        /// Holds the number of words still to place for each difficulty. GenerateBoard lowers a
        /// count with each placed word and stops once no count is above zero.
        /// </summary>
        public Dictionary<WordDifficulty, int> requiredDiffCounts;

        public WordView focusedWord = null;
        private CrosswordGameDm gameDm;
        private int currentFocusedWordIndex = -1;

        private void Awake() {
            Instance = this;
        }
        void Start() {
            startOffsetX = transform.position.x;
            startOffsetY = transform.position.y;
        }

        public void GenerateBoard(CrosswordGameDm gameDm) {
            this.gameDm = gameDm;
            SetOrderedSourceWordList();
            requiredDiffCounts = new Dictionary<WordDifficulty, int>() {
                { WordDifficulty.Easy, gameDm.currentLevel.easyCount }
                ,{ WordDifficulty.Medium, gameDm.currentLevel.mediumCount }
                ,{ WordDifficulty.Hard, gameDm.currentLevel.hardCount }
            };
            GenerateBoard();
        }

        private void SetOrderedSourceWordList() {
            orderedSourceWordList = (new List<WordNodeDm>(gameDm.wordSource))
                .OrderByDescending(w => w.word.Length).ToList();
        }

        private void GenerateBoard() { 
            board = new Tile[BOARD_SIZE, BOARD_SIZE];
            wordsOnBoard = new List<Word>();
            // Each pass places at most one word. The 500 cap ends the work when the counts can't
            // be met, and whatever was placed is still rendered.
            for (int i = 0; i < 500; i++) {
                bool wordCountReqsSatisfied = true;
                // A count at or below zero counts as met. Example: Easy 2, Medium 1, Hard 0 keeps
                // the loop running until two easy words and one medium word are placed.
                foreach (var reqCount in requiredDiffCounts) {
                    if (reqCount.Value > 0) {
                        Debug.Log($"reqCounts {reqCount.Key}={reqCount.Value} wordCountReqsSatisfied = {wordCountReqsSatisfied}, iteration = {i}");

                        wordCountReqsSatisfied = false;
                    }
                }

                if (wordCountReqsSatisfied) {
                    wordsOnBoard.ForEach(w => Debug.Log($"wordsOnBoard: {w}"));
                    break;
                }

                WordNodeDm word = PickWord();
                bool hasAdded = false;
                // PickWord can return a word whose difficulty is no longer needed when all its
                // random draws miss, so the count is checked again here.
                if (word != null && requiredDiffCounts[word.diff] > 0) {
                    // Only pass 0 seeds the board. Every later word must cross a word that is
                    // already placed.
                    if (i > 0) {
                        var possibleWordPositions = FindIntersectingWordPossibilities(word);
                        if (possibleWordPositions.Count > 0) {
                            // Candidates are ordered by wordsOnBoard and then by each word's
                            // intersection pairs, and the first one that fits is used.
                            PlaceWord(possibleWordPositions[0]);
                            hasAdded = true;
                        }                        
                    } else {
                        Word wordT = new Word(word.word, 50, 50, true);
                        wordT.info = word.info;
                        PlaceWord(wordT);
                        hasAdded = true;
                    }

                    if (hasAdded) {
                        requiredDiffCounts[word.diff]--;
                        orderedSourceWordList.Remove(word);
                    }
                }
            }
            RenderBoard();
        }

        /// <summary>
        /// Draws words at random with replacement, at most as many times as the pool is long, and
        /// stops at the first word whose difficulty still has a count above zero. If no draw hits,
        /// the last draw is returned anyway; null comes back only for an empty pool. A difficulty
        /// missing from requiredDiffCounts reads as 0 through TryGetValue.
        /// </summary>
        private WordNodeDm PickWord() {
            WordNodeDm wordToPlace = null;
            if (orderedSourceWordList.Count > 0) {
                bool isChoosenExcistingDiff;
                int availableWordCount = orderedSourceWordList.Count;

                do {
                    availableWordCount--;
                    wordToPlace = orderedSourceWordList[
                        UnityEngine.Random.Range(0, orderedSourceWordList.Count)];

                    requiredDiffCounts.TryGetValue(wordToPlace.diff, out int reqvCount);
                    if (reqvCount > 0) {
                        isChoosenExcistingDiff = true;
                    } else {
                        isChoosenExcistingDiff = false;
                    }
                } while (!isChoosenExcistingDiff && availableWordCount > 0);
            }

            return wordToPlace;
        }

        /// <summary>
        /// Builds one candidate for each placed word bw and each intersection pair. The candidate
        /// has the opposite orientation, and its letter at Item2 lands on bw's letter at Item1.
        /// Example: bw is horizontal at (50,50) with pair (2,1); the vertical word starts at
        /// (52,51), so its second letter falls on (52,50). This assumes horizontal words run toward
        /// +x and vertical words toward −y, as IsWordFittingToBoard's end checks do.
        /// </summary>
        public List<Word> FindIntersectingWordPossibilities(WordNodeDm wordToPlace) {
            List<Word> intersectionPoints = new List<Word>();
            foreach (var bw in wordsOnBoard) {
                var intersections = bw.FindIntersectionPairsWith(wordToPlace.word);
                foreach (var tuple in intersections) {
                    //bw is horizontal?
                    int wordToPlaceX = bw.isHorizontal ? (bw.startingPos.Item1 + tuple.Item1) :
                        (bw.startingPos.Item1 - tuple.Item2);
                    int wordToPlaceY = bw.isHorizontal ? 
                        bw.startingPos.Item2 + tuple.Item2 : 
                        bw.startingPos.Item2 - tuple.Item1 ;

                    Word word = new Word(wordToPlace.word, wordToPlaceX, wordToPlaceY, !bw.isHorizontal);
                    word.info = wordToPlace.info;
                    word.diff = wordToPlace.diff;
                    if (IsWordFittingToBoard(word)) {
                        Debug.Log($"FITTING = {wordToPlace.word}" +
                            $"({wordToPlace.word[tuple.Item2]})  intersects with {bw} at {tuple}");
                        intersectionPoints.Add(word);
                    }
                    
                }
            }
            return intersectionPoints;
        }
        /// <summary>
        /// Rejects a word when a tile is off the grid, a neighbour check fails, a tile lands on a
        /// different letter, or the cell just before or after the word on its own axis is taken. A
        /// matching letter is accepted, which is how crossings pass. The word needs at least one
        /// tile because First and Last are called on its tiles.
        /// </summary>
        public bool IsWordFittingToBoard(Word word) {

            foreach (var tile in word.tiles) {
                if (tile.x < 0 || tile.x >= board.GetLength(0) ||
                       tile.y < 0 || tile.y >= board.GetLength(1)) {
                    return false;
                }

                // A neighbour fails the word when it exists and either has a null prev (below,
                // right) or a null next (above, left), or belongs to a word of the same
                // orientation.
                bool failY = tile.below != null &&
                    (tile.below.prev == null || tile.below.parent.isHorizontal == tile.parent.isHorizontal);
                bool failTY = tile.above != null &&
                    (tile.above.next == null || tile.above.parent.isHorizontal == tile.parent.isHorizontal);
                bool failX = tile.right != null &&
                    (tile.right.prev == null || tile.right.parent.isHorizontal == tile.parent.isHorizontal);
                bool failTX = tile.left != null &&
                    (tile.left.next == null || tile.left.parent.isHorizontal == tile.parent.isHorizontal);

                if (failY || failTY || failX || failTX) {
                    return false;
                }

                //Letter change conflict
                if (board[tile.x, tile.y] != null && board[tile.x, tile.y].letter != tile.letter) {
                    return false;
                }
            }

            var tileLast = word.tiles.Last();
            var tileFirst = word.tiles.First();

            // A vertical word starts at its highest y, so its caps are y+1 and y−1; a horizontal
            // word's caps are x−1 and x+1. The bounds tests only keep these lookups inside the
            // array.
            var beforeTileY = tileFirst.y + 1 < board.GetLength(1) ? 
                board[tileFirst.x, tileFirst.y + 1] : null;
            var beforeTileX = tileFirst.x - 1 >= 0 ? board[tileFirst.x - 1, tileFirst.y] : null;

            var lastTileY = tileLast.y - 1 >= 0 ? board[tileLast.x, tileLast.y - 1] : null;
            var lastTileX = tileLast.x + 1 < board.GetLength(0) ? board[tileLast.x + 1, tileLast.y] : null;

            // Example: a horizontal word from (10,5) to (13,5) needs (9,5) and (14,5) to be empty.
            if (word.isHorizontal && (lastTileX != null || beforeTileX != null) ||
                !word.isHorizontal && (lastTileY != null || beforeTileY != null)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// At a same-letter crossing, the old tile and the new tile are linked to each other
        /// through intersectedTile, and then the new tile takes the cell. A different letter is
        /// only logged, and the new tile still takes the cell.
        /// </summary>
        private void PlaceWord(Word word) {
            foreach (var tile in word.tiles) {
                if (board[tile.x, tile.y] != null) {
                    if (board[tile.x, tile.y].letter != tile.letter) {
                        Debug.LogError("Inconsistency with " + tile);
                    } else {
                        board[tile.x, tile.y].intersectedTile = tile;
                        tile.intersectedTile = board[tile.x, tile.y];
                    }
                }
                board[tile.x, tile.y] = tile;
            }
            wordsOnBoard.Add(word);
            Debug.Log(word + " added. WordCount=" + wordsOnBoard.Count);
        }

        public void Print2DArray<T>(T[,] matrix) {
            string lastRow = "";
            for (int row = 0; row < matrix.GetLength(0); row++) {
                for (int col = 0; col < matrix.GetLength(1); col++) {
                    if (matrix[row, col] == null) {
                        lastRow += "$\t";
                    } else {
                        lastRow += matrix[row, col] + "\t";
                    }

                }
                lastRow += "\n";
            }
            Debug.Log(lastRow);
        }

        /// <summary>
        /// Must run before AnyFillableWordLeft or any focus method, because those methods read the
        /// Word.view it sets.
        /// </summary>
        public void RenderBoard() {
            foreach (var w in wordsOnBoard) {
                GameObject wordGO = new GameObject(w.word);
                var wView = wordGO.AddComponent<WordView>();
                wView.transform.SetParent(this.transform, false);
                wView.SetWord(w);
                w.view = wView;
            }
        }

        public bool AnyFillableWordLeft() {
            foreach (var w in wordsOnBoard) {
                if (w.view.IsFillable()) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// When nothing is left to fill, the level is won. Otherwise the index moves forward and
        /// wraps to 0 until it reaches a fillable view; the earlier check makes sure the loop ends.
        /// Example: three words, index 2, word 0 done, word 1 fillable: the index goes to 0, skips
        /// it and stops at 1.
        /// </summary>
        public void FocusNextWord() {
            if (!AnyFillableWordLeft()) {
                CrosswordGameManager.Instance.GameOver(true);
                return;
            }
            do {
                currentFocusedWordIndex++;
                if (currentFocusedWordIndex >= wordsOnBoard.Count) {
                    currentFocusedWordIndex = 0;
                }
            } while(!wordsOnBoard[currentFocusedWordIndex].view.IsFillable());

            FocusWordWithIndex(currentFocusedWordIndex);
        }

        /// <summary>
        /// Refocusing the view that already has focus does nothing. Otherwise the old highlight is
        /// cleared and the index is synced so FocusNextWord continues from here. The cursor then
        /// goes to the first tile, or stays on tileToFill. The game manager gets the word and the
        /// first and last tiles as camera targets.
        /// </summary>
        public void FocusWord(WordView wv, bool putCursorToStart) {
            if (wv == focusedWord) {
                return;
            }

            focusedWord?.RemoveCursorHighlightFromTiles();
            focusedWord = wv;
            currentFocusedWordIndex = wordsOnBoard.IndexOf(focusedWord.word);

            if (putCursorToStart) {
                focusedWord.ChangeTileToFill(focusedWord.tileViews[0]);
                focusedWord.FillWholeWordTile();
            } else {
                focusedWord.tileToFill.CursorHighlight(true);
            }

            CrosswordGameManager.Instance.UpdateViews(focusedWord.word);

            Transform[] targets = new Transform[] {
                focusedWord.tileViews.First().transform,
                focusedWord.tileViews.Last().transform,
            };

            CrosswordGameManager.Instance.FocusCameraOn(targets);
        }

        public void SendStringToWordLinker(string typedWord) { 
            // remvove previews first
            focusedWord.tileViews.ForEach(tv => tv.TogglePreview(false));
            focusedWord?.ReceiveLinkerInput(typedWord);
        }
        public void SendCharToWordLinker(char letter) {
            //set focus color state for updating tile color
            focusedWord.SetState(WordView.WordViewState.Empty);
            focusedWord?.ReceiveLinkerPreviewInputLetter(letter);
        }

        /// <summary>
        /// Ignores out-of-range indices and null entries.
        /// </summary>
        public void FocusWordWithIndex(int index) {
            if (index >= 0 && index < wordsOnBoard.Count &&
                wordsOnBoard[index] != null) {
                FocusWord(wordsOnBoard[index].view, true);
            }
        }
    }
}
